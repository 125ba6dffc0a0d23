// Stand-in for Rewired, the PC input package. Not Rewired: a player with no buttons pressed.
namespace Rewired
{
    public class Player
    {
        public bool GetButtonDown(string actionName) { return false; }
    }
}

// ChestSlot_Manager_CS names this namespace in its usings and nothing from it.
namespace Rewired.Integration.UnityUI { internal class Namespace { } }

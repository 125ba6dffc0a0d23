// Stand-in for Rewired, the PC input package. Not Rewired: a player with no buttons pressed.
namespace Rewired
{
    public class Player
    {
        public bool GetButtonDown(string actionName) { return false; }
    }
}

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : UnityEngine.EventSystems.BaseInputModule { }
}

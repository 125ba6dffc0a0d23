// Stand-in for the SpriteGlow package's UI glow. Not SpriteGlow: holds the glow settings; nothing is drawn.
using UnityEngine;

namespace SpriteGlow
{
    public class SpriteImageGlow : MonoBehaviour
    {
        public Color GlowColor = Color.white;
        public float GlowBrightness = 2f;
        public int OutlineWidth = 1;
        public float AlphaThreshold = 0.01f;
        public bool DrawOutside;
    }
}

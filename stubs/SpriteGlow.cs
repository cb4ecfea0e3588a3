// Stand-in for SpriteGlow's SpriteGlowEffect, a renderer effect: not its code, nothing is drawn. It keeps the six
// values that ScenesControl sets.
using UnityEngine;

namespace SpriteGlow
{
    public class SpriteGlowEffect : MonoBehaviour
    {
        public Color GlowColor = Color.white;
        public float GlowBrightness = 2f;
        public int OutlineWidth = 1;
        public float AlphaThreshold = 0.01f;
        public bool DrawOutside;
        public bool EnableInstancing;
    }
}

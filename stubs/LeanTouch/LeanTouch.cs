// Stand-in for Lean Touch (Lean.Touch). Not Lean Touch: while enabled, the component watches the
// engine stand-in's finger and raises OnFingerSwipe when a finger is lifted after moving far enough
// in a short time, with the delta scaled by the screen's dpi as Lean Touch scales it.
using System;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public Vector2 StartScreenPosition, ScreenPosition;
        public float Age;
        public Vector2 SwipeScreenDelta { get { return ScreenPosition - StartScreenPosition; } }
        public Vector2 SwipeScaledDelta { get { return SwipeScreenDelta * LeanTouch.ScalingFactor; } }
    }

    public class LeanTouch : MonoBehaviour
    {
        public const float ReferenceDpi = 200f;
        public static float SwipeThreshold = 50f, TapThreshold = 0.5f;
        public static Action<LeanFinger> OnFingerSwipe;
        public static float ScalingFactor { get { return Screen.dpi > 0 ? ReferenceDpi / Screen.dpi : 1f; } }
        private LeanFinger _finger;

        private void Update()
        {
            if (Input.touchCount > 0)
            {
                var t = Input.GetTouch(0);
                if (t.phase == TouchPhase.Began || _finger == null) _finger = new LeanFinger { StartScreenPosition = t.position };
                _finger.ScreenPosition = t.position;
                _finger.Age += Time.unscaledDeltaTime;
                if (t.phase != TouchPhase.Ended) return;
                var f = _finger;
                _finger = null;
                if (f.Age <= TapThreshold && f.SwipeScaledDelta.magnitude >= SwipeThreshold) OnFingerSwipe?.Invoke(f);
            }
            else _finger = null;
        }
    }
}

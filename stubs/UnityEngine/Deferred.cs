// Part of the stand-ins: runs a stand-in SDK's callback on the next frame, as an SDK answers later.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Deferred
    {
        private static readonly List<Action> _calls = new List<Action>();
        private static bool _hooked;

        public static void Call(Action a)
        {
            if (!_hooked)
            {
                _hooked = true;
                Engine.PackageUpdate += late => { var now = _calls.ToArray(); _calls.Clear(); foreach (var c in now) { try { c(); } catch (Exception ex) { Debug.LogException(ex); } } };
                Engine.ResetHooks += () => _calls.Clear();
            }
            _calls.Add(a);
        }
    }
}

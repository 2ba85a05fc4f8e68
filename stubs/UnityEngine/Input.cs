// Stand-in for UnityEngine.Input on a touch device. The host (play/) and tests feed it between frames with
// PressKey and SetPointer; the pointer is finger 0 and mouse button 0 at once, as Unity reports a touch on a phone.
// "Down" and "Up" states hold for exactly one frame: the frame loop clears them when the frame ends. With nothing
// fed, nothing is pressed.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum KeyCode { Return = 13, Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), releasing = new HashSet<KeyCode>();
        static bool pointerHeld, pointerDown, pointerUp;
        static Vector3 pointer, pointerLastFrame;

#pragma warning disable CA2255 // the stand-in hooks into the frame loop when the engine assembly loads
        [ModuleInitializer]
        internal static void Hook() { Engine.FrameEnded += EndFrame; }
#pragma warning restore CA2255

        internal static void Reset()
        {
            down.Clear();
            up.Clear();
            releasing.Clear();
            pointerHeld = pointerDown = pointerUp = false;
            pointer = pointerLastFrame = Vector3.zero;
        }

        static void EndFrame()
        {
            down.Clear();
            up.Clear();
            up.UnionWith(releasing);
            releasing.Clear();
            pointerDown = pointerUp = false;
            pointerLastFrame = pointer;
        }

        /// <summary>Taps a key: it is down during the next frame and up during the one after (for the host and tests).</summary>
        public static void PressKey(KeyCode key)
        {
            down.Add(key);
            releasing.Add(key);
        }

        /// <summary>Moves the pointer (finger 0, mouse button 0) to position and puts it down or lifts it (for the host and tests).</summary>
        public static void SetPointer(bool pressed, Vector3 position)
        {
            pointer = position;
            if (pressed == pointerHeld) return;
            pointerHeld = pressed;
            if (pressed) { pointerDown = true; pointerLastFrame = position; }
            else pointerUp = true;
        }

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => pointer;
        public static bool anyKeyDown => down.Count > 0 || pointerDown;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && pointerHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && pointerDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && pointerUp;

        /// <summary>Finger 0 while the pointer is down, and on the frame it lifts (phase Ended).</summary>
        public static Touch[] touches
        {
            get
            {
                if (!pointerHeld && !pointerUp) return new Touch[0];
                TouchPhase phase = pointerDown ? TouchPhase.Began : !pointerHeld ? TouchPhase.Ended
                    : pointer != pointerLastFrame ? TouchPhase.Moved : TouchPhase.Stationary;
                return new[] { new Touch { fingerId = 0, position = pointer, phase = phase } };
            }
        }
        public static int touchCount => touches.Length;
    }
}

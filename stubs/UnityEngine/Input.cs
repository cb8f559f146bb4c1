// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode (engine not available here): fed by EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    /// <summary>
    /// Only Escape is defined in this stub; Unity's KeyCode lists every key.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>
    /// Only position and phase exist in this stub; Unity's Touch also carries fingerId,
    /// deltaPosition and tapCount.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Vector3 accelerationValue;
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool down, wasDown, releaseRequested, touchActive;
        static Vector2 pos, prevPos;
        static Touch current;

        public static Vector3 acceleration { get { return accelerationValue; } }
        /// <summary>
        /// At most one touch is tracked in this stub, so the count is 0 or 1; Unity reports every
        /// finger on the screen.
        /// </summary>
        public static int touchCount { get { return touchActive ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (!touchActive || index != 0) throw new System.ArgumentException("Index out of bounds.");
            return current;
        }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }


        internal static void HostTouch(Vector2 p) { down = true; pos = p; releaseRequested = false; }
        internal static void HostRelease() { if (down) releaseRequested = true; }

        internal static void BeginFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            touchActive = down;
            if (!down) return;
            TouchPhase phase;
            if (!wasDown) phase = TouchPhase.Began;
            else if (releaseRequested) { phase = TouchPhase.Ended; down = false; releaseRequested = false; }
            else phase = pos == prevPos ? TouchPhase.Stationary : TouchPhase.Moved;
            current = new Touch { position = pos, phase = phase };
        }

        internal static void EndFrame()
        {
            wasDown = down;
            prevPos = pos;
            keysDown.Clear();
        }

        internal static void Reset()
        {
            accelerationValue = Vector3.zero;
            pendingKeys.Clear();
            keysDown.Clear();
            down = wasDown = releaseRequested = touchActive = false;
            pos = prevPos = Vector2.zero;
        }
    }
}

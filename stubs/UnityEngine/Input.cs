// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: the touches and keys of the current frame,
// fed by the driver for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's TouchPhase also has Stationary (2) and Canceled (4); no touch in this stub can take
    /// them.
    /// </summary>
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3
    }

    /// <summary>
    /// Unity's KeyCode has every key; only Escape exists here.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27
    }

    public struct Touch
    {
        int m_FingerId;
        Vector2 m_Position;
        Vector2 m_DeltaPosition;
        TouchPhase m_Phase;

        internal Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            m_FingerId = fingerId;
            m_Position = position;
            m_DeltaPosition = deltaPosition;
            m_Phase = phase;
        }

        public int fingerId { get { return m_FingerId; } }
        public Vector2 position { get { return m_Position; } }
        public Vector2 deltaPosition { get { return m_DeltaPosition; } }
        public TouchPhase phase { get { return m_Phase; } }
    }

    public static class Input
    {
        static readonly List<Touch> s_NextTouches = new List<Touch>();
        static readonly HashSet<KeyCode> s_NextKeysUp = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];
        static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();

        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_KeysUp.Contains(key);
        }

        // The mouse is simulated from the touches, as Unity does on a phone: button 0 goes up when a touch ends.
        public static bool GetMouseButtonUp(int button)
        {
            if (button != 0) return false;
            foreach (Touch t in s_Touches)
                if (t.phase == TouchPhase.Ended) return true;
            return false;
        }

        internal static void QueueTouch(Vector2 position, TouchPhase phase, Vector2 deltaPosition)
        {
            // The id is the touch's index in the queue, so it can differ between frames; in Unity
            // a finger keeps one id for as long as it touches.
            s_NextTouches.Add(new Touch(s_NextTouches.Count, position, deltaPosition, phase));
        }

        internal static void QueueKeyUp(KeyCode key)
        {
            s_NextKeysUp.Add(key);
        }

        // At a frame's start the queued input becomes the frame's input.
        internal static void BeginFrame()
        {
            s_Touches = s_NextTouches.ToArray();
            s_NextTouches.Clear();
            s_KeysUp.Clear();
            s_KeysUp.UnionWith(s_NextKeysUp);
            s_NextKeysUp.Clear();
        }

        internal static void EndFrame()
        {
            s_Touches = new Touch[0];
            s_KeysUp.Clear();
        }

        internal static void Reset()
        {
            s_NextTouches.Clear();
            s_NextKeysUp.Clear();
            EndFrame();
        }
    }
}

// Stand-in for UnityEngine.Animation and AnimationState: plays named clips on game time. The clips hold no curves
// (no art), so each lasts 1 second: a clip plays until then, or keeps playing with WrapMode.Loop, and nothing is posed.
// The default clip's animation events (set on the clip in the editor, here in the prefab: "events") send their
// method to the animated object when the clip passes their time.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal const float Length = 1f;
        internal readonly string name;
        internal bool playing;

        public float time { get; set; }
        public WrapMode wrapMode { get; set; } = WrapMode.Default;

        internal AnimationState(string name)
        {
            this.name = name;
        }
    }

    // An event of a clip: at that time of the clip, the named method of the animated object's scripts is called.
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class Animation : Behaviour
    {
        public WrapMode wrapMode { get; set; } = WrapMode.Default;

        // The default clip's events.
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];

        // The states by clip name, in the order they were first named; the first is the default clip.
        readonly List<AnimationState> m_States = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in m_States)
                    if (s.name == name) return s;
                AnimationState state = new AnimationState(name);
                m_States.Add(state);
                return state;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States)
                    if (s.playing) return true;
                return false;
            }
        }

        // Plays the default clip.
        public bool Play()
        {
            return Play(m_States.Count > 0 ? m_States[0].name : "");
        }

        // Plays the clip, stopping the others; a clip already playing goes on without rewinding, as in Unity.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            foreach (AnimationState s in m_States)
                if (s != state) Stop(s);
            state.playing = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in m_States) Stop(s);
        }

        static void Stop(AnimationState s)
        {
            s.playing = false;
            s.time = 0f;
        }

        // Would pose the object at the states' times; the clips have no curves, so there is nothing to apply.
        public void Sample()
        {
        }

        internal void Step(float dt)
        {
            for (int i = 0; i < m_States.Count; i++)
            {
                AnimationState s = m_States[i];
                if (!s.playing) continue;
                float from = s.time;
                s.time += dt;
                if (i == 0) SendEvents(from, from + dt);
                WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if (mode == WrapMode.Loop)
                {
                    if (s.time >= AnimationState.Length) s.time %= AnimationState.Length;
                }
                else if (s.time >= AnimationState.Length)
                {
                    Stop(s);
                }
            }
        }

        // The events whose time lies in [from, to) of the clip's time, or one length later for a looping clip.
        void SendEvents(float from, float to)
        {
            foreach (AnimationEvent e in events)
            {
                if ((e.time >= from && e.time < to) || (e.time + AnimationState.Length >= from && e.time + AnimationState.Length < to))
                    gameObject.SendMessage(e.functionName, null, SendMessageOptions.RequireReceiver);
            }
        }

        internal override void CopyStateFrom(Component source, Cloner cloner)
        {
            Animation a = (Animation)source;
            m_Enabled = a.m_Enabled;
            wrapMode = a.wrapMode;
            events = a.events;
            foreach (AnimationState s in a.m_States)
                this[s.name].wrapMode = s.wrapMode;
        }
    }
}

// Stand-in for the Unity player's main loop, for the start program and the tests: runs whole frames of 1/30 s,
// feeds the touches and keys of the next frame, lists the live root objects and tells when the game quit.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Driver
    {
        // Where the scene files NAME.json are, and the build order for loading a scene by index.
        internal static readonly string SceneFolder = Path.Combine(AppContext.BaseDirectory, "Scenes");
        public static string[] SceneNames;

        internal static bool s_QuitRequested;

        // Whether the phone has the network; Reset turns it on.
        public static bool NetworkAccess = true;

        public static bool QuitRequested { get { return s_QuitRequested; } }

        // Destroys every live object without messages and forgets pending input, loads, coroutines and delayed
        // calls; game time starts again at 0 with timeScale 1; PlayerPrefs are read again on next use.
        public static void Reset()
        {
            Engine.Reset();
            s_QuitRequested = false;
            NetworkAccess = true;
        }

        // One frame: input, Start, physics, Update, coroutines and delayed calls, animation, LateUpdate,
        // end-of-frame coroutines, scene load, destruction; then game time advances.
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        public static void Run(float seconds)
        {
            Step((int)Math.Ceiling(seconds * 30.0 - 1e-6));
        }

        // A touch for the next frame; several calls give several touches, numbered in order.
        public static void Touch(Vector2 position, TouchPhase phase, Vector2 deltaPosition)
        {
            Input.QueueTouch(position, phase, deltaPosition);
        }

        // The key goes up during the next frame.
        public static void KeyUp(KeyCode key)
        {
            Input.QueueKeyUp(key);
        }

        // The live root objects in creation order.
        public static IEnumerable<GameObject> Roots
        {
            get
            {
                List<GameObject> roots = new List<GameObject>();
                foreach (GameObject go in Engine.objects)
                    if (!go.m_Destroyed && go.transform.m_Parent == null) roots.Add(go);
                return roots;
            }
        }
    }
}

// Stand-in for UnityEngine.Application and AsyncOperation: scene loading by name or build index (a scene is
// Driver.SceneFolder/NAME.json), the data folder, the platform (the editor's) and Quit.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying { get { return true; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }

        // SURGERY_DATA_PATH when set, else ~/.surgery-master; created when missing.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("SURGERY_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".surgery-master");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string loadedLevelName { get { return SceneLoader.loadedLevelName; } }

        public static bool isLoadingLevel { get { return SceneLoader.IsLoading; } }

        // The scene is loaded at the end of the frame after this one.
        public static AsyncOperation LoadLevelAsync(string name)
        {
            return SceneLoader.Request(name);
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            return SceneLoader.Request(SceneLoader.NameOf(index));
        }

        public static void Quit()
        {
            Driver.s_QuitRequested = true;
        }
    }

    public sealed class AsyncOperation
    {
        internal bool m_IsDone;
        internal float m_Progress;

        internal AsyncOperation()
        {
        }

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_Progress; } }
    }

    internal static class SceneLoader
    {
        sealed class Pending
        {
            internal string name;
            internal int frame;     // loaded at the end of this frame
            internal AsyncOperation operation;
        }

        static readonly List<Pending> pending = new List<Pending>();
        internal static string loadedLevelName = "";

        internal static bool IsLoading { get { return pending.Count > 0; } }

        internal static string NameOf(int index)
        {
            string[] names = Driver.SceneNames;
            if (names == null || index < 0 || index >= names.Length) return "#" + index;
            return names[index];
        }

        static string FileOf(string name)
        {
            return Path.Combine(Driver.SceneFolder, name + ".json");
        }

        internal static AsyncOperation Request(string name)
        {
            if (name == null || !File.Exists(FileOf(name)))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            // Between frames the "current" frame is the next one to run.
            int frame = Time.s_FrameCount + (Engine.inFrame ? 0 : 1) + 1;
            Pending p = new Pending { name = name, frame = frame, operation = new AsyncOperation() };
            pending.Add(p);
            return p.operation;
        }

        // At the end of a frame: the loads that are due, in the order asked.
        internal static void RunPending()
        {
            while (pending.Count > 0 && pending[0].frame <= Time.s_FrameCount)
            {
                Pending p = pending[0];
                pending.RemoveAt(0);
                Load(p.name);
                p.operation.m_Progress = 1f;
                p.operation.m_IsDone = true;
            }
            // A load waiting for a later frame has read its scene: Unity reports 0.9 until it is switched in.
            foreach (Pending p in pending)
                p.operation.m_Progress = 0.9f;
        }

        // Destroys the scene's objects (all but the DontDestroyOnLoad trees) and creates the new scene's.
        static void Load(string name)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                    Engine.DestroyNow(go);
            Engine.Compact();
            List<GameObject> roots = PrefabReader.LoadScene(FileOf(name));
            loadedLevelName = name;
            Engine.FinishBuilding(roots);
        }

        internal static void Reset()
        {
            pending.Clear();
            loadedLevelName = "";
        }
    }
}

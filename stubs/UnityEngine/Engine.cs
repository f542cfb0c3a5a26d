// Stand-in for the core of the Unity player: the live objects, the messages sent to scripts as objects are
// activated, disabled and destroyed, and the order of one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Drives the messages of the object lifecycle and the order of one frame: activation changes
    /// go through ChangeActivity, and new trees go through FinishBuilding. Destroy requests wait in
    /// destroyQueue until the end of the frame. Scripts that have woken wait in startQueue until
    /// their first Start.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();     // live, creation order
        internal static readonly List<Component> components = new List<Component>();    // live, creation order
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static bool inFrame;

        // ---- activation ----

        // Runs a change of active state or parent on `root` and sends the messages it implies: OnDisable to what
        // stops being active in hierarchy, Awake (first time) and OnEnable to what becomes active.
        internal static void ChangeActivity(GameObject root, Action change)
        {
            if (!root.m_Live || root.m_Building)
            {
                change();
                return;
            }
            List<Transform> nodes = root.m_Transform.SelfAndDescendants();
            HashSet<GameObject> before = new HashSet<GameObject>();
            foreach (Transform t in nodes)
                if (t.m_GameObject.activeInHierarchy) before.Add(t.m_GameObject);
            change();
            foreach (Transform t in nodes)
            {
                GameObject go = t.m_GameObject;
                if (before.Contains(go) && !go.activeInHierarchy) Deactivated(go);
            }
            foreach (Transform t in nodes)
            {
                GameObject go = t.m_GameObject;
                if (!before.Contains(go) && go.activeInHierarchy) Activated(go);
            }
        }

        // Ends the building of freshly made trees (a load or an Instantiate) and wakes what is active in them.
        internal static void FinishBuilding(IEnumerable<GameObject> roots)
        {
            List<Transform> nodes = new List<Transform>();
            foreach (GameObject root in roots)
                nodes.AddRange(root.m_Transform.SelfAndDescendants());
            foreach (Transform t in nodes) t.m_GameObject.m_Building = false;
            foreach (Transform t in nodes)
                if (!t.m_GameObject.m_Destroyed && t.m_GameObject.activeInHierarchy) Activated(t.m_GameObject);
        }

        static void Activated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) ActivateBehaviour(mb);
            }
        }

        // Awake once, then OnEnable if enabled, for a script whose object is active in hierarchy.
        internal static void ActivateBehaviour(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                startQueue.Add(mb);
                Messages.Send(mb, "Awake");
            }
            if (!mb.m_Destroyed && mb.m_Enabled && !mb.m_EnableSent && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnableSent = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        static void Deactivated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                Scheduler.StopAll(mb);
                if (mb.m_EnableSent)
                {
                    mb.m_EnableSent = false;
                    Messages.Send(mb, "OnDisable");
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (go == null || !go.m_Live || go.m_Building || mb.m_Destroyed || !mb.m_Awoken || !go.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.m_EnableSent)
            {
                mb.m_EnableSent = true;
                Messages.Send(mb, "OnEnable");
            }
            else if (!mb.m_Enabled && mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                Messages.Send(mb, "OnDisable");
            }
        }

        // ---- destruction ----

        // Destroys a live object and everything below it now: OnDisable and OnDestroy to its scripts, then it is gone.
        internal static void DestroyNow(GameObject go)
        {
            if (go.m_Destroyed) return;
            List<Transform> nodes = go.m_Transform.SelfAndDescendants();
            foreach (Transform t in nodes)
            {
                if (t.m_GameObject.m_Destroyed) continue;
                bool active = t.m_GameObject.activeInHierarchy;
                foreach (Component c in t.m_GameObject.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) SendDestroyMessages(mb, active);
                }
            }
            foreach (Transform t in nodes)
            {
                GameObject node = t.m_GameObject;
                foreach (Component c in node.m_Components)
                {
                    c.m_Destroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) Scheduler.Forget(mb);
                }
                node.m_Destroyed = true;
            }
            go.m_Transform.SetParentRaw(null);
        }

        internal static void DestroyNow(Component c)
        {
            if (c.m_Destroyed) return;
            GameObject go = c.m_GameObject;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                SendDestroyMessages(mb, go.activeInHierarchy);
                Scheduler.Forget(mb);
            }
            c.m_Destroyed = true;
            go.m_Components.Remove(c);
        }

        static void SendDestroyMessages(MonoBehaviour mb, bool active)
        {
            Scheduler.StopAll(mb);
            if (mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                if (active) Messages.Send(mb, "OnDisable");
            }
            if (mb.m_Awoken) Messages.Send(mb, "OnDestroy");
        }

        static void RunDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj.m_Destroyed) continue;
                if (obj is GameObject) DestroyNow((GameObject)obj);
                else if (obj is Component) DestroyNow((Component)obj);
                else obj.m_Destroyed = true;
            }
            Compact();
        }

        internal static void Compact()
        {
            objects.RemoveAll(o => o.m_Destroyed);
            components.RemoveAll(c => c.m_Destroyed);
            startQueue.RemoveAll(mb => mb.m_Destroyed);
        }

        // ---- the frame ----

        internal static void Frame()
        {
            inFrame = true;
            try
            {
                Time.s_FrameCount++;
                // The frame's deltaTime is the fixed frame length times timeScale, not the real
                // time measured between frames as in the Unity player.
                Time.s_DeltaTime = Time.FrameSeconds * Time.timeScale;
                Input.BeginFrame();

                RunStarts();
                // Physics runs exactly once per frame here, with the frame's deltaTime and no
                // FixedUpdate message. Unity instead runs it on a fixed timestep, zero or more
                // times per frame, sending FixedUpdate each time.
                foreach (Rigidbody rb in Object.LiveComponents<Rigidbody>()) rb.Step(Time.deltaTime);
                SendToAll("Update");
                Scheduler.RunDue();
                foreach (Animation a in Object.LiveComponents<Animation>())
                    if (a.enabled) a.Step(Time.deltaTime);
                foreach (AudioSource s in Object.LiveComponents<AudioSource>()) s.Step(Time.deltaTime);
                SendToAll("LateUpdate");
                Scheduler.RunEndOfFrame();
                SceneLoader.RunPending();
                RunDestroyQueue();

                Time.s_Time += Time.s_DeltaTime;
                Input.EndFrame();
            }
            finally
            {
                inFrame = false;
            }
        }

        // Start, once, for every awake script that is enabled and active and has not started; scripts woken by
        // these Starts get theirs in the same pass.
        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in startQueue.ToArray())
                {
                    if (mb.m_Started || mb.m_Destroyed) continue;
                    if (!mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
                    mb.m_Started = true;
                    startQueue.Remove(mb);
                    any = true;
                    object result = Messages.Send(mb, "Start");
                    if (result is System.Collections.IEnumerator && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                        Scheduler.Start(mb, (System.Collections.IEnumerator)result);
                }
            }
        }

        // Update or LateUpdate to every started, enabled script on an active object, in creation order.
        static void SendToAll(string message)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || !mb.m_Started || mb.m_Destroyed || !mb.m_Enabled) continue;
                if (Messages.Find(mb.GetType(), message) == null) continue;
                if (!mb.m_GameObject.activeInHierarchy) continue;
                Messages.Send(mb, message);
            }
        }

        internal static void ReportException(Exception e, string where)
        {
            if (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.Error.WriteLine("Exception in " + where + ": " + e);
        }

        // Forgets every object (no messages) and all pending work.
        internal static void Reset()
        {
            foreach (GameObject go in objects) go.m_Destroyed = true;
            foreach (Component c in components) c.m_Destroyed = true;
            foreach (Object o in destroyQueue) o.m_Destroyed = true;
            objects.Clear();
            components.Clear();
            destroyQueue.Clear();
            startQueue.Clear();
            Scheduler.Reset();
            SceneLoader.Reset();
            Input.Reset();
            Time.Reset();
            PlayerPrefs.Unload();
            Resources.Reset();
        }
    }
}

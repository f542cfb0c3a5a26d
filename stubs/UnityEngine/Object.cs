// Stand-in for UnityEngine.Object: the base of everything the engine owns. A destroyed object compares equal
// to null, as in Unity; Destroy takes effect at the end of the frame; Instantiate deep-copies an object tree.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyQueued;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.m_Destroyed;
            bool yNull = ReferenceEquals(y, null) || y.m_Destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        // Queues the object for destruction at the end of the frame (a GameObject with its children, a component,
        // or an asset made at run time).
        public static void Destroy(Object obj)
        {
            if (obj == null || obj.m_DestroyQueued) return;
            GameObject go = obj as GameObject;
            if (go == null && obj is Component) go = ((Component)obj).gameObject;
            if (go != null && !go.m_Live)
            {
                Debug.LogError("Destroying assets is not permitted: " + obj);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted: " + obj);
                return;
            }
            obj.m_DestroyQueued = true;
            Engine.destroyQueue.Add(obj);
        }

        // Keeps the object's whole tree (from its root) when a scene is loaded.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go == null) return;
            go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp != null) go = comp.gameObject;
            if (go != null)
            {
                Transform t = go.transform;
                return Cloner.Instantiate(original, t.position, t.rotation);
            }
            Material mat = original as Material;
            if (mat != null) return new Material(mat) { name = mat.name + "(Clone)" };
            throw new ArgumentException("Instantiate: objects of type " + original.GetType().Name + " are not copied by this engine.");
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
                throw new ArgumentException("Instantiate with a position takes a GameObject or a Component.");
            return Cloner.Instantiate(original, position, rotation);
        }

        // The components of type T on live objects that are active in hierarchy, in creation order.
        internal static List<T> LiveComponents<T>() where T : Component
        {
            List<T> result = new List<T>();
            foreach (Component c in Engine.components)
            {
                T t = c as T;
                if (t != null && !c.m_Destroyed && c.m_GameObject.activeInHierarchy)
                    result.Add(t);
            }
            return result;
        }
    }
}

// Stand-in for UnityEngine.GameObject: a named node of the scene with a Transform, its components, an active
// flag, a layer and a tag. Unity 4's API: `active` (read: active in hierarchy), SetActiveRecursively.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        int m_Layer;
        string m_Tag = "Untagged";

        internal bool m_Live;              // part of the running game (a prefab asset is not)
        internal bool m_Building;          // made by a load or Instantiate that has not yet sent Awake
        internal bool m_DontDestroyOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            m_Live = live;
            if (live) Engine.objects.Add(this);
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (live) Engine.components.Add(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public int layer
        {
            get { return m_Layer; }
            // Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for any
            // other value.
            set { m_Layer = value; }
        }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value ?? "Untagged"; }
        }

        internal bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            Engine.ChangeActivity(this, () => m_ActiveSelf = value);
        }

        public void SetActiveRecursively(bool state)
        {
            Engine.ChangeActivity(this, () =>
            {
                foreach (Transform t in m_Transform.SelfAndDescendants())
                    t.m_GameObject.m_ActiveSelf = state;
            });
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in m_Components)
            {
                T t = c as T;
                if (t != null) return t;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
                throw new ArgumentException("AddComponent: cannot add a " + type.Name);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_Live)
            {
                Engine.components.Add(c);
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !m_Building && activeInHierarchy)
                    Engine.ActivateBehaviour(mb);
            }
            return c;
        }

        // Calls the method of that name on every script of this object (with the value as argument when the method
        // takes one), as Unity's SendMessage does.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed) continue;
                    MethodInfo m = Messages.FindReceiver(mb.GetType(), methodName, value);
                    if (m == null) continue;
                    received = true;
                    Messages.Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { value });
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Every tag is accepted here, so a tag that is not defined just finds nothing and
            // gives null, unlike Unity, which throws for an undefined tag.
            foreach (GameObject go in Engine.objects)
                if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }
}

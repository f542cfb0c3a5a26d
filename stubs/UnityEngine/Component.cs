// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: a part attached to a GameObject, with Unity 4's
// shortcuts to its siblings (renderer, rigidbody, animation, particleSystem); a Behaviour can be disabled.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T GetComponent<T>() where T : Component
        {
            return m_GameObject.GetComponent<T>();
        }

        internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }

        internal override void SetName(string value)
        {
            if (m_GameObject != null) m_GameObject.name = value;
            else base.SetName(value);
        }

        // Takes over the state of the component it is a copy of (Instantiate); references into the copied tree
        // are turned to the copies by the cloner.
        internal virtual void CopyStateFrom(Component source, Cloner cloner)
        {
            cloner.CopyFields(source, this);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null) Engine.EnabledChanged(mb);
            }
        }
    }
}

// Stand-in for UnityEngine.Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer, LineRenderer,
// TrailRenderer): a renderer keeps whether it is enabled, its materials and, for a line, its points, colours and
// widths. As in Unity, reading `material` gives this renderer its own copy of a shared material first. Nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material[] m_Materials = new Material[0];
        bool[] m_Owned = new bool[0];   // the copy of that material belongs to this renderer

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    // A renderer without a material (missing art) gets a blank one of its own.
                    m_Materials = new[] { new Material() { name = "Default-Material" } };
                    m_Owned = new[] { true };
                }
                return Own(0);
            }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                    m_Owned = new bool[1];
                }
                m_Materials[0] = value;
                m_Owned[0] = false;
            }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = Own(i);
                return result;
            }
        }

        Material Own(int i)
        {
            if (!m_Owned[i] && m_Materials[i] != null)
            {
                m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                m_Owned[i] = true;
            }
            return m_Materials[i];
        }

        internal override void CopyStateFrom(Component source, Cloner cloner)
        {
            base.CopyStateFrom(source, cloner);
            // The copy shares the materials; its first read makes its own.
            m_Owned = new bool[m_Materials.Length];
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Color m_StartColor = Color.white;
        Color m_EndColor = Color.white;
        float m_StartWidth = 1f;
        float m_EndWidth = 1f;
        Vector3[] m_Positions = new Vector3[2];

        public void SetColors(Color start, Color end)
        {
            m_StartColor = start;
            m_EndColor = end;
        }

        public void SetWidth(float start, float end)
        {
            m_StartWidth = start;
            m_EndWidth = end;
        }

        public void SetVertexCount(int count)
        {
            if (count < 0) count = 0;
            Vector3[] positions = new Vector3[count];
            System.Array.Copy(m_Positions, positions, System.Math.Min(count, m_Positions.Length));
            m_Positions = positions;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition: index " + index + " out of bounds (" + m_Positions.Length + " points)");
                return;
            }
            m_Positions[index] = position;
        }
    }
}

// Stand-in for UnityEngine.Mesh and UnityEngine.MeshFilter: a mesh keeps its vertices, triangles, normals and
// uvs (the arrays are copied in and out, as in Unity). Reading MeshFilter.mesh gives the filter its own copy of a
// shared mesh first, as Unity does.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Triangles = new int[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];

        public Mesh()
        {
        }

        internal Mesh(Mesh source)
        {
            name = source.name;
            m_Vertices = source.m_Vertices;
            m_Triangles = source.m_Triangles;
            m_Normals = source.m_Normals;
            m_UV = source.m_UV;
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set
            {
                // The count is not checked to be a multiple of 3, as Unity checks it; only an
                // index outside the vertices makes the set fail.
                int[] t = value == null ? new int[0] : (int[])value.Clone();
                foreach (int i in t)
                {
                    if (i < 0 || i >= m_Vertices.Length)
                    {
                        Debug.LogError("Mesh.triangles: some indices refer to vertices that do not exist (" + i + " of " + m_Vertices.Length + ")");
                        return;
                    }
                }
                m_Triangles = t;
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_UV.Clone(); }
            set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }
    }

    /// <summary>
    /// Unity's MeshFilter also has sharedMesh; this stub has only mesh.
    /// </summary>
    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Owned;

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    m_Owned = true;
                }
                else if (!m_Owned)
                {
                    m_Mesh = new Mesh(m_Mesh) { name = m_Mesh.name + " Instance" };
                    m_Owned = true;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_Owned = true;
            }
        }

        internal override void CopyStateFrom(Component source, Cloner cloner)
        {
            base.CopyStateFrom(source, cloner);
            m_Owned = false;
        }
    }
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws the pieces laid under it as one mesh (the burn line the laser leaves)
/// </summary>
public class CombineMesh : MonoBehaviour
{
    /// <summary>
    /// Adds the meshes of the active children to this object's mesh, drawn with mat, and hides them; when the line
    /// is finished the hidden pieces are destroyed
    /// </summary>
    public void CombineChildMesh(Material mat, bool isFinish)
    {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            meshFilter = gameObject.AddComponent<MeshFilter>();
            gameObject.AddComponent<MeshRenderer>();
        }

        List<Vector3> vertices = new List<Vector3>(meshFilter.mesh.vertices);
        List<int> triangles = new List<int>(meshFilter.mesh.triangles);
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            MeshFilter childFilter = child.GetComponent<MeshFilter>();
            if (!child.gameObject.active || childFilter == null)
            {
                continue;
            }
            Mesh childMesh = childFilter.mesh;
            int firstVertex = vertices.Count;
            foreach (Vector3 vertex in childMesh.vertices)
            {
                vertices.Add(transform.InverseTransformPoint(child.TransformPoint(vertex)));
            }
            foreach (int index in childMesh.triangles)
            {
                triangles.Add(firstVertex + index);
            }
            child.gameObject.active = false;
        }

        Mesh mesh = new Mesh();
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        meshFilter.mesh = mesh;
        renderer.material = mat;

        if (isFinish)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (!transform.GetChild(i).gameObject.active)
                {
                    Destroy(transform.GetChild(i).gameObject);
                }
            }
        }
    }
}

/*
 * Folds the meshes of active child objects into this object's own mesh, keeping whatever was
 * merged before. It then deactivates those children and, when asked, deletes every inactive child.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 把子物体的网格合成一个网格（激光留下的烧痕）
/// </summary>
public class CombineMesh : MonoBehaviour {
    /// <summary>
    /// 把激活的子物体网格并入自身网格（用mat绘制）并隐藏它们；isFinish时删除已隐藏的子物体
    /// </summary>
    public void CombineChildMesh(Material mat, bool isFinish)
    {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            meshFilter = gameObject.AddComponent<MeshFilter>();
            // The renderer is added along with the filter so the material assignment below has a
            // target.
            gameObject.AddComponent<MeshRenderer>();
        }

        // Starting from the current mesh lets repeated calls build up marks.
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
            // Child indices are shifted past the vertices already gathered: with 4 existing
            // vertices, a child triangle 0,1,2 becomes 4,5,6.
            int firstVertex = vertices.Count;
            foreach (Vector3 vertex in childMesh.vertices)
            {
                // Maps child-local to world to this object's local space, so the merged mark stays
                // where the child drew it.
                vertices.Add(transform.InverseTransformPoint(child.TransformPoint(vertex)));
            }
            foreach (int index in childMesh.triangles)
            {
                triangles.Add(firstVertex + index);
            }
            // Deactivated children are skipped on later calls, so no child is merged twice.
            child.gameObject.active = false;
            Destroy(childMesh);
        }

        Mesh mesh = new Mesh();
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        Destroy(meshFilter.mesh);
        meshFilter.mesh = mesh;
        renderer.material = mat;

        if (isFinish)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (!transform.GetChild(i).gameObject.active)
                {
                    // Deletes every inactive child, including any that were already inactive
                    // before this call.
                    Destroy(transform.GetChild(i).gameObject);
                }
            }
        }
    }
}

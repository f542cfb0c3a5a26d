using UnityEngine;

public class CombineMesh : MonoBehaviour
{
    public void CombineChildMesh(Material mat, bool b)
    {
    }
}

using UnityEngine;

/// <summary>
/// On a thrown object: once it is farther from the main camera than the game's rays reach, it is destroyed
/// </summary>
public class DestroyIfFar : MonoBehaviour
{
    const float FarDistance = 100f;

    void Update()
    {
        if (Vector3.Distance(transform.position, Camera.mainCamera.transform.position) > FarDistance)
        {
            Destroy(gameObject);
        }
    }
}

using UnityEngine;

/// <summary>
/// On a thrown object (a cut-off organ, a broken bone): once it has been in the main camera's view and leaves it, it is destroyed
/// </summary>
public class DestroyIfInvisible : MonoBehaviour
{
    bool wasVisible;

    void Update()
    {
        Vector3 viewPos = Camera.mainCamera.WorldToViewportPoint(transform.position);
        bool visible = viewPos.z > 0f && viewPos.x >= 0f && viewPos.x <= 1f && viewPos.y >= 0f && viewPos.y <= 1f;
        if (visible)
        {
            wasVisible = true;
        }
        else if (wasVisible)
        {
            Destroy(gameObject);
        }
    }
}

/// <summary>
/// Destroys its object on the first frame it is outside the main camera's view after having been
/// seen; objects never seen are kept.
/// </summary>
public class DestroyIfInvisible : UnityEngine.MonoBehaviour {
    private bool wasVisible;
    private void Update() {
        UnityEngine.Vector3 viewPos = UnityEngine.Camera.mainCamera.WorldToViewportPoint(transform.position);
        bool visible = viewPos.z > 0f && viewPos.x >= 0f && viewPos.x <= 1f && viewPos.y >= 0f && viewPos.y <= 1f;
        if(visible) {
            wasVisible = true;
        }
        else if(wasVisible) {
            Destroy(gameObject);
        }
    }
}

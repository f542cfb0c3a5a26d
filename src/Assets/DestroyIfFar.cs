/// <summary>
/// Each frame, destroys its object once it is more than 100 units from the main camera.
/// </summary>
public class DestroyIfFar : UnityEngine.MonoBehaviour {
    private const float FarDistance = 100f;
    private void Update() {
        if(UnityEngine.Vector3.Distance(transform.position, UnityEngine.Camera.mainCamera.transform.position) > FarDistance) {
            Destroy(gameObject);
        }
    }
}

/// <summary>
/// When a bone breaks, its rigidbody stops being kinematic, so physics moves it.
/// </summary>
public class BoneConnect : UnityEngine.MonoBehaviour {
    public void OnBoneBreak() {
        rigidbody.isKinematic = false;
    }
}

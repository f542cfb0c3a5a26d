using UnityEngine;

/// <summary>
/// On a bone of the chest that is held fast to the body (its rigidbody kinematic) until the hammer breaks it loose
/// </summary>
public class BoneConnect : MonoBehaviour
{
    public void OnBoneBreak()
    {
        rigidbody.isKinematic = false;
    }
}

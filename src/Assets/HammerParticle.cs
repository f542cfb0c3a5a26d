using UnityEngine;
using System.Collections;

/// <summary>
/// On the hammer's head, disabled: the hammer enables a copy of it where it strikes (Hammer.GenerateParticle).
/// Bone chips fly only where a bone is hit; the copy goes once the burst is over
/// </summary>
public class HammerParticle : MonoBehaviour
{
    public bool isHittingBone;

    IEnumerator Start()
    {
        particleSystem.enableEmission = isHittingBone;
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }
}

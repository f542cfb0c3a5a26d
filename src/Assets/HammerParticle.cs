/// <summary>
/// Emits particles only when hitting bone, then removes its object half a second after starting.
/// </summary>
public class HammerParticle : UnityEngine.MonoBehaviour {
    public bool isHittingBone;
    private System.Collections.IEnumerator Start() {
        particleSystem.enableEmission = isHittingBone;
        yield return new UnityEngine.WaitForSeconds(0.5f);
        Destroy(gameObject);
    }
}

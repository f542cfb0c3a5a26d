public class HammerParticle : UnityEngine.MonoBehaviour {
    public bool isHittingBone;
}

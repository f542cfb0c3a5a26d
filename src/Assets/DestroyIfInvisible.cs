public class DestroyIfInvisible : UnityEngine.MonoBehaviour {
}

public class DestroyIfFar : UnityEngine.MonoBehaviour {
}

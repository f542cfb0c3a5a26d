using UnityEngine;

/// <summary>
/// The light of the bombs over the battlefield hospital; it stops with the level
/// </summary>
public class GodRayCtl : MonoBehaviour
{
    public void GodRayStop()
    {
        if (animation != null)
        {
            animation.Stop();
        }
        gameObject.SetActiveRecursively(false);
    }
}

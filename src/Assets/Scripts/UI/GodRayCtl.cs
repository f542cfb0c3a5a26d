/*
 * Stopping halts its animation and deactivates the object along with all its children.
 */
using UnityEngine;

/// <summary>
/// 战地医院上空炸弹的光，关卡结束时停止
/// </summary>
public class GodRayCtl : MonoBehaviour
{
    public void GodRayStop()
    {
        animation.Stop();
        gameObject.SetActiveRecursively(false);
    }
}

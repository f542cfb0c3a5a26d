/*
 * Expert step: gives out the hammer at start, then each frame the operation camera is inside and
 * not moving, plays the hammer sound and calls FlyBones; the step counts as done once
 * DataManager's isBoneFlys is set.
 */
using UnityEngine;

/// <summary>
/// 专家用锤子敲断肋骨，骨头飞走
/// </summary>
public class FlyBone : ExpertBase
{
    public FlyBone(Expert exp) : base(exp) { }

    protected override bool CheckIfDone()
    {
        return DataManager.Instance.isBoneFlys;
    }

    protected override void _Start()
    {
        SelectTool.Instance.GenerateSelectedTool("Hammer");
    }

    /// <summary>
    /// 摄像机进入体内后敲断骨头
    /// </summary>
    protected override void _Update()
    {
        if (!OperationCamMov.Instance.isIn || OperationCamMov.Instance.isMoving)
        {
            return;
        }
        AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Hammer);
        SelectTool.Instance.FlyBones();
    }
}

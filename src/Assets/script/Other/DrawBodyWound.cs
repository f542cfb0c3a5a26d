/*
 * Expert body-incision step. It moves the camera out and draws the expert's wound on start. Then,
 * on any frame with no tool in hand, it gives the retractor and forces it onto that wound. The
 * step ends when any wound in the container is retracted or the camera is inside.
 */
using UnityEngine;

/// <summary>
/// 专家切开体表：在目标区域画出切口，再用拉钩拉开
/// </summary>
public class DrawBodyWound : ExpertBase
{
    private GameObject wound;

    public DrawBodyWound(Expert exp) : base(exp) { }

    /// <summary>
    /// 已有被拉开的切口，或摄像机已经进入体内
    /// </summary>
    protected override bool CheckIfDone()
    {
        if (OperationCamMov.Instance.isIn)
        {
            return true;
        }
        Transform woundContainer = SelectTool.Instance.knifeWoundContainer.transform;
        for (int i = 0; i < woundContainer.childCount; i++)
        {
            KnifeWoundMgr woundMgr = woundContainer.GetChild(i).GetComponent<KnifeWoundMgr>();
            if (woundMgr != null && woundMgr.isRetracted)
            {
                return true;
            }
        }
        return false;
    }

    public override void SetCameraPos()
    {
        SetCamPosOut();
    }

    protected override void _Start()
    {
        expert.DrawExpertKnifeWound();
        Transform woundContainer = SelectTool.Instance.knifeWoundContainer.transform;
        // Takes the container's last child as the expert's wound, so the draw call must leave at
        // least one child there.
        wound = woundContainer.GetChild(woundContainer.childCount - 1).gameObject;
    }

    /// <summary>
    /// 拉钩不在手上时拿起拉钩，放到专家的切口上自动拉开
    /// </summary>
    protected override void _Update()
    {
        if (SelectTool.Instance.curTool != null || wound == null)
        {
            return;
        }
        SelectTool.Instance.GenerateSelectedTool("Retractor");
        RetractorFunc retractor = SelectTool.Instance.curTool.GetComponent<RetractorFunc>();
        retractor.curWound = wound;
        retractor.force = true;
    }
}

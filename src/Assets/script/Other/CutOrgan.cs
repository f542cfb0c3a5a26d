/*
 * Expert laser step. It keeps the laser in hand and, once the camera is inside and not moving,
 * points it at the first cut point belonging to a bad organ. That point is searched depth-first
 * under SelectTool's parent, then under the patient body. The step ends when a new organ can be
 * dropped, the key step is done, or no such point remains.
 */
using UnityEngine;

/// <summary>
/// 专家用激光切下病变器官：激光依次对准器官上的切割点
/// </summary>
public class CutOrgan : ExpertBase
{
    private LazerFunc lazer;

    public CutOrgan(Expert exp) : base(exp) { }

    /// <summary>
    /// 器官已切下（可以放入新器官，或关键步骤已完成），或已没有要切的点
    /// </summary>
    protected override bool CheckIfDone()
    {
        return DataManager.Instance.canDropNewOrgan || DataManager.Instance.isKeyStepFinish || FindCutPoint() == null;
    }

    protected override void _Start()
    {
        TakeLazer();
    }

    protected override void _Update()
    {
        // Whenever the reference has become null, the laser is taken into hand again.
        if (lazer == null)
        {
            TakeLazer();
        }
        if (!OperationCamMov.Instance.isIn || OperationCamMov.Instance.isMoving)
        {
            return;
        }
        CutPoint cutPoint = FindCutPoint();
        lazer.forceCutPoint = cutPoint;
        // With no point left, force is turned off instead of aiming at nothing.
        lazer.force = cutPoint != null;
    }

    private void TakeLazer()
    {
        SelectTool.Instance.GenerateSelectedTool("jiguang");
        lazer = SelectTool.Instance.curTool.GetComponent<LazerFunc>();
    }

    /// <summary>
    /// 手术场景和病人身上病变器官还没有切开的切割点（切下的器官已在 throwContainer 中）
    /// </summary>
    private CutPoint FindCutPoint()
    {
        CutPoint cutPoint = FindCutPoint(SelectTool.Instance.transform.parent);
        if (cutPoint == null)
        {
            cutPoint = FindCutPoint(SelectTool.Instance.patientBody.transform);
        }
        return cutPoint;
    }

    private CutPoint FindCutPoint(Transform root)
    {
        // Inactive branches and the throw container are skipped, so organs already cut off are not
        // found again.
        if (!root.gameObject.active || root.gameObject == SelectTool.Instance.throwContainer)
        {
            return null;
        }
        CutPoint cutPoint = root.GetComponent<CutPoint>();
        if (cutPoint != null && cutPoint.organBaseScript.GetComponent<BadOrgan>() != null)
        {
            return cutPoint;
        }
        for (int i = 0; i < root.childCount; i++)
        {
            cutPoint = FindCutPoint(root.GetChild(i));
            if (cutPoint != null)
            {
                return cutPoint;
            }
        }
        return null;
    }
}

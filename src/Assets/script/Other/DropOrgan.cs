/*
 * Expert organ-drop step. It selects the first tool of Heart type and keeps its HeartTool. Once
 * the camera is inside and not moving, it forces another drop whenever the organ has a rigidbody
 * that is not yet using gravity, or has ended up more than 20 units from the camera.
 */
using UnityEngine;

/// <summary>
/// 专家放入新器官：拿起新器官，从摄像机前放下，落到原器官的位置
/// </summary>
public class DropOrgan : ExpertBase
{
    // 新器官离摄像机超过这个距离时，说明没有落到原位，重新放下（放下时离摄像机 10）
    private const float MissDistance = 20;

    private HeartTool organTool;

    public DropOrgan(Expert exp) : base(exp) { }

    protected override bool CheckIfDone()
    {
        return DataManager.Instance.isKeyStepFinish;
    }

    /// <summary>
    /// 从工具列表中选中新器官
    /// </summary>
    protected override void _Start()
    {
        for (int i = 0; i < SelectTool.Instance.toolList.Count; i++)
        {
            if (SelectTool.Instance.toolList[i].GetComponent<GenerateToolByName>().toolType == ToolFunMgr.ToolType.Heart)
            {
                SelectTool.Instance.ToolIndex = i;
                break;
            }
        }
        if (SelectTool.Instance.curTool != null)
        {
            organTool = SelectTool.Instance.curTool.GetComponent<HeartTool>();
        }
    }

    /// <summary>
    /// 摄像机进入体内后放下新器官，没有落到原位就再放一次
    /// </summary>
    protected override void _Update()
    {
        if (organTool == null || !OperationCamMov.Instance.isIn || OperationCamMov.Instance.isMoving)
        {
            return;
        }
        GameObject organ = organTool.heartGO;
        if (organ.rigidbody == null)
        {
            return;
        }
        // For example, an organ 25 units away is dropped again, while a falling one 15 units away
        // is left alone.
        if (!organ.rigidbody.useGravity || Vector3.Distance(organ.transform.position, Camera.mainCamera.transform.position) > MissDistance)
        {
            organTool.force = true;
        }
    }
}

/*
 * Expert internal incision step. At start it picks an Expert method name by disease type: the
 * intestine one for Dachang_ForeignBody, otherwise the stomach one. Once the camera is inside and
 * not moving, it sends that message to the expert one time and clears the name.
 */
using UnityEngine;

/// <summary>
/// 专家在体内切开有异物的器官（胃或大肠），露出异物
/// </summary>
public class DrawInsideWound : ExpertBase
{
    // Expert 中画该器官切口的方法
    private string drawMethod;

    public DrawInsideWound(Expert exp) : base(exp) { }

    /// <summary>
    /// 异物已经露出，或已被取出
    /// </summary>
    protected override bool CheckIfDone()
    {
        return DiseaseMgr.Instance.foreignBodyAppear > 0 || DataManager.Instance.isKeyStepFinish;
    }

    protected override void _Start()
    {
        if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.Dachang_ForeignBody)
        {
            drawMethod = "DrawIntestineTarArea";
        }
        else
        {
            drawMethod = "DrawStomachTarArea";
        }
    }

    /// <summary>
    /// 摄像机进入体内后画出切口
    /// </summary>
    protected override void _Update()
    {
        if (drawMethod == null || !OperationCamMov.Instance.isIn || OperationCamMov.Instance.isMoving)
        {
            return;
        }
        // RequireReceiver makes Unity log an error if no component on the expert's object handles
        // the message.
        expert.gameObject.SendMessage(drawMethod, null, SendMessageOptions.RequireReceiver);
        drawMethod = null;
    }
}

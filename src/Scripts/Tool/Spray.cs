using UnityEngine;

/// <summary>
/// 止血喷雾：按住喷，冲掉错误操作流出的血（WrongBloodMgr，MarkNum）；松开后还没冲掉的血照常流
/// </summary>
public class Spray : ToolInterface {
    Ray ray;
    RaycastHit hit;

    WrongBloodMgr wrongBloodMgr;

    public override void ToolBegin()
    {
        toolOperateLayer.value = (1 << 12) | (1 << 17) | (1 << 21) | (1 << 29);

        //取得现在所有错误操作的血
        wrongBloodMgr = SelectTool.Instance.wrongOptBloodContainer.GetComponent<WrongBloodMgr>();
        wrongBloodMgr.GetAllScripts();
    }

    public override void ToolFunction()
    {
        if (Input.touchCount != 1)
        {
            return;
        }

        ray = Camera.mainCamera.ScreenPointToRay(Input.touches[0].position);
        if (Physics.Raycast(ray, out hit, 100f, toolOperateLayer))
        {
            wrongBloodMgr.SetSprayPos(hit.point);
        }

        if (Input.touches[0].phase == TouchPhase.Ended)
        {
            wrongBloodMgr.ResetBloodParticle();
        }
    }
}

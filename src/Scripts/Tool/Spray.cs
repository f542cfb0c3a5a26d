/*
 * Spray tool: each frame with one touch, the point hit on the operation layers goes to
 * WrongBloodMgr as the spray position. When the finger lifts, the manager resets its blood
 * particles and the advised tool counts as used. In the tutorial, a spray near the heart's
 * original position then moves on to choosing the heart. hasSprayedHeart is per use, cleared in
 * ToolBegin and read on release.
 */
using UnityEngine;

/// <summary>
/// 止血喷雾：按住喷，冲掉错误操作流出的血（WrongBloodMgr，MarkNum）；松开后还没冲掉的血照常流
/// </summary>
public class Spray : ToolInterface {
    Ray ray;
    RaycastHit hit;

    WrongBloodMgr wrongBloodMgr;
    bool hasSprayedHeart;//教学中喷到了心脏的血管

    public override void ToolBegin()
    {
        toolOperateLayer.value = (1 << 12) | (1 << 17) | (1 << 21) | (1 << 29);

        //取得现在所有错误操作的血
        wrongBloodMgr = SelectTool.Instance.wrongOptBloodContainer.GetComponent<WrongBloodMgr>();
        wrongBloodMgr.GetAllScripts();

        //教学中提示在切下的心脏处喷
        hasSprayedHeart = false;
        // A negative level index is the tutorial; the gesture swings between the heart's screen
        // point and a fifth of the screen width to its right.
        if (DataManager.Instance.curLevelIndex < 0 && UITutorial.Instance.curTutorialStep == UITutorial.TutorialStep.SelectSpray)
        {
            Vector3 movingPos = Camera.mainCamera.WorldToScreenPoint(SelectTool.Instance.heartOriPos);
            // Drops the depth that WorldToScreenPoint returns, leaving a flat screen point.
            movingPos.z = 0;
            UITutorial.Instance.SetMovStraightGesture(movingPos, movingPos + Vector3.right * Screen.width / 5, UITweener.Style.PingPong);
        }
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

        //切下心脏的地方没有东西挡住喷雾：看手指离那里多远
        if (DataManager.Instance.curLevelIndex < 0 && IsTouchNear(SelectTool.Instance.heartOriPos))
        {
            hasSprayedHeart = true;
        }

        if (Input.touches[0].phase == TouchPhase.Ended)
        {
            wrongBloodMgr.ResetBloodParticle();
            AdvisedToolUsed();
            //第2关：体内止血后，护士让退出体内
            if (DataManager.Instance.curLevelIndex == 1 && UIPlaying.Instance.needAdvice && UIPlaying.Instance.adviceIndex == 8 && OperationCamMov.Instance.isIn)
            {
                UISBTutorial.Instance.ShowAdvice(0, true, 11, true);
            }
            SprayTutorialFinish();
        }
    }

    /// <summary>
    /// 教学中喷过心脏的血管后血止住，护士让选新心脏
    /// </summary>
    void SprayTutorialFinish()
    {
        // Runs only in the tutorial, after a spray near the heart, while the step is still
        // SelectSpray, so later releases do nothing.
        if (DataManager.Instance.curLevelIndex >= 0 || !hasSprayedHeart)
        {
            return;
        }
        if (UITutorial.Instance.curTutorialStep != UITutorial.TutorialStep.SelectSpray)
        {
            return;
        }

        //心脏切下时的出血（Heart.OrganCutOff）
        BloodParticleMgr.Instance.StopAllBlood();
        // Stopping the heart bleeding lowers LoseHealthVal by 15.
        UIPlaying.Instance.LoseHealthVal -= 15;
        // Re-enables every Heart entry in generateList so the player can pick it next.
        for (int i = 0; i < SelectTool.Instance.generateList.Count; i++)
        {
            if (SelectTool.Instance.generateList[i].toolType == ToolFunMgr.ToolType.Heart)
            {
                SelectTool.Instance.generateList[i].SetToolState(true);
            }
        }

        UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.ChooseHeart);
        UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.SelectHeart;
        UITutorial.Instance.SetRightDragGesture(Vector3.zero, Vector3.right, UIPlaying.Instance.arrowScript.gameObject);
        UIPlaying.Instance.OnToolCancelBtnClick(null);
    }
}

/*
 * Cotton tweezers: each frame with one touch, a ray on layer 9 that hits a ring clone pulls that
 * foreign body out of its wound. A ray on the operation layers marks the hit point as disinfected
 * and, outside the body, counts as using the advised tool. In the tutorial, a wipe within 1 unit
 * of tutorialPos followed by lifting the finger during SelectTweezers moves on to choosing the
 * syringe.
 */
using UnityEngine;

/// <summary>
/// 棉球镊子（消毒）：在病人身上擦过的地方记为已消毒，在消毒过的地方下刀，病人伤得更轻；夹住切口中的异物时把它夹出；
/// 教学关卡中，在体外擦过、或在体内夹出所有异物后，提示下一步；
/// 第一次拿起时画出要消毒的目标区域，切口切中目标后由UIPlaying隐藏；
/// </summary>
public class TweezersCutton : ToolInterface {
    public static GameObject medicineContainer;
    public static GameObject tarArea;

    private Ray ray;
    private RaycastHit hit;
    private bool hasWipedTutorialPos;//教学中擦到了要下刀的地方

    public override void ToolBegin()
    {
        //与手术刀切的是同样的层
        toolOperateLayer.value = (1 << 12) | (1 << 17) | (1 << 21) | (1 << 29);
        hasWipedTutorialPos = false;

        // tarArea is static, so the target area is drawn on the first use only and kept
        // afterwards.
        if (tarArea == null)
        {
            tarArea = SelectTool.Instance.DrawBandageTarArea();
        }

        if (DataManager.Instance.curLevelIndex < 0 && UITutorial.Instance.curTutorialStep == UITutorial.TutorialStep.SelectTweezers)
        {
            UITutorial.Instance.SetMovAroundGesture(SelectTool.Instance.TutorialScreenPos);
        }
    }

    public override void ToolFunction()
    {
        if (Input.touchCount != 1)
        {
            return;
        }

        ray = Camera.mainCamera.ScreenPointToRay(Input.touches[0].position);
        // Checked before the disinfection ray, so one touch can both pull a ring and disinfect.
        if (Physics.Raycast(ray, out hit, 100f, 1 << 9) && hit.transform.name == "ring(Clone)")
        {
            TakeOutForeignBody(hit.transform);
        }
        if (Physics.Raycast(ray, out hit, 100f, toolOperateLayer))
        {
            SelectTool.Instance.SetDisinfectionPos(hit.point);
            if (!OperationCamMov.Instance.isIn)
            {
                AdvisedToolUsed();
            }
            if (DataManager.Instance.curLevelIndex < 0 && Vector3.Distance(hit.point, SelectTool.Instance.tutorialPos) < 1f)
            {
                hasWipedTutorialPos = true;
            }
        }

        if (Input.touches[0].phase == TouchPhase.Ended)
        {
            TweezersTutorialFinish();
        }
    }

    /// <summary>
    /// 夹出切口中的异物；切口中的异物都夹出后，关键步骤完成
    /// </summary>
    private void TakeOutForeignBody(Transform foreignBody)
    {
        // The wound comes from the ring's parent, so the count that drops belongs to the wound the
        // ring was in.
        KnifeWoundMgr woundMgr = foreignBody.parent.GetComponent<KnifeWoundMgr>();
        // Detaching before Destroy, which waits for the end of the frame, takes the ring out of
        // the wound's children at once.
        foreignBody.parent = null;
        Destroy(foreignBody.gameObject);
        woundMgr.forignBodyNum--;
        // Only the drop to exactly 0 finishes the key step; with 2 rings, the second removal takes
        // the count from 1 to 0.
        if (woundMgr.forignBodyNum == 0)
        {
            DataManager.Instance.isKeyStepFinish = true;
            AdvisedToolUsed();
        }
    }

    /// <summary>
    /// 教学中擦过要下刀的地方后，护士让选麻醉针
    /// </summary>
    private void TweezersTutorialFinish()
    {
        if (DataManager.Instance.curLevelIndex >= 0 || !hasWipedTutorialPos)
        {
            return;
        }
        if (UITutorial.Instance.curTutorialStep != UITutorial.TutorialStep.SelectTweezers)
        {
            return;
        }

        UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.SelectInvasive);
        UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.SelectSyrine;
        UITutorial.Instance.SetRightDragGesture(Vector3.zero, Vector3.right, UIPlaying.Instance.arrowScript.gameObject);
        UIPlaying.Instance.OnToolCancelBtnClick(null);
    }
}

/*
 * Marks where the anaesthesia needle goes in. On a single touch that has just begun, ToolFunction
 * casts a ray from the main camera into the knife's layers and hands the hit point to SelectTool
 * as the anaesthetised spot. It then counts the tool as used for the advice list. During the
 * tutorial (a negative level index at the SelectSyrine step), it moves on to the knife step if the
 * hit lies within 1 unit of the tutorial point. ToolBegin sets the layer mask and, in the
 * tutorial, puts the click gesture over the target.
 */
using UnityEngine;

/// <summary>
/// 麻醉针：针扎在病人身上的地方记为已麻醉，在麻醉过的地方下刀，病人伤得更轻
/// </summary>
public class Syrine : ToolInterface
{
    Ray ray;
    RaycastHit hit;

    public override void ToolBegin()
    {
        //与手术刀切的是同样的层
        toolOperateLayer.value = (1 << 12) | (1 << 17) | (1 << 21) | (1 << 29);

        //教学中提示点击要下刀的地方
        if (DataManager.Instance.curLevelIndex < 0 && UITutorial.Instance.curTutorialStep == UITutorial.TutorialStep.SelectSyrine)
        {
            Vector3 screenPos = SelectTool.Instance.TutorialScreenPos;
            // Before the point is converted, z is cleared, and it is cleared again after, so the
            // gesture sits on the tutorial panel's own plane.
            screenPos.z = 0;
            Vector3 pos = UITutorial.Instance.transform.InverseTransformPoint(UICamera.currentCamera.ScreenToWorldPoint(screenPos));
            pos.z = 0;
            UITutorial.Instance.SetClickGesture(pos);
        }
    }

    public override void ToolFunction()
    {
        //针在手指按下的地方扎进去
        if (Input.touchCount != 1 || Input.touches[0].phase != TouchPhase.Began)
        {
            return;
        }

        ray = Camera.mainCamera.ScreenPointToRay(Input.touches[0].position);
        // Hits farther than 100 units along the ray, or on layers outside the mask, are ignored.
        if (!Physics.Raycast(ray, out hit, 100f, toolOperateLayer))
        {
            return;
        }

        SelectTool.Instance.SetAnethesiaPos(hit.point);
        AdvisedToolUsed();
        SyrineTutorialFinish();
    }

    /// <summary>
    /// 教学中麻醉了要下刀的地方后，护士让选手术刀
    /// </summary>
    void SyrineTutorialFinish()
    {
        if (DataManager.Instance.curLevelIndex >= 0 || UITutorial.Instance.curTutorialStep != UITutorial.TutorialStep.SelectSyrine)
        {
            return;
        }
        if (Vector3.Distance(hit.point, SelectTool.Instance.tutorialPos) > 1f)
        {
            return;
        }

        UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.SelectKnife);
        UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.SelectKnife;
        UITutorial.Instance.SetRightDragGesture(Vector3.zero, Vector3.right, UIPlaying.Instance.arrowScript.gameObject);
        UIPlaying.Instance.OnToolCancelBtnClick(null);
    }
}

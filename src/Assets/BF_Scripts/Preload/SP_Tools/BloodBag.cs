/*
 * Adds 1000 to the current health as soon as it is selected, takes one blood bag from stock unless
 * the blood-bag tutorial is showing, refreshes the UI and cancels the tool within the same call.
 * When the tool is destroyed during that tutorial, OnDestroy marks the tutorial as shown and
 * returns one bag. It also restores camera movement, bleeding and the arrow collider.
 */
using UnityEngine;
using System.Collections;

public class BloodBag : ToolInterface 
{
    public GameObject particleObj;

    public override void ToolBegin()
    {
        ToolMove toolMove = transform.GetComponent<ToolMove>();
        if (toolMove != null)
            toolMove.enabled = false;
        UIPlaying.Instance.CurHalth += 1000f;
        //该工具在使用，而且当前有业障的时候，不消耗该工具，剧情中只在hp为空的时候出现一次该工具教学
        if (DataManager.Instance.isShowBloodBagTutorial == false)
            DataManager.Instance.SetToolNum(DataManager.ShopToolType.BloodBag, -1);
        UIPlaying.Instance.ShowHpSliderAnimation();
        UIPlaying.Instance.UpdateAidBtnState();
        UIPlaying.Instance.OnToolCancelBtnClick(null);
    }

    /// <summary>
    /// Repeats the last two UI calls of ToolBegin after a zero-second wait.
    /// </summary>
    private IEnumerator DestroySelf()
    {
        yield return new WaitForSeconds(0);
        UIPlaying.Instance.UpdateAidBtnState();
        UIPlaying.Instance.OnToolCancelBtnClick(null);
    }

    private void OnDestroy()
    {
        if (DataManager.Instance != null && DataManager.Instance.isShowBloodBagTutorial == true)
        {
            DataManager.Instance.HasShowBloodBagTutorial = true;
            DataManager.Instance.SetToolNum(DataManager.ShopToolType.BloodBag, 1);
            DataManager.Instance.isShowBloodBagTutorial = false;
            UIPlaying.Instance.UpdateAidBtnState();
        }
        if (UIPlaying.Instance != null)
        {
            UIPlaying.Instance.canMovCam = true;
            UIPlaying.Instance.SingleStartBleeding();
            UIPlaying.Instance.arrowBoxCollider.enabled = true;
        }

    }
}

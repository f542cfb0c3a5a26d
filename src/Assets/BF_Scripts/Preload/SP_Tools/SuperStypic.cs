/*
 * Acts at once when used. ToolBegin turns off its ToolMove and stops all bleeding. It then takes
 * one item from the shop count unless the super-styptic tutorial is running, refreshes the playing
 * UI and cancels the tool. OnDestroy ends that tutorial if it is still running: it grants one
 * item, clears the tutorial flag, sets the tutorial step to SuperStypicEnd and turns the shop
 * button back on. Afterwards, if the playing UI still exists, it restarts bleeding.
 */
using UnityEngine;

/// <summary>
/// 超级止血药：立即止住所有出血，用掉商店里买的一个
/// </summary>
public class SuperStypic : ToolInterface
{
    public override void ToolBegin()
    {
        // Turning ToolMove off stops its per-frame work on this object; a tool without ToolMove
        // skips this step.
        ToolMove toolMove = transform.GetComponent<ToolMove>();
        if (toolMove != null)
            toolMove.enabled = false;
        StopAllBleeding();
        //超级止血药教学中免费使用，教学结束时再送一个
        if (DataManager.Instance.isShowSuperStypicTutorial == false)
            DataManager.Instance.SetToolNum(DataManager.ShopToolType.SuperStyptic, -1);
        UIPlaying.Instance.ShowBleedingAnimaiton();
        // Runs after SetToolNum, so the aid button shows the updated item count.
        UIPlaying.Instance.UpdateAidBtnState();
        UIPlaying.Instance.OnToolCancelBtnClick(null);
    }

    /// <summary>
    /// 止住所有出血：伤口不再算出血（缝合时不再减），器官和错误操作的血不再流
    /// </summary>
    private void StopAllBleeding()
    {
        Transform woundContainer = SelectTool.Instance.knifeWoundContainer.transform;
        for (int i = 0; i < woundContainer.childCount; i++)
        {
            // Only children that carry KnifeWoundMgr are changed; other objects in the container
            // are left as they are.
            KnifeWoundMgr wound = woundContainer.GetChild(i).GetComponent<KnifeWoundMgr>();
            if (wound != null)
                wound.loseVal = 0;
        }
        BloodParticleMgr.Instance.StopAllBlood();
        UIPlaying.Instance.LoseHealthVal = 0;
    }

    private void OnDestroy()
    {
        // If DataManager.Instance is already gone, this block is skipped and only the bleeding
        // restart below can happen.
        if (DataManager.Instance != null && DataManager.Instance.isShowSuperStypicTutorial == true)
        {
            DataManager.Instance.HasShowSuperStypicTutorial = true;
            DataManager.Instance.SetToolNum(DataManager.ShopToolType.SuperStyptic, 1);
            // The flag is cleared after the grant, so a later destroy does not grant a second
            // item.
            DataManager.Instance.isShowSuperStypicTutorial = false;
            if (UITutorial.Instance != null)
            {
                UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.SuperStypicEnd;
                UITutorial.Instance.HideGesture();
                UITutorial.Instance.backBtn.active = false;
                UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Tutorial);
            }
            if (UIPlaying.Instance != null)
            {
                UIPlaying.Instance.shopBtn.GetComponent<BoxCollider>().enabled = true;
                UIPlaying.Instance.UpdateAidBtnState();
            }
        }
        if (UIPlaying.Instance != null)
        {
            // Bleeding restarts whenever this object is destroyed while the playing UI exists,
            // whether or not the tutorial was running.
            UIPlaying.Instance.SingleStartBleeding();
        }
    }
}

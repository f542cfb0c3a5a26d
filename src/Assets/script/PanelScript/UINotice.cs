/*
 * Offers to unlock the current stage for cash when the player lacks stars. On start it prices the
 * star shortfall and shows the price in the label. The yes button either opens the cash panel or
 * pays, records the unlock and closes. The no button just disables this notice panel.
 */
using UnityEngine;

public class UINotice : UIPanelFunc
{
    const int starPrice = 200;
    public GameObject yesBtn;
    public GameObject noBtn;
    public UILabel noticeLabel;
    private int starNumNeedToBuy;
    private int totalPrice;

    string ahead = "[000000]Your stars are not enough to unlock the stage." + System.Environment.NewLine + "Do you want to spend [00ff00]";
    string behind = "[-] to unlock it right now?";

    protected override void PanelStart()
    {
        InitAllButton();
        StartTweenScale(0.1f);

        starNumNeedToBuy = DataManager.Instance.unlockStarNumList[DataManager.Instance.curLevelIndex] 
            - DataManager.Instance.TotalStarNum;
        // Example: 3 missing stars give 3*200+500 = 1100; a zero or negative shortfall clamps to
        // 0, so the price is never below 500.
        totalPrice = Mathf.Max(0, starNumNeedToBuy * starPrice) + 500;
        noticeLabel.text = ahead + totalPrice.ToString() + behind;
    }

    protected override void InitAllButton()
    {
        ButtonBase btnbase = InitSingleButton(yesBtn);
        btnbase.OnClick = OnYesBtnClick;
        btnbase.Init(false, true, true);

        btnbase = InitSingleButton(noBtn);
        btnbase.OnClick = OnNoBtnClick;
        btnbase.Init(false, true, true);
    }

    private void OnYesBtnClick(ButtonBase btnBase)
    {
        // With too little cash the stage stays locked and this notice stays open while the cash
        // panel is shown.
        if(DataManager.Instance.CashNum < totalPrice)
        {
            UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Cash);
        }
        else
        {
            DataManager.Instance.CashNum -= totalPrice;
            PlayerPrefs.SetInt("Unlock" + DataManager.Instance.curLevelIndex.ToString(), 0);
            PlayerPrefs.Save();
            // A pending single level, if any, is pointed at the unlocked stage index and then
            // cleared.
            if(DataManager.Instance.singleLevel != null)
            {
                DataManager.Instance.singleLevel.Index = DataManager.Instance.curLevelIndex;
                DataManager.Instance.singleLevel = null;
            }
            OnEscapeKeyBtnClick();
        }
    }

    private void OnNoBtnClick(ButtonBase btnBase)
    {
        UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Notice);
    }
}

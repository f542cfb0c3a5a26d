/*
 * Confirmation panel that scales in on start and wires two buttons: yes opens the GameFail panel,
 * no closes this GiveUpComfirm panel.
 */
using UnityEngine;

public class UIGiveUpConfirm : UIPanelFunc 
{
    public GameObject yesBtn;
    public GameObject noBtn;

	// Use this for initialization
    protected override void PanelStart()
    {
        StartTweenScale(0.2f);
        InitAllButton();
	}

    protected override void InitAllButton()
    {
        ButtonBase btnBase = InitSingleButton(yesBtn);
        btnBase.OnClick = OnYesBtnClick;
        btnBase.Init(false, true, true);

        btnBase = InitSingleButton(noBtn);
        btnBase.OnClick = OnNoBtnClick;
        btnBase.Init(false, true, true);
    }

    private void OnYesBtnClick(ButtonBase btnBase)
    {
        // Only enables GameFail; this confirmation panel is not disabled here.
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.GameFail);
    }

    private void OnNoBtnClick(ButtonBase btnBase)
    {
        // Declining just hides this panel.
        UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.GiveUpComfirm);
    }
}

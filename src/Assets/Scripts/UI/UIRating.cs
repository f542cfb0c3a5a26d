/*
 * Rating prompt panel that scales in on start. The rate button calls the platform rating and then
 * closes the panel; the cross button only closes it, so both paths end with the panel disabled.
 */
using UnityEngine;

public class UIRating : UIPanelFunc
{
    public GameObject rateBtn;
    public GameObject crossBtn;

    protected override void PanelStart()
    {
        StartTweenScale(0.2f);
        InitAllButton();
    }

    protected override void InitAllButton()
    {
        ButtonBase btnBase = InitSingleButton(rateBtn);
        btnBase.OnClick = OnRateBtnClick;
        btnBase.Init(false, true, true);

        btnBase = InitSingleButton(crossBtn);
        btnBase.OnClick = OnCrossBtnClick;
        btnBase.Init(false, true, true);
    }

    private void OnRateBtnClick(ButtonBase btnBase)
    {
        // The panel is disabled only after the platform rating call returns.
        Platform.Rating();
        UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Rating);
    }

    private void OnCrossBtnClick(ButtonBase btnBase)
    {
        UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Rating);
    }
}

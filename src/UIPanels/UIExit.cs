/*
 * Runs the exit confirmation panel: Yes quits the application, No closes the panel, and a third
 * button shows more games. On start it shows a small full-screen ad if one is ready, hides the
 * feature view and registers for the ad's closed event. While open, FixedUpdate moves the label
 * and button row to one layout when the ad is visible and another when it is not.
 * OnHideFullScreenSmall is the single closing path, shared by the No button and the ad-closed
 * callback.
 */
using UnityEngine;

public class UIExit : UIPanelFunc
{

    /// <summary>
    /// Layout with the ad showing puts the label at 280 and buttons at 0; without it, the label
    /// drops to 104 and buttons rise to 197.
    /// </summary>
    private const int labelAdsPosY = 280;
    private const int labelNoAdsPosY = 104;
    private const int btnAdsPosY = 0;
    private const int btnNoAdsPosY = 197;
    private const int backNoAdsHeight = 350;
    
    public GameObject moreGameBtn;
    public GameObject yesBtn;
    public GameObject noBtn;

    public GameObject label;

    /// <summary>
    /// Set once closing begins so FixedUpdate stops repositioning a panel being torn down.
    /// </summary>
    private bool escapeClick;

    #region panel effect

    protected override void PanelStart()
    {
        InitAllButton();

        StartTweenScale(0.2f, null);

        if (Platform.IsFullScreenSmallReady())
        {
            Platform.ShowFullScreenExitSmall();
        }

        Platform.HideFeatureView();

        escapeClick = false;

        SetPos();

        Platform.Instance.RegisterFullScreenExitClosedListener(OnHideFullScreenSmall);
    }

    /// <summary>
    /// Rechecks every physics step because the ad can appear or close at any time while the panel
    /// is open.
    /// </summary>
    void FixedUpdate()
    {
        if (escapeClick)
            return;

        SetPos();
    }

    void OnHideFullScreenSmall()
    {
        escapeClick = true;

        Platform.HideFullScreenSmall();

        UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Exit);
    }

    void SetClosePos()
    {
        label.transform.localPosition = new Vector3(0, labelNoAdsPosY, 0);
        // Moves the parent of yesBtn, carrying everything under that parent along with it.
        yesBtn.transform.parent.localPosition = new Vector3(0, btnNoAdsPosY, 0);
    }

    void SetShowAdsPos()
    {
        label.transform.localPosition = new Vector3(0, labelAdsPosY, 0);
        yesBtn.transform.parent.localPosition = new Vector3(0, btnAdsPosY, 0);
    }

    void SetPos()
    {
        if (Platform.IsFullScreenSmallShowing())
        {
            SetShowAdsPos();
        }
        else
        {
            SetClosePos();
        }
    }

    #endregion

    #region About Button
    protected override void InitAllButton()
    {

        ButtonBase buttonBase = InitSingleButton(yesBtn);
        buttonBase.OnClick = OnYesBtnClick;
        buttonBase.Init();

        buttonBase = InitSingleButton(noBtn);
        buttonBase.OnClick = OnNoBtnClick;
        buttonBase.Init();

        buttonBase = InitSingleButton(moreGameBtn);
        buttonBase.OnClick = OnMoreGameBtnClick;
        buttonBase.Init();
    }

    void OnMoreGameBtnClick(ButtonBase btnBase)
    {
        Platform.ShowMoreGames();
    }

    void OnYesBtnClick(ButtonBase btnBase)
    {
        Application.Quit();
    }

    void OnNoBtnClick(ButtonBase btnBase)
    {
        OnHideFullScreenSmall();
    }

    #endregion
}

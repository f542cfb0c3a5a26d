/*
 * Runs the panel that trades cash for energy at three fixed prices and offers an energy reward for
 * watching a video ad. PanelStart wires every button, pauses the UIPlaying timer if one exists and
 * plays a 0.2 scale-in tween. The video button is the parent object of videoBtnSprite; its
 * visibility, sprite and pulse tween are driven by UpdateBtnState, which InitAllButton calls once
 * and also registers with Platform as the video-state listener. OnDestroy removes that listener
 * under the same CanShowVideoAds check used to add it.
 */
using UnityEngine;

public class UIEnergey : UIPanelFunc
{

    private const string ActiveBtnSpriteName = "tiLiShiPin";
    private const string InactiveBtnSpriteName = "tiLiShiPin_Hui";

    public GameObject logoBtn1;
    public GameObject valBtn1;

    public GameObject logoBtn2;
    public GameObject valBtn2;

    public GameObject logoBtn3;
    public GameObject valBtn3;

    public UISprite videoBtnSprite;

    public GameObject crossBtn;

    #region panel effect

    protected override void PanelStart()
    {

        InitAllButton();

        if (UIPlaying.Instance != null)
        {
            UIPlaying.Instance.PauseTimer();
        }

        StartTweenScale(0.2f, null);

    }

    #endregion

    #region About Button
    protected override void InitAllButton()
    {

        // Only the three value buttons set an index; OnValBtnClick reads that index to pick the
        // price and the energy granted.
        ButtonBase buttonBase = InitSingleButton(valBtn1);
        buttonBase.index = 1;
        buttonBase.OnClick = OnValBtnClick;
        buttonBase.Init();

        buttonBase = InitSingleButton(valBtn2);
        buttonBase.index = 2;
        buttonBase.OnClick = OnValBtnClick;
        buttonBase.Init();

        buttonBase = InitSingleButton(valBtn3);
        buttonBase.index = 3;
        buttonBase.OnClick = OnValBtnClick;
        buttonBase.Init();

        buttonBase = InitSingleButton(crossBtn);
        buttonBase.OnClick = OnCrossBtnClick;
        buttonBase.Init();

        if (Platform.CanShowVideoAds())
        {
            // The button is the sprite's parent, so that object is what gets shown, hidden and
            // clicked.
            videoBtnSprite.transform.parent.gameObject.SetActiveRecursively(true);

            buttonBase = InitSingleButton(videoBtnSprite.transform.parent.gameObject);
            buttonBase.OnClick = OnVideoBtnClick;
            buttonBase.Init();

            UpdateBtnState();
            // Platform calls UpdateBtnState whenever video readiness changes, so the button keeps
            // tracking ad availability while the panel is open.
            Platform.SetVideoStateListener(UpdateBtnState);
        }
        else
        {
            videoBtnSprite.transform.parent.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Turning the pulse off also rewinds the tween and forces scale back to one, so the button is
    /// not left frozen at a partial scale.
    /// </summary>
    void SetVideoBtnTweenScaleState(GameObject videoBtn, bool state)
    {
        TweenScale compent = videoBtn.GetComponent<TweenScale>();
        compent.enabled = state;
        if (state)
        {
            compent.PlayForward();
        }
        else
        {
            compent.ResetToBeginning();
            videoBtn.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Hides the button when ads are unsupported; otherwise shows and pulses it only when a video
    /// is ready, and hides it with the grey sprite when none is.
    /// </summary>
    void UpdateBtnState()
    {
        if (!Platform.CanShowVideoAds())
        {
            videoBtnSprite.transform.parent.gameObject.SetActiveRecursively(false);
            return;
        }

        if (Platform.IsVideoAdsReady())
        {
            videoBtnSprite.spriteName = ActiveBtnSpriteName;
            videoBtnSprite.transform.parent.gameObject.active = true;
            SetVideoBtnTweenScaleState(videoBtnSprite.gameObject, true);
        }
        else
        {
            videoBtnSprite.spriteName = InactiveBtnSpriteName;
            videoBtnSprite.transform.parent.gameObject.active = false;
            SetVideoBtnTweenScaleState(videoBtnSprite.gameObject, false);
        }
    }

    /// <summary>
    /// Hides and stops the button before requesting the ad so it can't be pressed again meanwhile;
    /// UpdateBtnState, as the registered listener, is what shows it again.
    /// </summary>
    void OnVideoBtnClick(ButtonBase btnBase)
    {
        videoBtnSprite.spriteName = InactiveBtnSpriteName;
        videoBtnSprite.transform.parent.gameObject.active = false;
        SetVideoBtnTweenScaleState(videoBtnSprite.gameObject, false);
        Platform.DisplayVideoAds(Platform.AwardType.Energy, true);
    }

    void OnCrossBtnClick(ButtonBase btnBase)
    {
        UIManager.Instance.DisableUIPanel(curPanelType);
    }

    void OnValBtnClick(ButtonBase btnBase)
    {

        // Tiers are 2000 cash for 3 energy, 5000 for 10, and 15000 for 40. Example: with 4000
        // cash, tier 1 leaves 2000 and adds 3 energy, while tier 2 deducts nothing and opens the
        // Cash panel instead.
        switch (btnBase.index)
        {
            case 1:
                {
                    if (DataManager.Instance.CashNum >= 2000)
                    {
                        DataManager.Instance.CashNum -= 2000;
                        DataManager.Instance.EnergyNum += 3;
                    }
                    else
                    {
                        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Cash);
                    }
                }
                break;

            case 2:
                {
                    if (DataManager.Instance.CashNum >= 5000)
                    {
                        DataManager.Instance.CashNum -= 5000;
                        DataManager.Instance.EnergyNum += 10;
                    }
                    else
                    {
                        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Cash);
                    }
                }
                break;

            case 3:
                {
                    if (DataManager.Instance.CashNum >= 15000)
                    {
                        DataManager.Instance.CashNum -= 15000;
                        DataManager.Instance.EnergyNum += 40;
                    }
                    else
                    {
                        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Cash);
                    }
                }
                break;
        }
    }

    void OnDestroy()
    {
        // Mirrors the condition under which InitAllButton registered the listener.
        if (Platform.CanShowVideoAds())
        {
            Platform.RemoveVideoStateListener(UpdateBtnState);
        }
    }

    #endregion
}

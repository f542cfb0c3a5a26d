/*
 * Main menu panel. PanelStart wires the buttons, shows a FakeLoading cover and subscribes to cash
 * and energy change events. PanelUpdate removes the cover once Platform.GetTimeLeft() turns
 * negative, then starts a coroutine that runs the tutorial, daily bonus, full-screen and sale
 * popups. From then on SetEnergyTime runs every second, regenerating energy from elapsed time and
 * updating the sale countdown. After each change event the cash and energy labels count toward the
 * new values over about one second, and OnDestroy removes the event and video listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UIMainTable : UIPanelFunc 
{
    public GameObject shopBtn;
    public GameObject energeyBtn;
    public GameObject cashBtn;
    public GameObject playerProfileBtn;
    public GameObject patientProfileBtn;
    public GameObject moreGameBtn;
    public GameObject settingBtn;
    public GameObject dailyBonusBtn;
    public GameObject saleBtn;
    public GameObject ganTanHao;
    public UILabel energyTimeLabel;
    public UILabel energyNumLabel;
    public UILabel saleTimeLabel;
    public UISprite medalSprite;
    public UISprite saleBackSprite;
    public UISprite saleFontSprite;
    public UILabel cashNum;
    private GameObject fakeLoading;

    private bool showAds;
    /// <summary>
    /// Cleared by each path that opens another popup, so the sale panel is not opened on top of the
    /// daily bonus or a full-screen ad.
    /// </summary>
    private bool canShowSale;

    public UISprite energyAdsBtnSprite;
    public UISprite moreGameSprite;

    const string ActiveBtnSpriteName = "lvChaoShiPin";
    const string InactiveBtnSpriteName = "lvChaoShiPin_Hui";

    /// <summary>
    /// Either branch below can open the daily bonus panel. Whenever one does, canShowSale is
    /// cleared so the sale panel does not stack on top of it.
    /// </summary>
    private void ShowDailyBonuse()
    {
        showAds = true;
        // This path fires only when no other panel is open, and it clears IsFirstBackMainTable so
        // it runs once until that flag is set again.
        if (!DataManager.Instance.IsFirstPlay && DataManager.Instance.IsFirstBackMainTable)
        {
            if (UIManager.Instance.PanelNum == 0)
            {
                DataManager.Instance.IsFirstBackMainTable = false;
                DataManager.Instance.showSale = true;
                OnDailBonusBtnClick(null);
                showAds = false;
                canShowSale = false; 
            }          
        }

        if (DataManager.Instance.isFirstIn && !DataManager.Instance.IsFirstPlay)
        {
            DataManager.Instance.IsFirstBackMainTable = false;

            //Not Network
            if (!Platform.IsNetworkAccess())
            {
                OnDailBonusBtnClick(null);
                showAds = false;
                canShowSale = false;
                return;
            }

            // A negative server time ends the method here, with no bonus shown and canShowSale
            // left as it is.
            if (DataManager.TimeSec.ServerTime < 0)
            {
                return;
            }

            // 86400 is the number of seconds in a day, so this gives a day number. ServerTime
            // 172800 gives day 2; with LastGetBonusDay 1 the span is 1 and the bonus opens. Any
            // nonzero span opens it, including a negative one.
            long t = DataManager.TimeSec.ServerTime / 86400;
            int span = (int)(t - DataManager.Instance.LastGetBonusDay);
            Debug.Log("Span:" + span);

            if (span != 0)
            {
                OnDailBonusBtnClick(null);
                showAds = false;
                canShowSale = false;
            }
        }
    }

    protected override void PanelStart()
    {
        if (DataManager.Instance.isFirstIn)
            AudioManager.Instance.InitialAudio();

        Platform.GetServerTime();
        DataManager.Instance.ResetShopToolUsedState();
        // FakeLoading must be a direct child; otherwise transform.Find returns null and the
        // .gameObject access throws.
        fakeLoading = transform.Find("FakeLoading").gameObject;
        fakeLoading.SetActiveRecursively(true);
        InitAllButton();
        // Sets timeScale back to 1 so the menu's tweens and timers run at normal speed, whatever
        // value it had before.
        Time.timeScale = 1;

        if (AchievementMgr.Instance.HasNewAchievementFinish())
        {
            ganTanHao.active = true;
            ganTanHao.animation["GanTanAni"].wrapMode = WrapMode.Loop;
            ganTanHao.animation.Play();

        }
        else
        {
            ganTanHao.active = false;
        }

        AchievementMgr.Instance.canChange = true;

        // gotoNextStage is a one-shot flag and is cleared before the level-select panel opens.
        if (DataManager.Instance.gotoNextStage)
        {
            DataManager.Instance.gotoNextStage = false;
            OnPatientProfileBtnClick();
        }
    }

    IEnumerator ShowScreenSmallOnGameStart()
    {
        // Waits for the end of the frame before opening any popups; by then PanelUpdate has
        // already hidden the loading cover.
        yield return new WaitForEndOfFrame();
        canShowSale = true;
        PrepareTutorial();
        ShowDailyBonuse();

        AudioManager.Instance.PlayMusic(AudioManager.AudioType.M_MainTable);

        // On the first entry, a ready full-screen ad replaces the sale popup. The feature view is
        // also shown, unless this is the first play.
        if (Platform.IsFullScreenSmallReady() && DataManager.Instance.isFirstIn)
        {
            Platform.ShowFullScreenSmall();
            canShowSale = false;
            if (!DataManager.Instance.IsFirstPlay)
            {
                Platform.ShowFeatureView();
            }
        }
        else if(DataManager.Instance.isFirstIn || DataManager.Instance.SaleTimeOver)
        {
            canShowSale = false;
        }

        // Starts the one-second tick that drives the energy timer and, through SetSaleTime, the
        // sale countdown.
        InvokeRepeating("SetEnergyTime", 0f, 1f);

        // The sale popup is limited to one showing per day, using TimeSec.Today stored in
        // ShowSaleHomeDay. When the key is missing, today is recorded and the popup is allowed.
        if (!DataManager.Instance.isFirstIn && !DataManager.Instance.SaleTimeOver)
        {
            long today = DataManager.TimeSec.Today;
            if (!PlayerPrefs.HasKey("ShowSaleHomeDay"))
            {
                PlayerPrefs.SetString("ShowSaleHomeDay", today.ToString());
                PlayerPrefs.Save();
            }
            else
            {
                long oldDay = long.Parse(PlayerPrefs.GetString("ShowSaleHomeDay"));
                if (today != oldDay)
                {
                    PlayerPrefs.SetString("ShowSaleHomeDay", today.ToString());
                    PlayerPrefs.Save();
                }
                else
                {
                    canShowSale = false;
                }
            }
        }

        if (canShowSale)
        {
            OnSaleBtnClick(null);
        }

        // Cleared last, so every check above still treats this as the first entry.
        DataManager.Instance.isFirstIn = false;
    }

    private void PrepareTutorial()
    {
        if (UIManager.Instance.IsFirstPlay)
        {
            // The tutorial panel is enabled before UITutorial.Instance is used, and the patient
            // profile button is passed to the tutorial as its SelectLevelBtn.
            UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Tutorial);

            UITutorial.Instance.ShowWelcom();
            UITutorial.Instance.SetDisplayBtn(patientProfileBtn, UITutorial.DisplayBtnType.SelectLevelBtn);
            UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.Welcome;
        }
    }

    /// <summary>
    /// This runs every second from SetEnergyTime, so ShowFeatureView is called on each tick while
    /// no panel is open outside first play.
    /// </summary>
    private void SetSaleTime()
    {
        if (UIManager.Instance.PanelNum == 0 && !UIManager.Instance.IsFirstPlay)
        {
            Platform.ShowFeatureView();
        }

        if (DataManager.Instance.SaleTimeOver)
        {
            SetSaleTimeOverState();
            return;
        }
        
        // A negative span restarts the sale clock from the current local time and saves that time
        // as StartTime.
        if (DataManager.TimeSec.LocalTimeSpan < 0)
        {
            DataManager.FirstStartTime = DataManager.TimeSec.LocalTime;
            PlayerPrefs.SetString("StartTime", DataManager.FirstStartTime.ToString());
            PlayerPrefs.Save();
        }

        if (DataManager.TimeSec.LocalTimeSpan > DataManager.Instance.SaleTime)
        {
            SetSaleTimeOverState();
        }
        else
        {
            DataManager.Instance.leftSaleTime = (int)(DataManager.Instance.SaleTime - DataManager.TimeSec.LocalTimeSpan);
            // Splits the remaining time into two-day blocks of 172800 seconds. With 200000 seconds
            // left, the index is 1 and the remainder is 27200, shown as 07:33:20.
            DataManager.Instance.curSaleIndex = DataManager.Instance.leftSaleTime / 172800;
            int remainTime = DataManager.Instance.leftSaleTime % 172800;
            int hour = remainTime / 3600;
            int min = remainTime % 3600 / 60;
            int sec = remainTime % 60;

            saleTimeLabel.text = hour.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00");
        }
    }

    private void SetSaleTimeOverState()
    {
        saleBtn.SetActiveRecursively(false);
    }

    private void SetEnergyTime()
    {
        SetSaleTime();
        // At full energy the timer is hidden and LastGiveEnergyTime tracks the clock, so
        // regeneration counts from the moment energy drops below the maximum.
        if (DataManager.Instance.EnergyNum >= DataManager.MaxEnergyNum)
        {
            energyTimeLabel.text = 10.ToString("00") + ":" + 0.ToString("00");
            DataManager.Instance.LastGiveEnergyTime = DataManager.TimeSec.LocalTime;
            if (energyTimeLabel.enabled)
            {
                energyTimeLabel.enabled = false;
            }
        }
        else
        {
            if (!energyTimeLabel.enabled)
            {
                energyTimeLabel.enabled = true;
            }
            long timeSpan = DataManager.TimeSec.LocalTime - DataManager.Instance.LastGiveEnergyTime;
            // A negative span means the local clock moved behind the last grant time, so the
            // interval restarts from now.
            if (timeSpan < 0)
            {
                DataManager.Instance.LastGiveEnergyTime = DataManager.TimeSec.LocalTime;
                timeSpan = 0;
            }
            // With an interval of 600 and 1450 seconds elapsed, 2 energy are gained and 350
            // seconds remain until the next one. LastGiveEnergyTime is set 250 seconds before now,
            // so the partial interval carries over.
            int gainedEnergy = (int)(timeSpan / DataManager.EnergyInterval);
            int time = DataManager.EnergyInterval - (int)(timeSpan % DataManager.EnergyInterval);
            if (gainedEnergy > 0)
            {
                DataManager.Instance.EnergyNum = Mathf.Min(DataManager.Instance.EnergyNum + gainedEnergy, DataManager.MaxEnergyNum);
                DataManager.Instance.LastGiveEnergyTime = DataManager.TimeSec.LocalTime - (int)(timeSpan % DataManager.EnergyInterval);
            }

            // At 60 seconds a minute, 350 seconds shows as 05:50.
            int min = time / DataManager.SecOfOneMinute;
            int second = time % DataManager.SecOfOneMinute;

            energyTimeLabel.text = min.ToString("00") + ":" + second.ToString("00");
        }
    }

    protected override void InitAllButton()
    {
        ButtonBase btnBase = InitSingleButton(shopBtn);
        btnBase.OnClick = OnShopBtnClick;
        btnBase.Init();

        btnBase = InitSingleButton(energeyBtn);
        btnBase.OnClick = OnEnergyBtnClick;
        btnBase.Init();

        btnBase = InitSingleButton(cashBtn);
        btnBase.OnClick = OnCashBtnClick;
        btnBase.Init();

        btnBase = InitSingleButton(playerProfileBtn);
        btnBase.OnClick = OnPlayerProfileBtnClick;
        btnBase.Init();

        btnBase = InitSingleButton(patientProfileBtn);
        btnBase.OnClick = OnPatientProfileBtnClick;
        btnBase.Init();

        btnBase = InitSingleButton(moreGameBtn);
        btnBase.OnClick = OnMoreGameBtnClick;
        btnBase.Init(false, true, true);

        btnBase = InitSingleButton(settingBtn);
        btnBase.OnClick = OnSettingBtnClick;
        btnBase.Init();

        btnBase = InitSingleButton(dailyBonusBtn);
        btnBase.OnClick = OnDailBonusBtnClick;
        btnBase.Init();

        // The video button appears only when video ads are allowed. It stays hidden until an ad is
        // ready, and UpdateVedioBtnState keeps it in step afterwards through the Platform
        // listener.
        if (Platform.CanShowVideoAds())
        {
            energyAdsBtnSprite.transform.parent.gameObject.SetActiveRecursively(true);
            btnBase = InitSingleButton(energyAdsBtnSprite.transform.parent.gameObject);
            btnBase.OnClick = OnEnergyAdsBtnClick;
            btnBase.Init();

            // Add Tween Scale if open
            if (Platform.IsVideoAdsReady())
            {
                energyAdsBtnSprite.spriteName = ActiveBtnSpriteName;
                SetVideoBtnTweenScaleState(energyAdsBtnSprite.gameObject, true);
            }
            else
            {
                energyAdsBtnSprite.transform.parent.gameObject.active = false;
                energyAdsBtnSprite.spriteName = InactiveBtnSpriteName;
                SetVideoBtnTweenScaleState(energyAdsBtnSprite.gameObject, false);
            }

            Platform.SetVideoStateListener(UpdateVedioBtnState);
        }
        else
        {
            energyAdsBtnSprite.transform.parent.gameObject.SetActiveRecursively(false);
        }

        // Once the sale has ended, the sale button gets no handler and is hidden.
        if (!DataManager.Instance.SaleTimeOver)
        {
            btnBase = InitSingleButton(saleBtn);
            btnBase.OnClick = OnSaleBtnClick;
            btnBase.Init();
        }
        else
        {
            SetSaleTimeOverState();
        }

        cashNum.text = DataManager.Instance.CashNum.ToString();
        energyNumLabel.text = DataManager.Instance.EnergyNum.ToString() + "/" + DataManager.MaxEnergyNum.ToString();
        // Subscribed here and removed in OnDestroy. Both flags start false, so the labels keep the
        // plain values set just above.
        DataManager.Instance.OnCashChange += OnCashChange;
        DataManager.Instance.OnEnergyChange += OnEnergyChange;
        isEnergyChange = false;
        isCashChange = false;

        if (PlayerPrefs.HasKey("MoreGame"))
        {
            moreGameSprite.spriteName = "moregame_02";
        }
        else
        {
            moreGameSprite.spriteName = "moregame_02";
        }
        SetMedal();
    }

    /// <summary>
    /// Requires a TweenScale on videoBtn. Turning it off also resets the scale to one, so the
    /// button does not stay frozen mid-pulse.
    /// </summary>
    private void SetVideoBtnTweenScaleState(GameObject videoBtn, bool state)
    {
        TweenScale tweenScale = videoBtn.GetComponent<TweenScale>();
        tweenScale.enabled = state;
        if (state)
        {
            tweenScale.PlayForward();
        }
        else
        {
            tweenScale.ResetToBeginning();
            videoBtn.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Listener for Platform video state changes. The button hides when ads are no longer allowed;
    /// otherwise it shows and pulses only while an ad is ready.
    /// </summary>
    private void UpdateVedioBtnState()
    {
        if (!Platform.CanShowVideoAds())
        {
            energyAdsBtnSprite.transform.parent.gameObject.SetActiveRecursively(false);
        }
        else 
        {
            if (Platform.IsVideoAdsReady())
            {
                energyAdsBtnSprite.spriteName = ActiveBtnSpriteName;
                energyAdsBtnSprite.transform.parent.gameObject.active = true;
               
                SetVideoBtnTweenScaleState(energyAdsBtnSprite.gameObject, true);
                
            }
            else // Cache has run out
            {
                energyAdsBtnSprite.spriteName = InactiveBtnSpriteName;
                energyAdsBtnSprite.transform.parent.gameObject.active = false;
                SetVideoBtnTweenScaleState(energyAdsBtnSprite.gameObject, false);
            }     
        }
    }

    void OnEnergyAdsBtnClick(ButtonBase btnBase)
    {
        // The button is deactivated before the ad plays, so it cannot be pressed again. The video
        // state listener brings it back when the next ad is ready.
        energyAdsBtnSprite.spriteName = InactiveBtnSpriteName;
        energyAdsBtnSprite.transform.parent.gameObject.active = false;

        SetVideoBtnTweenScaleState(energyAdsBtnSprite.gameObject, false);

        Platform.DisplayVideoAds(Platform.AwardType.Cash, true);
    }

    void SetMedal()
    {
        // One medal step per 24 stars, capped at 7: 50 stars give Medal2, 200 give Medal7, and
        // below 24 the medal is hidden.
        int level = Mathf.Min(DataManager.Instance.TotalStarNum / 24, 7);
        if (level == 0)
        {
            medalSprite.gameObject.active = false;            
        }
        else
        {
            medalSprite.gameObject.active = true;
            medalSprite.spriteName = "Medal" + level.ToString();    
        }
    }

    void OnShopBtnClick(ButtonBase btnBase)
    {
        // Sets the video reward type before the shop opens.
        Platform.vedioAward = Platform.AwardType.BloodBag;
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Shop);
    }
    
    void OnEnergyBtnClick(ButtonBase btnBase)
    {
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Energy);
    }

    void OnCashBtnClick(ButtonBase btnBase)
    {
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Cash);
    }

    void OnPlayerProfileBtnClick(ButtonBase btnBase)
    {
        AchievementMgr.Instance.GetAchievementState();
        ganTanHao.active = false;
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.PlayerProfile);
    }

    void OnPatientProfileBtnClick(ButtonBase btnBase = null)
    {
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.LevelSelect);
    }

    void OnMoreGameBtnClick(ButtonBase btnBase)
    {
        if (Platform.IsNetworkAccess())
        {
            moreGameSprite.spriteName = "moregame_02";
            // Stores the MoreGame key that InitAllButton checks.
            PlayerPrefs.SetInt("MoreGame", 0);
            PlayerPrefs.Save();
            Platform.ShowMoreGames();
        }
    }

    void OnSettingBtnClick(ButtonBase btnBase)
    {
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Setting);
    }

    void OnDailBonusBtnClick(ButtonBase btnBase = null)
    {
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.DailyBonus);
    }

    void OnSaleBtnClick(ButtonBase btnBase)
    {
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Sale);
    }

    /// <summary>
    /// On the main table, Escape opens the Exit panel instead of closing this one.
    /// </summary>
    protected override void OnEscapeKeyBtnClick()
    {
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Exit);
    }

    protected override void PanelUpdate()
    {
        // Runs only once, because hiding fakeLoading makes the active check false on later frames,
        // so the start coroutine is not started again.
        if(fakeLoading.active && Platform.GetTimeLeft() < 0)
        {
            fakeLoading.SetActiveRecursively(false);
            StartCoroutine(ShowScreenSmallOnGameStart());
        }

        if (isCashChange)
        {
            // The coefficient grows with frame time and is capped at 1, so the count reaches its
            // target in about one second. Going from 100 to 200, the label shows 150 half a second
            // in.
            cashCeof += Time.deltaTime;
            if (cashCeof > 1.0f)
            {
                cashCeof = 1.0f;
                isCashChange = false;
            }
            // The target is read live from DataManager on every frame, not stored when the
            // animation starts.
            cashNum.text = ((int)Mathf.Lerp(startCash, DataManager.Instance.CashNum, cashCeof)).ToString();
        }

        if (isEnergyChange)
        {
            energyCeof += Time.deltaTime;
            if (energyCeof > 1.0f)
            {
                energyCeof = 1.0f;
                isEnergyChange = false;
            }
            energyNumLabel.text = ((int)Mathf.Lerp(startEnergy, DataManager.Instance.EnergyNum, energyCeof)).ToString() + "/" + DataManager.MaxEnergyNum.ToString();
        }
    }


    public void OnVedioAdsReady()
    {
        energyAdsBtnSprite.spriteName = "shipin_tili";
        energyAdsBtnSprite.transform.parent.gameObject.active = true;
    }

    /// <summary>
    /// Animation state: each coefficient, start value and flag is reset by the change handlers
    /// below and advanced in PanelUpdate.
    /// </summary>
    float cashCeof;
    float energyCeof;
    float startCash;
    float startEnergy;
    bool isCashChange;
    bool isEnergyChange;
    /// <summary>
    /// Restarts the energy count animation from startVal toward the current EnergyNum.
    /// </summary>
    void OnEnergyChange(float startVal)
    {
        isEnergyChange = true;
        energyCeof = 0;
        startEnergy = startVal;
    }

    void OnCashChange(float startVal)
    {
        isCashChange = true;
        cashCeof = 0;
        startCash = startVal;
    }

    void OnDestroy()
    {
        // The video listener is removed under the same CanShowVideoAds check under which
        // InitAllButton added it.
        if (Platform.CanShowVideoAds())
        {
            Platform.RemoveVideoStateListener(UpdateVedioBtnState);
        }
        DataManager.Instance.OnCashChange -= OnCashChange;
        DataManager.Instance.OnEnergyChange -= OnEnergyChange;
    }

}

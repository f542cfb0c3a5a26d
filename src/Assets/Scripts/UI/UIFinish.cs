/*
 * Drives the end-of-operation result panel for both a win and a failure; the panel type decides
 * which. On start it scores the run, saving stars, unlocks, first-win flags and cash through
 * PlayerPrefs and DataManager. It then lights the stars and counts the labels up frame by frame
 * once ShowStar opens the canDisplay gate. From persisted win and fail counters it decides whether
 * the sale, rating or full-screen panels appear, and it logs tutorial and level events. The
 * buttons send the player home, retry the level, or pick the next level's disease and patient,
 * spend energy and load that level's scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


public class UIFinish : UIPanelFunc
{
    /// <summary>
    /// Scaled in when the panel opens; its TweenScale, looked up again by the child name "Paper",
    /// is what triggers the tutorial click gesture once it finishes.
    /// </summary>
    public GameObject paper;
    public GameObject okBtn;
    public GameObject tryAgainBtn;
    public GameObject homeBtn;

    public UILabel lifeRemainLabel;
    public UILabel errorLabel;
    public UILabel timeCostLabel;
    public UILabel rewardValLabel;

    public UISprite[] starList;   //三颗小星星
    /// <summary>
    /// Ranges 0 to 3. It is set by CalculateStarNum before ShowStar lights stars and before
    /// GetRewardNum scales the cash reward by it.
    /// </summary>
    private int starNum;            //拿到的星星数目
    /// <summary>
    /// Count-up progress from 0 to 1. CalculateInfo resets it and PanelUpdate advances it, so the
    /// labels animate from zero to their final values.
    /// </summary>
    private float ceof;

    public int errorVal;		//出错数值
    public int lifeRemainVal;	//患者生命值
    public int timeCostVal;		//所用时间
    /// <summary>
    /// Holds the reward after star scaling, which GetRewardNum has already added to CashNum.
    /// </summary>
    public int rewardNum;		//奖励的钱

    /// <summary>
    /// Stays false until the first star delay in ShowStar has passed, so the labels do not start
    /// counting while the paper is still scaling in.
    /// </summary>
    public bool canDisplay = false;
    /// <summary>
    /// Seconds before the first star and between each later one.
    /// </summary>
    private const float starAniInterval = 0.5f;

    protected override void OnEscapeKeyBtnClick()
    {
        // Escape acts exactly like the home button, which is why OnHomeBtnClick takes an optional
        // button argument.
        OnHomeBtnClick();
    }

    private void StopBattleAudio()
    {
        // Only the battlefield hospital scene has the bomb light effect, so every other scene
        // returns at once.
        if (OperationCamMov.Instance.curScence != OperationCamMov.ScenceName.BattlefiledHospital)
        {
            return;
        }
        // The light is looked up by name under the main camera's parent, and its god-ray effect is
        // stopped so it does not keep running behind the result panel.
        GameObject lightObj = Camera.mainCamera.transform.parent.Find("BombLight").gameObject;
        if (lightObj != null)
        {
            GodRayCtl ctl = lightObj.GetComponent<GodRayCtl>();
            if (ctl != null)
            {
                ctl.GodRayStop();
            }
        }
    }

    protected override void PanelStart()
    {
        if (UIPlaying.Instance != null)
        {
            UIPlaying.Instance.expertPanel.SetActive(false);
        }
        // Reset on every open; ShowStar sets it true again after its first delay.
        canDisplay = false;
        // Becomes false only when the rating panel is opened below. On the win path this keeps the
        // sale panel from stacking on top of it.
        bool canShowAd = true;
        StopBattleAudio();

        // Scales the paper in over 0.4 seconds.
        StartTweenScale(0.4f, paper);

        bool showGameCenter = true;
        // Must run before ShowStar and InitAllButton, because it sets starNum, the reward and the
        // label targets that both of them read.
        CalculateInfo();                //计算各个数据
        StartCoroutine(ShowStar());     //开始星星特效
        InitAllButton();                //按钮初始化

        UIPlaying.Instance.PauseTimer();

        // The rating panel appears once, after the first win or loss of tutorial level -3. The
        // HasShowRating flag keeps it from returning, and once that flag is set later opens show
        // the feature view instead.
        if (DataManager.Instance.curLevelIndex == -3 && !DataManager.Instance.HasShowRating)
        {
            DataManager.Instance.HasShowRating = true;
            showGameCenter = false;
            canShowAd = false;
            UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Rating);
        }
        else if (DataManager.Instance.HasShowRating)
        {
            Platform.ShowFeatureView();
        }

        // On a win of the first tutorial level, the tutorial overlay is raised above this panel
        // and its back button and nurse text are hidden. SetTutorial then points a click gesture
        // at the OK button once the paper finishes scaling in.
        if (DataManager.Instance.curLevelIndex == -4 && UITutorial.Instance != null)
        {
            if (curPanelType == UIManager.UIPanelType.GameWin)
            {
                UITutorial.Instance.Depth = 100;

                UITutorial.Instance.backBtn.SetActive(false);

                UITutorial.Instance.HideNurseLabel();

                TweenScale tween = transform.FindChild("Paper").GetComponent<TweenScale>();
                tween.AddOnFinished(SetTutorial);
            }
        }

        // Tutorial levels -4, -3 and -2 report as Ex1, Ex2 and Ex3, each with a Win or Fail
        // suffix.
        if (curPanelType == UIManager.UIPanelType.GameWin)
        {
            if (DataManager.Instance.curLevelIndex == -4)
            {
                Platform.Flurry_TutorialStep("Ex1_Win");
            }
            if (DataManager.Instance.curLevelIndex == -3)
            {
                Platform.Flurry_TutorialStep("Ex2_Win");
            }
            if (DataManager.Instance.curLevelIndex == -2)
            {
                Platform.Flurry_TutorialStep("Ex3_Win");
            }
        }
        else
        {
            if (DataManager.Instance.curLevelIndex == -4)
            {
                Platform.Flurry_TutorialStep("Ex1_Fail");
            }
            if (DataManager.Instance.curLevelIndex == -3)
            {
                Platform.Flurry_TutorialStep("Ex2_Fail");
            }
            if (DataManager.Instance.curLevelIndex == -2)
            {
                Platform.Flurry_TutorialStep("Ex3_Fail");
            }
        }

        // Cancels any tool still selected in the playing UI before the result is shown.
        UIPlaying.Instance.OnToolCancelBtnClick();

        AudioManager.Instance.StopAllSounds();
        AudioManager.Instance.StopAllMusics();
        if (curPanelType == UIManager.UIPanelType.GameWin)
        {
            AudioManager.Instance.PlayMusic(AudioManager.AudioType.M_Win);
            AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Cash);
        }
        else
        {
            AudioManager.Instance.PlayMusic(AudioManager.AudioType.M_Lose);
        }

        // Restores normal speed in case the game was slowed or paused. PanelUpdate keeps enforcing
        // this while the panel is open.
        Time.timeScale = 1f;

        // A sale can only be shown when the tool on sale has had its tutorial shown or the shop
        // has been seen. Any sale index other than 0, 1 or 2 never qualifies.
        bool canShowSale = false;
        int curToolIndex = DataManager.Instance.curSaleIndex;
        if (curToolIndex == 0)
        {
            if (DataManager.Instance.HasShowBloodBagTutorial || DataManager.Instance.HasSeenShop)
            {
                canShowSale = true;
            }
        }
        if (curToolIndex == 1)
        {
            if (DataManager.Instance.HasShowAdrenalineTutorial || DataManager.Instance.HasSeenShop)
            {
                canShowSale = true;
            }
        }
        if (curToolIndex == 2)
        {
            if (DataManager.Instance.HasShowSuperStypicTutorial || DataManager.Instance.HasSeenShop)
            {
                canShowSale = true;
            }
        }

        // WinTime counts wins, and val holds the stored count before this win, so the first two
        // wins both read 1. Tracing it: win 1 stores 1, win 2 reads 1, and win 6 reads 5. The sale
        // therefore shows on the 6th, 11th, 16th win and so on, provided the tool qualifies and
        // the rating panel did not open.
        if (curPanelType == UIManager.UIPanelType.GameWin && !DataManager.Instance.SaleTimeOver)
        {
            int val = 1;
            if (!PlayerPrefs.HasKey("WinTime"))
            {
                PlayerPrefs.SetInt("WinTime", 1);
            }
            else
            {
                val = PlayerPrefs.GetInt("WinTime");
                PlayerPrefs.SetInt("WinTime", val + 1);
            }

            if (val % 5 == 0 && canShowSale)
            {
                showGameCenter = false;
                if (canShowAd)
                {
                    UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Sale);
                }
            }
        }
        else if (!DataManager.Instance.SaleTimeOver)
        {
            // FailTime starts at 0 on the first failure, so that failure can show the sale. Later
            // failures read 1, 2, 3 and so on, giving the 4th, 7th and 10th failures a sale.
            // Unlike the win path, this one does not check canShowAd.
            int val = 0;
            if (!PlayerPrefs.HasKey("FailTime"))
            {
                PlayerPrefs.SetInt("FailTime", 0);
            }
            else
            {
                val = PlayerPrefs.GetInt("FailTime");
                val++;
                PlayerPrefs.SetInt("FailTime", val);
            }
            Debug.Log("FailTimes:" + val);
            if (val == 0 || val % 3 == 0)
            {
                if (canShowSale)
                {
                    UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Sale);
                    showGameCenter = false;
                }
            }
        }

        // The full-screen interstitial only appears once the rating prompt has been shown and no
        // sale or rating panel opened during this call.
        if (showGameCenter && DataManager.Instance.HasShowRating)
        {
            Platform.ShowFullScreenSmall();
        }

        if (UIPlaying.Instance.sbTutorial != null)
        {
            UIPlaying.Instance.sbTutorial.HideAdvice();
        }
    }

    private void SetTutorial()
    {
        // Points the tutorial click gesture at the OK button. It is called when the paper's scale
        // tween finishes.
        UITutorial.Instance.SetClickGesture(Vector3.zero, okBtn);
    }

    protected override void PanelUpdate()
    {
        // Anything else that lowers the time scale while this panel is open is undone each frame,
        // so the coroutine delays and the count-up keep running.
        if (Time.timeScale < 0.9f)
        {
            Time.timeScale = 1f;
        }

        if (!canDisplay)
        {
            return;
        }
        // At 0.03 per frame the coefficient hits the clamp at 1 after about 34 frames, so the
        // count-up length depends on frame rate.
        ceof += 0.03f;			//递增系数
        if (ceof > 1f)
        {
            ceof = 1f;
        }
        //依据计数系数getLerpValue值动态改变当前应该呈现的信息
        int nowRemainLifeVal = (int)Mathf.Lerp(0, lifeRemainVal, ceof);
        int nowTimeVal = (int)Mathf.Lerp(0, timeCostVal, ceof);
        int nowRewardVal = (int)Mathf.Lerp(0, rewardNum, ceof);
        //将呈现的信息更新到游戏界面中
        lifeRemainLabel.text = ((nowRemainLifeVal * 1.0f / DataManager.totalHealth) * 100).ToString("0.0") + "%";
        // Remaining life is shown as a percentage of DataManager.totalHealth with one decimal. The
        // error count is shown at once rather than counted up.
        errorLabel.text = errorVal.ToString();
        // Seconds become minutes and seconds, each padded to two digits; 125 seconds shows as
        // 02:05.
        timeCostLabel.text = (nowTimeVal / 60).ToString("00") + ":" + (nowTimeVal % 60).ToString("00");
        rewardValLabel.text = "+" + nowRewardVal.ToString();
    }

    //计算全部数据
    private void CalculateInfo()
    {
        ceof = 0;
        // errorVal and timeCostVal must be set before CalculateStarNum, which compares both
        // against the level's limits.
        errorVal = UIPlaying.Instance.LoseHealthVal;
        // Integer division truncates to whole seconds, so 125900 milliseconds becomes 125.
        timeCostVal = (int)(DataManager.Instance.milliSecPast / 1000);
        lifeRemainVal = DataManager.Instance.finalHealth;
        // On a failure this leaves starNum at 0, so every unlock and first-win step below is
        // skipped.
        CalculateStarNum();
        if (starNum > 0)
        {
            //局内
            if (DataManager.Instance.curLevelIndex >= 0)
            {
                // Checks all 64 level slots against the player's star total and unlocks any slot
                // that qualifies. Unlocking means creating the "Unlock" key; only its presence
                // matters, never its stored 0.
                int i = 0;
                int totalStarNum = DataManager.Instance.TotalStarNum;
                for (; i < 64; ++i)
                {
                    bool prevLevelPassed = true;
                    // Every level whose index modulo 4 is not 3 needs its previous level starred.
                    // The first level of each group of four skips back over the index-3 slot; for
                    // example, level 4 checks LevelStar2 and level 5 checks LevelStar4. Slots with
                    // index modulo 4 equal to 3 only need enough total stars.
                    if (i % 4 != 3)
                    {
                        int index = i - 1;
                        if (i % 4 == 0)
                        {
                            index = i - 2;
                        }
                        int prevLevelStar = PlayerPrefs.GetInt("LevelStar" + index.ToString(), 0);
                        if (prevLevelStar == 0)
                        {
                            prevLevelPassed = false;
                        }
                    }
                    if (prevLevelPassed && totalStarNum >= DataManager.Instance.unlockStarNumList[i] && 
                            !PlayerPrefs.HasKey("Unlock" + i.ToString()))
                    {
                        PlayerPrefs.SetInt("Unlock" + i.ToString(), 0);
                    }
                }
            }
            else if (DataManager.Instance.curLevelIndex == -4)
            {
                PlayerPrefs.SetInt("Unlock-3", 0);
            }
            else if (DataManager.Instance.curLevelIndex == -3)
            {
                PlayerPrefs.SetInt("Unlock0", 0);
            }
            // The FirstWin key makes the first-win event fire only once per level index, tutorials
            // included.
            if (!PlayerPrefs.HasKey("FirstWin" + DataManager.Instance.curLevelIndex.ToString()))
            {
                PlayerPrefs.SetInt("FirstWin" + DataManager.Instance.curLevelIndex.ToString(), 0);
                Platform.Flurry_LevelFirstWin(DataManager.Instance.curLevelIndex);
            }
            // Flushes the unlock and first-win keys to disk.
            PlayerPrefs.Save();
        }
        GetRewardNum();
    }

    //计算获得的星星数目
    private void CalculateStarNum()
    {
        starNum = 0;
        // A failure earns no stars and keeps nothing, although real levels at index 0 and up still
        // raise the daily-failure and death counters.
        if (curPanelType == UIManager.UIPanelType.GameFail)
        {
            if (DataManager.Instance.curLevelIndex >= 0)
            {
                DataManager.Instance.TodayFailNum++;
                DataManager.Instance.DeathNum++;
            }
            return;
        }

        // Tutorial levels always award all three stars on a win.
        if (DataManager.Instance.curLevelIndex < 0)
        {
            starNum = 3;
        }
        else
        {
            // On a real level each star comes from one condition: the patient is alive, the errors
            // stay within the level's bleeding limit, and the seconds stay within its time limit.
            // For example, a live patient over the time limit earns 2 stars.
            DataManager.Instance.OperationCompletenum++;
            if (DataManager.Instance.finalHealth > 0)
            {
                starNum++;
            }
            if (errorVal <= DataManager.Instance.levelBleedingList[DataManager.Instance.curLevelIndex])
            {
                starNum++;
            }
            if (timeCostVal <= DataManager.Instance.levelTimeList[DataManager.Instance.curLevelIndex])
            {
                starNum++;
            }
            if (DataManager.Instance.finalHealth < 800)
            {
                DataManager.Instance.LowHealthFinish++;
            }
        }

        Platform.Flurry_LevelComplete(DataManager.Instance.curLevelIndex);

        int formerStarNum = DataManager.Instance.GetLevelStar(DataManager.Instance.curLevelIndex);
        // Only the best result is kept, so a 1-star replay of a 3-star level still stores 3.
        DataManager.Instance.SetLevelStar(DataManager.Instance.curLevelIndex, Mathf.Max(formerStarNum, starNum));
    }

    //返回主界面按键被点击
    private void OnHomeBtnClick(ButtonBase btnBase = null)
    {
        // Clearing gotoNextStage makes the main UI open normally instead of moving on to the next
        // stage.
        DataManager.Instance.gotoNextStage = false;
        UIManager.Instance.LoadScence("MainUI");
    }

    protected override void InitAllButton()
    {
        ButtonBase btnBase = InitSingleButton(homeBtn);
        btnBase.OnClick = OnHomeBtnClick;
        btnBase.Init(false, true, true);

        // The OK (next level) button is only wired up on a win; on a failure it gets no click
        // handler.
        if (curPanelType == UIManager.UIPanelType.GameWin)
        {
            btnBase = InitSingleButton(okBtn);
            btnBase.OnClick = OnOkBtnClick;
            btnBase.Init(false, true, true);
        }
        //重试
        btnBase = InitSingleButton(tryAgainBtn);
        btnBase.OnClick = OnTryAgainBtnClick;
        btnBase.Init(false, true, true);
    }

    private void GeneratePatientInfo(int index)
    {
        // Patient sex comes from the parity of DiseaseMgr.patientIndex, where odd means male.
        // SelectDiseaseAndPatient must therefore run first for a new level.
        bool isMale = ((DiseaseMgr.Instance.patientIndex % 2) == 1);
        DataManager.Instance.patientSex = isMale ? "Male" : "Female";
        DataManager.Instance.patientName = GeneratePatientName(isMale);
        int levelIndex = Mathf.Max(0, index);
        int stringIndex = 0;
        if (index < 0)
        {
            if (index < -2)
            {
                stringIndex = 0;
            }
            else
            {
                stringIndex = 34;
            }
        }
        else if (levelIndex % 4 == 3)
        {
            stringIndex = 48 + levelIndex / 4;
        }
        else
        {
            stringIndex = levelIndex / 4 * 3 + levelIndex % 4;
        }
        DataManager.Instance.descriptionStr = GetDiseaseDescription(stringIndex);
        DataManager.Instance.operationStr = GetOperationStr(stringIndex);
    }

    private string GeneratePatientName(bool isMale)
    {
        // Picks one random line from the family-name file and one from the male or female
        // given-name file, then returns them as "given family".
        TextAsset ta = Resources.Load("FamilyName") as TextAsset;
        string[] lines = ta.text.Split('\n');
        string familyName = lines[UnityEngine.Random.Range(0, lines.Length)];
        if (isMale)
        {
            ta = Resources.Load("ManName") as TextAsset;
        }
        else
        {
            ta = Resources.Load("WomanName") as TextAsset;
        }
        lines = ta.text.Split('\n');
        string givenName = lines[UnityEngine.Random.Range(0, lines.Length)];
        lines = null;
        ta = null;
        return givenName + " " + familyName;
    }

    private string GetDiseaseDescription(int strIndex)
    {
        TextAsset ta = Resources.Load("DiseaseDescription") as TextAsset;
        string[] lines = ta.text.Split('\n');
        // Returns the line at strIndex from DiseaseDescription, which GetOperationStr mirrors for
        // the Operation file, so both files must keep matching line order.
        return lines[strIndex];
    }

    private string GetOperationStr(int strIndex)
    {
        TextAsset ta = Resources.Load("Operation") as TextAsset;
        string[] lines = ta.text.Split('\n');
        return lines[strIndex];
    }

    public void SelectDiseaseAndPatient(int index)
    {
        // Random.Range with int arguments excludes the upper bound, so this is 1 to 10. Level
        // numbers with no case below keep this random patient and whatever disease type was set
        // before.
        DiseaseMgr.Instance.patientIndex = UnityEngine.Random.Range(1, 11);
        // Cases are 1-based level numbers. The tutorials at -4, -3 and -2 fall into -3, -2 and -1
        // and get the heart case with patient 1, and level index 12 is case 13.
        switch (index + 1)
        {
            case -3:
            case -2:
            case -1:
            case 1:
                {
                    DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Heart_Change;
                    DiseaseMgr.Instance.patientIndex = 1;
                    break;
                }
            case 13:
            case 31:
            case 36:
                {
                    DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Heart_Change;
                    DiseaseMgr.Instance.patientIndex = 3;
                    break;
                }
            case 38:
            case 47:
            case 63:
            case 64:
                {
                    DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Brain_Change;
                    DiseaseMgr.Instance.patientIndex = 2;
                    break;
                }
            case 3:
                {
                    DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Appendix_Excise;
                    DiseaseMgr.Instance.patientIndex = 4;
                    break;
                }
            case 9:
            case 44:
            case 53:
                {
                    DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Appendix_Excise;
                    DiseaseMgr.Instance.patientIndex = 8;
                    break;
                }
            case 17:
            case 24:
            case 33:
            case 42:
                {
                    DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Pancreas_Excise;
                    DiseaseMgr.Instance.patientIndex = 6;
                    break;
                }
            case 16:
            case 30:
            case 37:
            case 46:
                {
                    DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Stomach_Change;
                    DiseaseMgr.Instance.patientIndex = 4;
                    break;
                }
            case 11:
            case 20:
            case 25:
            case 58:
                {
                    DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Spleen_Excise;
                    DiseaseMgr.Instance.patientIndex = 10;
                    break;
                }
            case 2:
            case 7:
            case 8:
            case 22:
                {
                    DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.ForeignBody;
                    DiseaseMgr.Instance.patientIndex = 9;
                    break;
                }
            case 19:
            case 26:
            case 41:
            case 60:
                {
                    DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Liver_Change;
                    DiseaseMgr.Instance.patientIndex = 8;
                    break;
                }
            case 6:
            case 18:
            case 45:
            case 48:
                {
                    // The enum value is offset by 0 or 1, so the result is the chosen member or
                    // the one declared right after it.
                    DiseaseMgr.Instance.curDiseaseType = ((UnityEngine.Random.Range(0, 2) == 0) ? DiseaseMgr.DiseaseType.KidneyLeft_Change : DiseaseMgr.DiseaseType.KidneyLeft_Excise) + UnityEngine.Random.Range(0, 2);
                    DiseaseMgr.Instance.patientIndex = 7;
                    break;
                }
            case 14:
            case 27:
            case 51:
            case 56:
                {
                    DiseaseMgr.Instance.curDiseaseType = (UnityEngine.Random.Range(0, 2) == 0) ? DiseaseMgr.DiseaseType.Uterus_Excise : DiseaseMgr.DiseaseType.Ovary_Excise;
                    DiseaseMgr.Instance.patientIndex = 5;
                    break;
                }
            case 23:
            case 40:
            case 55:
            case 57:
                {
                    DiseaseMgr.Instance.curDiseaseType = (UnityEngine.Random.Range(0, 2) == 0) ? DiseaseMgr.DiseaseType.Bladder_Exicse_Urethra : DiseaseMgr.DiseaseType.Rection_Exicse_Urethra;
                    DiseaseMgr.Instance.patientIndex = 7;
                    break;
                }
            case 28:
            case 34:
            case 54:
            case 59:
                {
                    DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.GallBladder_Excise;
                    DiseaseMgr.Instance.patientIndex = 7;
                    break;
                }
            case 10:
            case 21:
            case 32:
            case 50:
                {
                    DiseaseMgr.Instance.curDiseaseType = (UnityEngine.Random.Range(0, 2) == 0) ? DiseaseMgr.DiseaseType.BoneMarrow_Sample : DiseaseMgr.DiseaseType.BoneFracture_Setup;
                    DiseaseMgr.Instance.patientIndex = 5;
                    break;
                }
            case 39:
            case 43:
            case 52:
            case 61:
                {
                    DiseaseMgr.Instance.curDiseaseType = DiseaseMgr.DiseaseType.Dachang_ForeignBody;
                    DiseaseMgr.Instance.patientIndex = 4;
                    break;
                }
            case 5:
            case 12:
            case 15:
            case 35:
                {
                    DiseaseMgr.Instance.curDiseaseType = SelectLungOperationType();
                    DiseaseMgr.Instance.patientIndex = 7;
                    break;
                }
            case 4:
            case 29:
            case 49:
            case 62:
                {
                    DiseaseMgr.Instance.curDiseaseType = SelectAmputationType();
                    // The patient is either 11 or 12, since the upper bound is excluded.
                    DiseaseMgr.Instance.patientIndex = UnityEngine.Random.Range(11, 13);
                    break;
                }
        }
    }

    private DiseaseMgr.DiseaseType SelectAmputationType()
    {
        // Values 0 to 4 can come up, and 4 falls through to the final return, so LegRight comes
        // out two times in five.
        switch (UnityEngine.Random.Range(0, 5))
        {
            case 0:
                {
                    return DiseaseMgr.DiseaseType.ArmLeft_Amputation;
                }
            case 1:
                {
                    return DiseaseMgr.DiseaseType.ArmRight_Amputation;
                }
            case 2:
                {
                    return DiseaseMgr.DiseaseType.LegLeft_Amputation;
                }
            case 3:
                {
                    return DiseaseMgr.DiseaseType.LegRight_Amputation;
                }
        }
        return DiseaseMgr.DiseaseType.LegRight_Amputation;
    }

    private DiseaseMgr.DiseaseType SelectLungOperationType()
    {
        // Only values 0 to 3 can come up, so one of the four Cut types is returned.
        switch (UnityEngine.Random.Range(0, 4))
        {
            case 0:
                {
                    return DiseaseMgr.DiseaseType.LungLeftMin_Cut;
                }
            case 1:
                {
                    return DiseaseMgr.DiseaseType.LungRightMin_Cut;
                }
            case 2:
                {
                    return DiseaseMgr.DiseaseType.LungLeftMax_Cut;
                }
            case 3:
                {
                    return DiseaseMgr.DiseaseType.LungRightMax_Cut;
                }
            case 4:
                {
                    return DiseaseMgr.DiseaseType.LungLeft_Excise;
                }
            case 5:
                {
                    return DiseaseMgr.DiseaseType.LungRight_Excise;
                }
        }
        return DiseaseMgr.DiseaseType.LungLeft_Excise;
    }

    //下一个关卡按键被按下
    private void OnOkBtnClick(ButtonBase btnBase = null)
    {
        //Tutorial
        if (DataManager.Instance.curLevelIndex < -3)
        {

            DataManager.Instance.milliSecPast = 0;
            DataManager.Instance.curLevelIndex += 1;
            DataManager.Instance.finishCTGame = false;
            DataManager.Instance.winCTGame = false;
            DataManager.Instance.isFirstIn = false;
            SetFlurryInfo();
            GeneratePatientInfo(DataManager.Instance.curLevelIndex);
            switch (DataManager.Instance.curLevelIndex)
            {
                case -4://阴虱
                case -3://粘膜
                    UIManager.Instance.LoadScence("OperationScence");
                    break;
            }
            return;
        }

        int nextLevel = DataManager.Instance.curLevelIndex + 1;
        // Next levels whose index modulo 4 is 3 are skipped, so level 2 is followed by level 4.
        if (nextLevel % 4 == 3)
        {
            nextLevel++;
        }

        // Finishing tutorial -3 leads straight to level 0.
        if (DataManager.Instance.curLevelIndex == -3)
        {
            nextLevel = 0;
            DataManager.Instance.curLevelIndex = 0;
        }

        // A level counts as reachable only if CalculateInfo or another unlock step created its
        // "Unlock" key.
        if (PlayerPrefs.HasKey("Unlock" + nextLevel.ToString()))
        {
            DataManager.Instance.milliSecPast = 0;
            DataManager.Instance.curLevelIndex = nextLevel;
            DataManager.Instance.finishCTGame = false;
            DataManager.Instance.winCTGame = false;
            DataManager.Instance.isFirstIn = false;
            // Each new operation starts with three foreign bodies, none of which have appeared
            // yet.
            DiseaseMgr.Instance.foreignBodyNum = 3;
            DiseaseMgr.Instance.foreignBodyAppear = 0;
            SelectDiseaseAndPatient(nextLevel);
            // Starting a level costs one energy and needs every required shop tool in stock.
            // Otherwise the energy or warning panel opens and no scene loads.
            if (DataManager.Instance.EnergyNum < 1)
            {
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Energy);
            }
            else
            {
                List<DataManager.ShopToolType> shortList = DataManager.Instance.CheckShopToolNum();
                if(shortList.Count != 0)
				{
					UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Warning);
				}
				else
				{
					SetFlurryInfo();
					DataManager.Instance.TotalOperationNum++;
					DataManager.Instance.EnergyNum--;
					GeneratePatientInfo(nextLevel);
					if (nextLevel % 4 == 3)
					{
						UIManager.Instance.LoadScence("BattleFieldHospital");
                    }
                    else
                    {
                        // levelTypeList uses the same three-per-group packing as the text index;
                        // next level 5 reads entry 4, which picks the CT room, elevator or
                        // ambulance scene.
                        int levelIndex = nextLevel / 4 * 3 + nextLevel % 4;
                        switch (DataManager.Instance.levelTypeList[levelIndex])
                        {
                            case 1://CT室
                                UIManager.Instance.LoadScence("CTRoom");
                                break;
                            case 2://电梯
                                UIManager.Instance.LoadScence("ElevatorScence");
                                break;
                            case 3://救护车
                                UIManager.Instance.LoadScence("Ambulance");
                                break;
                        }
                    }
                }
            }
        }
        else
        {
            if (curPanelType == UIManager.UIPanelType.GameWin)
            {
                // With no unlocked next level, a win still asks the main UI to move on to the next
                // stage.
                DataManager.Instance.gotoNextStage = true;
            }
            UIManager.Instance.LoadScence("MainUI");
        }
    }

    private void SetFlurryInfo()
    {
        // Tutorial -2 logs nothing here.
        if (DataManager.Instance.curLevelIndex == -2)
        {
            return;
        }
        Platform.Flurry_LevelStart(DataManager.Instance.curLevelIndex);
        string firstPlayKey = "FirstPlay" + DataManager.Instance.curLevelIndex.ToString();
        // The FirstPlay key makes the first-play event fire once per level index.
        if (!PlayerPrefs.HasKey(firstPlayKey))
        {
            Platform.Flurry_LevelFirstPlay(DataManager.Instance.curLevelIndex);
            PlayerPrefs.SetInt(firstPlayKey, 0);
            PlayerPrefs.Save();
        }
    }

    //再试一次按键被按下
    private void OnTryAgainBtnClick(ButtonBase btnBase)
    {
        DataManager.Instance.milliSecPast = 0;
        // Tutorials below -2 replay the operation scene directly, with no energy cost and no stock
        // check.
        if (DataManager.Instance.curLevelIndex < -2)
        {
            if (DataManager.Instance.curLevelIndex < -2)
            {
                UIManager.Instance.LoadScence("OperationScence");
            }
            if (DataManager.Instance.curLevelIndex == -2)
            {
                UIManager.Instance.LoadScence("CTRoom");
            }
            Platform.Flurry_LevelStart(DataManager.Instance.curLevelIndex);
            return;
        }
        if (DataManager.Instance.EnergyNum < 1)
        {
            UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Energy);
        }
        else
        {
            List<DataManager.ShopToolType> shortList = DataManager.Instance.CheckShopToolNum();
            if (shortList.Count != 0)
            {
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Warning);
            }
            else
            {
                Platform.Flurry_LevelStart(DataManager.Instance.curLevelIndex);
                DataManager.Instance.winCTGame = false;
                DataManager.Instance.finishCTGame = false;
                DataManager.Instance.TotalOperationNum++;
                DataManager.Instance.EnergyNum--;
                DiseaseMgr.Instance.foreignBodyAppear = 0;
                DiseaseMgr.Instance.foreignBodyNum = 3;
                // A replay consumes energy and resets the CT and foreign-body state. The operation
                // scene restarts from the CT room, and any other scene reloads itself.
                if (Application.loadedLevelName == "OperationScence")
                {
                    UIManager.Instance.LoadScence("CTRoom");
                }
                else
                {
                    UIManager.Instance.LoadScence(Application.loadedLevelName);
                }
            }
        }
    }

    private IEnumerator ShowStar()
    {
        // The first star waits for the panel's scale-in; after that one star is lit each half
        // second, up to starNum, by swapping in the lit sprite and playing its Star animation.
        yield return new WaitForSeconds(starAniInterval);

        canDisplay = true;
        if (starNum > 0)
        {
            starList[0].spriteName = "xing";
            starList[0].gameObject.animation.Play("Star");
        }
        yield return new WaitForSeconds(starAniInterval);
        if (starNum > 1)
        {
            starList[1].spriteName = "xing";
            starList[1].gameObject.animation.Play("Star");
        }
        yield return new WaitForSeconds(starAniInterval);
        if (starNum > 2)
        {
            starList[2].spriteName = "xing";
            starList[2].gameObject.animation.Play("Star");
        }
    }

    private void GetRewardNum()
    {
        rewardNum = ParseRewardText();
        if (rewardNum < 0)
        {
            Debug.Log("Parse Level Reward Text Fail....");
        }

        // A failure always pays 0. A win pays the level's base reward scaled by stars, so a base
        // of 300 with 2 stars gives 200.
        if (curPanelType == UIManager.UIPanelType.GameFail)
        {
            rewardNum = 0;
        }
        else
        {
            rewardNum = (int)(starNum * rewardNum / 3f);
        }
        DataManager.Instance.CashNum += rewardNum;
    }

    private int ParseRewardText()
    {
        // Tutorial levels have no base reward. Real levels read one integer per line of
        // LevelReward, indexed by level, and return -1 when the file has too few lines.
        if (DataManager.Instance.curLevelIndex < 0)
        {
            return 0;
        }
        TextAsset ta = Resources.Load("LevelReward") as TextAsset;
        string[] lines = ta.text.Split('\n');
        if (lines.Length < DataManager.Instance.curLevelIndex + 1)
        {
            return -1;
        }
        return int.Parse(lines[DataManager.Instance.curLevelIndex]);
    }
}

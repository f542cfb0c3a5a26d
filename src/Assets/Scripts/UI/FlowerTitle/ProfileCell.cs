/*
 * One achievement row. SetInfo reads the entry at infoList[type - 1] from AchievementMgr, so types
 * are expected to start at 1, and fills the logo, progress bar, description and reward.
 * SetRewardSprite styles the claim button in three states: claimed (grey, disabled, "CLAIMED"),
 * unfinished (grey, disabled, reward shown) and finished (bright, clickable, pulsing). A click on
 * a finished achievement marks it as got, adds the reward, marks it as received and restyles the
 * button. SetInfo caches the collider and sprite that SetRewardSprite needs, so it must run before
 * any click.
 */
using UnityEngine;

public class ProfileCell : MonoBehaviour
{
    public UISprite achievementLogo;
    public UISlider hornorNumSlider;
    public UILabel hornorNumLabel;
    public UILabel descriptionLabel;


    public UISprite rewardTypeSprite;
    public UILabel rewardNumLabel;
    public GameObject btn;

    // achievement对应的类型
    private AchievementMgr.AchievementType achievementType;
    private AchievementMgr.AchievementRewardType rewardType;

    private TweenScale btnTweenScale;
    int totalHornorNum;
    int rewardNum;
    BoxCollider boxCollider;
    UISprite btnSprite;
    void Start()
    {
        ButtonBase btnBase = UIPanelFunc.InitSingleButton(btn);
        btnBase.OnClick = OnBtnClick;
        btnBase.Init(false, true, false);

    }

    void OnBtnClick(ButtonBase btnBase)
    {
        // The click does nothing unless the achievement is finished.
        if (AchievementMgr.Instance.infoList[(int)AchievementType - 1].IsFinished)
        {
            AchievementMgr.Instance.SetAchievementGot(achievementType);
            GiveReward(rewardType);
        }
    }

    void GiveReward(AchievementMgr.AchievementRewardType type)
    {
        switch (type)
        {
            case AchievementMgr.AchievementRewardType.Cash:
                // Cash and energy rewards add rewardNum to DataManager and play a sound; any other
                // reward type adds nothing but is still marked as received.
                DataManager.Instance.CashNum += rewardNum;
                AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Cash);
                break;
            case AchievementMgr.AchievementRewardType.Energy:
                DataManager.Instance.EnergyNum += rewardNum;
                AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Energy);
                break;
            default:
                break;
        }
        AchievementMgr.Instance.SetReceived(AchievementType);
        SetRewardSprite();
    }

    /// <summary>
    /// 设置相关信息
    /// </summary>
    /// <param name="type">成就种类</param>
    public void SetInfo(AchievementMgr.AchievementType type)
    {
        boxCollider = btn.GetComponent<BoxCollider>();
        btnSprite = btn.GetComponent<UISprite>();
        // Setting this property also resizes the logo to 70x70 and picks the sprite named
        // "Achieve" plus the type number.
        AchievementType = type;

        rewardNum = AchievementMgr.Instance.infoList[(int)type - 1].rewardVal;

        totalHornorNum = AchievementMgr.Instance.infoList[(int)type - 1].tarAchieveVal;

        // This must come after totalHornorNum is set, because the setter divides by it.
        CurHornorNum = AchievementMgr.Instance.infoList[(int)type - 1].achieveVal;

        descriptionLabel.text = AchievementMgr.Instance.infoList[(int)type - 1].description;

        rewardType = AchievementMgr.Instance.infoList[(int)type - 1].rewardType;
        SetRewardSprite();
    }

    // 获取或设置achievement类型
    public AchievementMgr.AchievementType AchievementType
    {
        get
        {
            return achievementType;
        }
        set
        {
            achievementType = value;
            achievementLogo.height = 70;
            achievementLogo.width = 70;
            achievementLogo.spriteName = "Achieve" + ((int)achievementType).ToString();
        }
    }

    // 设置当前已达成任务数量
    public int CurHornorNum
    {
        
        set
        {
            // Progress is capped at the target. For example, 7 of 5 shows "5/5" with a full bar, 3
            // of 10 shows "3/10" at 0.3, and 0 of 10 hides the bar because it is below 0.01.
            int curNum = Mathf.Min(value, totalHornorNum);

            float percentage = Mathf.Clamp01(curNum * 1.0f / totalHornorNum);
            if (percentage < 0.01f)
            {
                hornorNumSlider.gameObject.active = false;
            }
            else
            {
                hornorNumSlider.gameObject.active = true;
            }
            hornorNumSlider.value = percentage;
            hornorNumLabel.text = curNum.ToString() + "/" + totalHornorNum.ToString();
        }
    }

    void SetRewardSprite()
    {
        // The button's TweenScale is reused or added, then reset to scale one, so no earlier pulse
        // carries into the new state.
        rewardNumLabel.pivot = UIWidget.Pivot.Center;
            if (btnTweenScale == null)
            {
                btnTweenScale = btn.GetComponent<TweenScale>();
            }

            if (btnTweenScale == null)
            {
                btnTweenScale = btn.AddComponent<TweenScale>();
            }

            btnTweenScale.style = UITweener.Style.Once;
            btnTweenScale.from = Vector3.one;
            btnTweenScale.ResetToBeginning();

        btnSprite.width = 100;
        
        // Claimed state: grey button with no collider and no reward icon, tween off and scale
        // reset; it returns before the reward layout below.
        if (AchievementMgr.Instance.IsReceived(AchievementType))
        {
            
            rewardNumLabel.text = "CLAIMED";
            btnSprite.spriteName = "anniu_hui";
            rewardNumLabel.transform.localPosition = Vector3.zero;
            boxCollider.enabled = false;
            rewardTypeSprite.enabled = false;
            btnTweenScale.enabled = false;
            btn.transform.localScale = Vector3.one;
            return;
        }
        rewardTypeSprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        rewardTypeSprite.transform.localPosition = new Vector3(26f, 0, 0);
        // Unfinished achievements get a grey, unclickable button but still show the reward amount
        // and icon.
        if (!AchievementMgr.Instance.infoList[(int)AchievementType - 1].IsFinished)
        {
            boxCollider.enabled = false;
            btnSprite.spriteName = "anniu_hui";

        }
        else
        {
            // Finished achievements get a clickable bright button that ping-pongs its scale
            // between 1 and 0.8 every 0.5 seconds.
            boxCollider.enabled = true;
            btnTweenScale.enabled = true;


            btnSprite.spriteName = "anniu_liang";
            btnTweenScale.style = UITweener.Style.PingPong;
            btnTweenScale.from = Vector3.one;
            btnTweenScale.to = Vector3.one * 0.8f;
            btnTweenScale.duration = 0.5f;
            btnTweenScale.ResetToBeginning();
            btnTweenScale.PlayForward();
        }

        rewardTypeSprite.enabled = true;
        rewardNumLabel.transform.localPosition = Vector3.right * (-22);
        
        // Icon sprite and size depend on the reward type; other types keep whatever sprite the
        // icon already has.
        switch (rewardType)
        {
            case AchievementMgr.AchievementRewardType.Energy:
                rewardTypeSprite.spriteName = "tili";
                rewardTypeSprite.width = 34;
                rewardTypeSprite.height = 42;
                break;
            case AchievementMgr.AchievementRewardType.Cash:
                rewardTypeSprite.spriteName = "lvchao_2";
                rewardTypeSprite.width = 40;
                rewardTypeSprite.height = 24;
                break;
            default:
                break;
        }
        rewardNumLabel.text = rewardNum.ToString();
        
    }
}

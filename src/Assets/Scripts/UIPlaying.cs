/*
 * Runs the in-game operation panel. It tracks the patient's health and bleed rate, runs the level
 * clock and the energy countdown, builds the tool buttons and lines up the 3D tools under them,
 * and handles the aid items, the case sheet with its finger-drawn signature, the shop banner, the
 * advice arrow and the AED and CT timing games. PanelStart resets shared DataManager flags and
 * calls InitAllButton, which finds child objects and binds every button handler. PanelUpdate then
 * does the per-frame work: it drains health, animates the labels and polls the mini-games. Health
 * changes go through the CurHalth and LoseHealthVal setters, which soften damage on levels 0 to 4
 * and trigger tutorials and banners. The second tap on the signature locks input, and LoseHealth
 * then bleeds for three seconds before opening the win or fail panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// UI 玩法管理类
/// </summary>
public class UIPlaying : UIPanelFunc
{
    #region 常量

    public BoxCollider signBoxCollider;
    /// <summary>
    /// Seconds the completion popup stays up after its last update. CompletePercentMgr compares
    /// Time.time minus completePerResetTime against this value.
    /// </summary>
    private const float competePerLiveTime = 1;
    /// <summary>
    /// 通关时留给玩家的失血时间
    /// </summary>
    private const float TotalLoseHealthTime = 3;
    /// <summary>
    /// 工具使用按钮平时图片
    /// </summary>
    private const string OriToolBtnSpriteName = "beijing";
    /// <summary>
    /// 工具使用按钮被选中时的图片
    /// </summary>
    private const string AidBtnSelectedSprite = "daoJuLan_01";
    private const float pauseInterval = 1f;
    /// <summary>
    /// Makes sure Platform.Flurry_LevelFail is sent at most once per PanelStart. Both failure
    /// routes check it: health running out in DisplayCurHealth and the battlefield countdown
    /// reaching zero in SetTimeFromStart.
    /// </summary>
    private bool hasSendLevelFail = false;
    #endregion

    #region 单例对象
    /// <summary>
    /// 工具按钮提示列表
    /// </summary>
    public List<ToolFunMgr.ToolType> toolAdviceList;
    /// <summary>
    /// 工具按钮描述
    /// </summary>
    public List<OperateDescriptin> toolDescriptionList;
    /// <summary>
    /// Holds the signature UITexture and its BoxCollider. PanelStart caches the collider in
    /// signBoxCollider, and InitAllButton binds OnSignNameClick to this object on levels above -4,
    /// except level -2.
    /// </summary>
    public GameObject signName;
    /// <summary>
    /// CT 血条 角色图片
    /// </summary>
    public UISprite ctBody;
    /// <summary>
    /// 玩法中的对象
    /// </summary>
    public static UIPlaying Instance;
    #endregion

    #region 血条相关
    /// <summary>
    /// 病人血条
    /// </summary>
    public UISprite healthSliderSprite;
    Material heartMat;
    /// <summary>
    /// Root of the completion popup. Its active flag is the only "is showing" state, so
    /// CompletePercentMgr returns at once while it is inactive.
    /// </summary>
    public GameObject completePercentGo;
    public UISprite completePercetnSprite;
    public UILabel completePercentLabel;
    #endregion

    #region 摄像机相关
    /// <summary>
    /// These three positions are passed unchanged to the OnMovInBtnClick subscribers when the
    /// camera button moves the camera in.
    /// </summary>
    public Vector3 camStartPos;
    public Vector3 camTarPos;
    public Vector3 camMidPos;
    #endregion
    #region 引用对象
    /// <summary>
    /// Local record of which way the camera was last sent. OnCamMovBtnClick flips it only after
    /// raising the matching event, and it decides whether the next click means in or out.
    /// PrepareTutorial sets it true on level -3.
    /// </summary>
    public bool isIn = false;
    public GameObject toolUsedBtn;

    /// <summary>
    /// 潮汕 - 设置脉动速度
    /// </summary>
    public UISprite bedSpeedSlider;

    /// <summary>
    /// Set up in InitAllButton with an OnPress handler. CanToolUsed reads its pressed state, so the
    /// AED tap in CheckChuChanState counts only while this button is held down.
    /// </summary>
    public ButtonBase toolUsedBtnScript;
    /// <summary>
    /// 摄像机在主场景中前后移动的按钮
    /// </summary>
    public GameObject camMovBtn;
    #endregion

    #region 按钮相关
    /// <summary>
    /// 是否已经使用过专家按钮
    /// </summary>
    private bool hasUsedExpert = false;
    /// <summary>
    /// Set true by StartCheckOperationResult when the final bleed-out begins. While true, the aid
    /// buttons ignore clicks and SetPlayingTutorialState shows nothing.
    /// </summary>
    private bool isObserving = false;
    #region 工具按钮
    /// <summary>
    /// Child 0 of this grid is a template button and is never bound. Children 1..n are the tool
    /// buttons, one per entry in SelectTool.Instance.toolList, and child i gets button index i-1.
    /// </summary>
    public UIGrid toolGrid;
    public UIScrollView scrollView;
    /// <summary>
    /// 工具按钮平时图片
    /// </summary>
    public List<UISprite> btnSpriteList;
    /// <summary>
    /// 工具按钮名称文本
    /// </summary>
    public List<UILabel> btnLabelList;
    /// <summary>
    /// 工具按钮执行功能
    /// </summary>
    private List<ButtonBase> btnFuncList;
    /// <summary>
    /// 完成度 Label 重置计时
    /// </summary>
    private float completePerResetTime = 0;
    /// <summary>
    /// 显示新手详细步骤
    /// </summary>
    public UISBTutorial sbTutorial;
    #endregion
    #region 大厅
    public UISprite healthSlider;
    /// <summary>
    /// 血量
    /// </summary>
    public UILabel healthVal;
    /// <summary>
    /// 失血
    /// </summary>
    public UILabel loseHealth;
    /// <summary>
    /// 当前掉血值
    /// </summary>
    int loseHeathVal = 0;
    /// <summary>
    /// 显示失血
    /// </summary>
    bool canDisplayLoseHealth = false;
    /// <summary>
    /// Progress from 0 to 1 of the bleed-rate label animation. The LoseHealthVal setter resets it
    /// and DisplayLoseHealth advances it.
    /// </summary>
    private float loseHPCtlFloat = 0;
    /// <summary>
    /// 上一次失血值变化时记录的值
    /// </summary>
    int oldLoseHealthVal = 0;
    /// <summary>
    /// Whether the signature can be drawn when the case opens. OnCaseBtnClick copies it into
    /// signBoxCollider.enabled and shows the sign's first child only when it is false.
    /// </summary>
    bool isSignActive;
    /// <summary>
    /// 掉血值
    /// </summary>
    public int LoseHealthVal
    {
        get
        {
            return loseHeathVal;
        }
        // Softens rising bleed rates on levels 0 to 4. The increase is cut by 50% on level 0, down
        // to 10% on level 4. For example, on level 2 a jump from 10 to 30 loses (30-10)*0.3 = 6,
        // so 24 is stored. Drops in rate, and every level outside 0..4, pass through unchanged.
        // The result is rounded and floored at 0.
        set
        {
            oldLoseHealthVal = loseHeathVal;			// 记录上一次的值，用于控制插值
            float tempVal = value;
            if (DataManager.Instance.curLevelIndex <= 4 && DataManager.Instance.curLevelIndex >= 0 && tempVal > loseHeathVal)
            {
                tempVal -= (tempVal - loseHeathVal) * (0.5f - DataManager.Instance.curLevelIndex * 0.1f);
            }
            loseHeathVal = Mathf.Max(0, Mathf.RoundToInt(tempVal));
            // Restarts the label animation from oldLoseHealthVal, the previous rate, to the new
            // rate.
            loseHPCtlFloat = 0;
            canDisplayLoseHealth = true;						// 开启失血值插值Update 显示
            // On real levels a rate above 30 starts the super-styptic tutorial the first time;
            // once HasShowSuperStypicTutorial is set, it shows the super-styptic banner instead.
            // UITutorial.Instance is used straight away, so the tutorial panel is enabled first
            // when it is missing.
            if (DataManager.Instance.curLevelIndex >= 0 && loseHeathVal > 30 && !DataManager.Instance.HasShowSuperStypicTutorial)
            {
                if (UITutorial.Instance == null)
                {
                    UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Tutorial);
                }
                UITutorial.Instance.SetDisplayBtn(superStypicBtnSprite.gameObject, UITutorial.DisplayBtnType.SuperStypic);
                UITutorial.Instance.ShowSuperStypicTutorial();
            }
            if (DataManager.Instance.curLevelIndex >= 0 && loseHeathVal > 30 && DataManager.Instance.HasShowSuperStypicTutorial)
            {
                ShowBanner(DataManager.ShopToolType.SuperStyptic);
            }
        }
    }
    /// <summary>
    /// Stores whether signing will be allowed when the case opens, then starts the case-button
    /// pulse. PlayCaseBtnTweenScale only plays that pulse on levels above 0.
    /// </summary>
    public void SetSignNameState(bool active)
    {
        isSignActive = active;
        PlayCaseBtnTweenScale();
    }
    public void ShowSbTutorial()
    {
        // Shows the first step of the step-by-step advice, but only when sbTutorial is assigned
        // and the level index is 0 or below.
        if (sbTutorial == null || DataManager.Instance.curLevelIndex > 0)
        {
            return;
        }
        sbTutorial.ShowAdvice(0, true, 0, false);
    }
    /// <summary>
    /// 病人真实血量
    /// </summary>
    public float startHealth;
    /// <summary>
    /// Backing value for CurHalth. DisplayCurHealth also subtracts the bleed from it directly each
    /// frame, which skips the setter's softening, clamping and display animation.
    /// </summary>
    float curHealth;
    /// <summary>
    /// Set by the CurHalth setter so that DisplayCurHealth animates the label and bar from
    /// oldHealthVal to curHealth over about one second.
    /// </summary>
    bool canDisplayCurHealth = false;

    /// <summary>
    /// 病人当前血量
    /// </summary>
    public float CurHalth
    {
        get
        {
            return curHealth;
        }
        set
        {
            // Softens health loss on levels 0 to 4. A drop is refunded by 90% on level 0, 70% on
            // level 1, 50% on level 2, 30% on level 3 and 10% on level 4. For example, on level 0
            // a set from 4000 to 3000 stores 3900. Gains are not scaled. The result is clamped to
            // 0..startHealth. Every set also restarts the one-second display animation and
            // re-checks the low-health tutorials.
            canDisplayCurHealth = true;
            oldHealthVal = curHealth;
            float tempVal = value;
            if (DataManager.Instance.curLevelIndex <= 4 && DataManager.Instance.curLevelIndex >= 0 && tempVal < curHealth)
            {
                tempVal += (curHealth - tempVal) * (0.9f - DataManager.Instance.curLevelIndex * 0.2f);
            }
            curHealth = Mathf.Clamp(tempVal, 0, startHealth);
            displayCurHealthCtl = 0;

            SetPlayingTutorialState();
        }
    }
    /// <summary>
    /// 工具功能描述
    /// </summary>
    public OperateDescriptin Description
    {
        set
        {
            // The enum starts at 1 and the array at 0, so the value is shifted down by one. For
            // example, SCALPEL (2) reads operateDescription[1], which is "SCALPEL". The two orders
            // must stay in step.
            descriptionLabel.text = operateDescription[(int)value - 1];
        }
    }
    /// <summary>
    /// 工具功能介绍文本 
    /// </summary>
    public UILabel descriptionLabel;
    /// <summary>
    /// Display names for the operation steps. Description, ShowNextAdvice and ShowAdvice() index
    /// this array with an OperateDescriptin value minus one; ShowAdvice(ToolType) uses 0-based
    /// indexes directly.
    /// </summary>
    string[] operateDescription = new string[]{
        "FORCEPS",
        "SCALPEL",
        "RETRACTOR",
        "LASER",
        "NARCOSIS",
        "STYPTIC",
        "NEEDLE",
        "GAUZE",
        "HAMMER",
        "AED",
        "ADRENALIN",
        "POWER SAW",
        "POWER DRILL",
        "SAW",
        "BLOOD BAG",
        "SUPER STYPTIC",
        "EXPERT",
        "DRAG AWAY"
    };
    /// <summary>
    /// Values start at 1 so that value minus one lands on the matching operateDescription entry;
    /// Finger (18) maps to the last entry. Values read from the TutorialDescription resource are
    /// cast straight to this type.
    /// </summary>
    public enum OperateDescriptin
    {
        FORCEPS = 1,
        SCALPEL = 2,
        RETRACTOR = 3,
        LASER = 4,
        NARCOSIS = 5,
        STYPTIC = 6,
        NEEDLE = 7,
        GAUZE = 8,
        HAMMER = 9,
        AED = 10,
        ADRENALIN = 11,
        POWERSAW = 12,
        POWERDRILL = 13,
        SAW = 14,
        BLOODBAG = 15,
        SUPERSTYPIC = 16,
        EXPERT = 17,
        Finger = 18,
        Null = 19
    }
    /// <summary>
    /// Chooses which aid button SetAidBtnState highlights. Null matches no case, so all four
    /// buttons are left at their normal sprite.
    /// </summary>
    public enum AidType
    {
        AED = 0,
        BloodBag = 1,
        Adrenaline = 2,
        SuperStypic = 3,
        Expert = 4,
        Null = 5
    }
    public enum PlayGuideType
    {
        Cell = 0,
        BloodClearFinish = 8
    }
    /// <summary>
    /// OnCamMovBtnClick raises the in event with camStartPos, camTarPos and camMidPos, and the out
    /// event with no data. If the matching event has no handler, the click does nothing and isIn
    /// stays as it was.
    /// </summary>
    public delegate void OnCamBtnClick(Vector3 startPos, Vector3 tarPos, Vector3 midPos);
    public event OnCamBtnClick OnMovInBtnClick;
    public delegate void OnCamOutBtnClick();
    public event OnCamOutBtnClick OnMovOutBtnClick;
    #endregion
    public GameObject cameraSprite;
    public GameObject shopLabel;
    TweenColor warningTweenColor;
    GameObject toolContainer;

    public delegate void OnButtonClick();
    public event OnButtonClick OnToolBackBtnClick;
    /// <summary>
    /// 潮汕 - 工具是否可以使用
    /// </summary>
    public bool CanToolUsed
    {
        get
        {
            // Returns false when the use button was never set up; otherwise it returns true only
            // while that button is held down.
            if (toolUsedBtnScript == null)
            {
                return false;
            }
            return toolUsedBtnScript.m_ButtonIsPressed;
        }
    }
    public UISprite selectedTool;
    string targetToolName = string.Empty;
    public string SelectedToolName
    {
        set
        {
            // Width is fixed at 100 and height follows the atlas sprite's aspect ratio, so a
            // 200x150 atlas sprite becomes 100x75. When the name is not in the atlas, only the
            // sprite name changes and the old size is kept.
            selectedTool.spriteName = value;
            if (selectedTool.GetAtlasSprite() != null)
            {
                selectedTool.width = 100;
                selectedTool.height = (int)(selectedTool.GetAtlasSprite().height * (100f / selectedTool.GetAtlasSprite().width));
            }
        }
    }
    public UILabel energyLabel;
    public UILabel cashLabel;
    public UISprite backButton;

    #region 页面
    public UIPanel casePanel;
    /// <summary>
    /// 取消当前工具使用
    /// </summary>
    public GameObject toolCancelBtn;
    /// <summary>
    /// 能量
    /// </summary>
    public GameObject energyBtn;
    /// <summary>
    /// 金钱
    /// </summary>
    public GameObject moneyBtn;
    /// <summary>
    /// 商店
    /// </summary>
    public GameObject shopBtn;
    /// <summary>
    /// 检测结果
    /// </summary>
    public GameObject icdBtn;
    /// <summary>
    /// 病历
    /// </summary>
    public GameObject caseBtn;
    /// <summary>
    /// 关闭病历
    /// </summary>
    public GameObject profileCrossBtn;
    /// <summary>
    /// 暂停
    /// </summary>
    public GameObject pauseBtn;
    /// <summary>
    /// Target of ShowHpSliderAnimation, which adds its tween components to this object the first
    /// time it runs.
    /// </summary>
    public UISlider hpSlider;
    public UILabel hpLabel;
    #endregion
    #endregion
    #region 辅助变量
    /// <summary>
    /// 位置变化动画
    /// </summary>
    private TweenPosition tweenPos;
    /// <summary>
    /// UI摄像机
    /// </summary>
    private Camera uiCamera;
    private Camera toolCamera;
    /// <summary>
    /// 显示当前手术工具的控件
    /// </summary>
    public UISprite toolSprirte;
    /// <summary>
    /// 红色报警条
    /// </summary>
    public GameObject redArea;
    /// <summary>
    /// 可以点击病历时病历按钮红色提示
    /// </summary>
    public GameObject caseResArea;
    /// <summary>
    /// 专家操作面板
    /// </summary>
    public GameObject expertPanel;
    #endregion
    #region 辅助方法
    /// <summary>
    /// 显示现在金币
    /// </summary>
    public UILabel cashNum;
    /// <summary>
    /// 摄像机初始位置 - 用于实现AED按钮点击之后摄像机复位
    /// </summary>
    public Vector3 oriCamPos;
    /// <summary>
    /// Camera isIn state saved together with oriCamPos and oriCamEuler. CamBack writes all three
    /// back to OperationCamMov after an AED tap, and calls SetMaskAvalaible when this state is
    /// true.
    /// </summary>
    public bool oriCamPosState;
    /// <summary>
    /// 摄像机初始欧拉角度 - 用于实现AED按钮点击之后摄像机复位
    /// </summary>
    public Vector3 oriCamEuler;
    /// <summary>
    /// 当前选中工具
    /// </summary>
    public int oriToolIndex;
    /// <summary>
    /// Progress from 0 to 1 of the health label animation. It advances by Time.deltaTime, so the
    /// animation takes about one second.
    /// </summary>
    float displayCurHealthCtl = 0;
    /// <summary>
    /// Health just before the latest CurHalth set; the health label animation starts from here.
    /// </summary>
    float oldHealthVal = 0;
    /// <summary>
    /// 手术失败
    /// </summary>
    public bool handleFail = false;
    /// <summary>
    /// 操作步骤完成状态
    /// </summary>
    bool isOperationFinish = false;
    #endregion

    /// <summary>
    /// 提示箭头
    /// </summary>
    public UIPlayingArrow arrowScript;
    public GameObject profile;
    TweenScale profileTweenScale;
    /// <summary>
    /// True while the case sheet is zoomed in for signing. PanelUpdate calls SignName every frame,
    /// and SignName draws the current touch only while this is set.
    /// </summary>
    bool canSign = false;
    public UILabel observingLabel;
    /// <summary>
    /// Main input gate: most handlers return early when it is false. PanelStart sets it true, and
    /// the second tap on the signature sets it false for the rest of the level. DisplayCurHealth
    /// keeps running even while it is false.
    /// </summary>
    public bool canResponse;
    /// <summary>
    /// 方便病房场景人员行为控制
    /// </summary>
    public bool canMovCam = true;
    private string observingStr = "Observing";
    /// <summary>
    /// Seconds elapsed in the final bleed-out. LoseHealth adds 0.1 per tick and stops once it
    /// reaches TotalLoseHealthTime.
    /// </summary>
    private float loseHealthTime = 0;

    private TweenPosition profileTweenPos;

    /// <summary>
    /// 确定摄像机在框外按按钮按框内的时候，影响点击隐藏工具箱
    /// </summary>
    public BoxCollider toolCancelBoxCollider;
    /// <summary>
    /// Collider of the tool-box arrow, cached at the end of InitAllButton and re-enabled by
    /// CamBack.
    /// </summary>
    public BoxCollider arrowBoxCollider;
    /// <summary>
    /// Name labels of the tool buttons in grid order. SetToolName rebuilds this list each time it
    /// runs.
    /// </summary>
    public List<UILabel> toolNameLabelList;
    public GameObject nurse;
    private UISprite bloodBagBtnSprite;
    private GameObject bloodBagPlus;
    private UILabel bloodBagNumLabel;
    private UISprite adrenalineBtnSprite;
    private GameObject adrenalinePlus;
    private UILabel adrenalineNumLabel;
    private UISprite superStypicBtnSprite;
    private GameObject superStypicPlus;
    private UILabel superStypicNumLabel;
    private UISprite expertBtnSprite;
    private GameObject expertPlus;
    private UILabel expertNumLabel;
    TweenPosition bleedingTweenPos;
    TweenScale bleedingTweenScale;
    TweenPosition sliderTweenPos;
    TweenScale sliderTweenScale;
    #region 专家模式
    /// <summary>
    /// Cleared whenever a camera-button click gets past the tutorial gate in OnCamMovBtnClick.
    /// </summary>
    public bool isUsingExpert = false;
    /// <summary>
    /// 专家类对象
    /// </summary>
    public Expert expertScript;
    #endregion

    /// <summary>
    /// 选中工具按钮，上次选中工具索引
    /// </summary>
    int lastBtnIndex;
    /// <summary>
    /// Pauses only the level clock. SetTimeFromStart also needs canTimerWork to be true, so either
    /// flag can stop the clock.
    /// </summary>
    private bool b_SinglerTimer = false;
    /// <summary>
    /// Gates only the per-frame health drain in DisplayCurHealth. It drops to false when health
    /// reaches 0, and SingleStartBleeding sets it again, for example from CamBack.
    /// </summary>
    private bool b_SingleBleeding = false;
    /// <summary>
    /// Set when the expert aid is used.
    /// </summary>
    public bool isExpertOperate = false;
    public bool hasShownTwoFinger = false;
    #region 计时状态
    /// <summary>
    /// Shared pause flag set by PauseTimer and StartTimer. When it is false, DisplayCurHealth and
    /// the level clock both stop, but the rest of PanelUpdate still runs.
    /// </summary>
    private bool canTimerWork;
    /// <summary>
    /// Value of canTimerWork saved when the pause panel opens.
    /// </summary>
    public bool oldTimerState;
    #endregion

    #region 摄像机移动按钮特效
    ButtonBase camMovBtnBase;
    UISprite camMovBtnSprite;
    /// <summary>
    /// Badge on the camera button: shown while the camera is out and hidden while it is in. Outside
    /// the CT room, InitAllButton points this field at the button's first child.
    /// </summary>
    public UISprite camMovBtnPlusSprite;
    #endregion
    #region 潮汕特殊模式
    /// <summary>
    /// 潮汕模式是否开启旋转
    /// </summary>
    private bool b_StartChuChanGame;
    /// <summary>
    /// Linear sweep position from 0 to 1 of the AED bar. The bar shows the cube of this value.
    /// </summary>
    private float f_ChuChanGameCeof;
    public UISprite bedSpeedSprite;
    /// <summary>
    /// Sweep direction: true moves toward 1, false toward 0. It flips at each end.
    /// </summary>
    private bool b_ChuChanGameDir = false;
    /// <summary>
    /// Time.time of the last accepted AED tap. The sweep and the tap check stay frozen for one
    /// second after it. StartChuChanGame sets it to -2 so the first frame is never frozen.
    /// </summary>
    float pushTime;
    #endregion

    #region CT
    /// <summary>
    /// While true, CTBedGameCtl swings the CT target area from side to side every frame.
    /// </summary>
    private bool b_StartCTBedGame = false;
    /// <summary>
    /// CT游戏区域 - 红色区域
    /// </summary>
    public GameObject CTGameTarArea;
    /// <summary>
    /// CT游戏区域半径
    /// </summary>
    public int CTGameTarAreaHeight;
    /// <summary>
    /// CT是否可以继续结束
    /// </summary>
    public bool b_CTBedGameFail = false;
    /// <summary>
    /// CT红色区域位置变更幅度
    /// </summary>
    int ctGameAmplitude = 0;
    /// <summary>
    /// CT红色区域位置偏移
    /// </summary>
    int ctGameOffset = 0;
    #endregion
    private void OnGeneratePanel()
    {
        // Subscribed in PanelStart: whenever another UI panel opens, the 3D tool camera is
        // switched off.
        DisableToolCamera();
    }
    private void OnDisablePanel()
    {
        // Turns the tool camera back on only once no UI panel is left open.
        if (UIManager.Instance.PanelNum == 0)
        {
            EnableToolCamera();
        }
    }

    public void SetAidBtnActive(bool active)
    {
        // Shows or hides the four aid buttons and their children. When they are shown, their count
        // labels and badges are refreshed right away.
        bloodBagBtnSprite.gameObject.SetActiveRecursively(active);
        adrenalineBtnSprite.gameObject.SetActiveRecursively(active);
        superStypicBtnSprite.gameObject.SetActiveRecursively(active);
        expertBtnSprite.gameObject.SetActiveRecursively(active);
        if (active)
        {
            UpdateAidBtnState();
        }
    }

    void Awake()
    {
        // The first instance claims the static Instance and later ones leave it alone. OnDisable
        // clears it so the next panel can claim it.
        if (Instance == null)
        {
            Instance = this;
        }
        PanelScreenAdapt(gameObject);
    }
    #region 大厅

    /// <summary>
    /// 适应工具数量
    /// </summary>
    public void AdaptToolNumber()
    {
        // The current-tool sprite goes back to its fixed 150x140 size every time the grid is
        // adapted.
        toolSprirte.width = 150;
        toolSprirte.height = 140;
        // The grid needs one template child plus one button per tool. Any shortfall is filled by
        // cloning child 0; for example, 6 tools and 3 children means 4 clones. SetToolName then
        // rebinds every button and rebuilds the index lists, replacing what this loop adds.
        if (toolGrid.transform.childCount < SelectTool.Instance.toolList.Count + 1)
        {
            if (btnFuncList == null)
            {
                btnFuncList = new List<ButtonBase>();
            }
            if (btnSpriteList == null)
            {
                btnSpriteList = new List<UISprite>();
            }
            if (btnLabelList == null)
            {
                btnLabelList = new List<UILabel>();
            }
            int addNum = SelectTool.Instance.toolList.Count + 1 - toolGrid.transform.childCount;
            int oriToolNum = toolGrid.transform.childCount;
            for (int i = 0; i < addNum; i++)
            {
                // The clone starts with no parent, so it is placed under the grid and its scale is
                // reset before use.
                GameObject obj = Instantiate(toolGrid.transform.GetChild(0).gameObject) as GameObject;
                obj.transform.parent = toolGrid.transform;
                obj.transform.localScale = Vector3.one;
                ButtonBase funcScript = InitSingleButton(obj);
                // The index matches the clone's child position minus one. With 3 children already
                // present, the clones get indexes 2, 3, 4 and 5.
                funcScript.index = oriToolNum - 1 + i;
                funcScript.OnClick = new ButtonBase.OperateButtonDelegate(OnSelectToolBtnClick);
                funcScript.Init();
                btnSpriteList.Add(obj.GetComponent<UISprite>());
                btnLabelList.Add(obj.transform.GetChild(0).GetComponent<UILabel>());
                btnFuncList.Add(funcScript);
            }
        }
        SetToolName();
    }
    private void SetToolsPos(GameObject toolCon, GameObject gridObj)
    {
        // Moves the tool container and then every 3D tool so each one sits on screen at its grid
        // button. btnFuncList must already hold an entry for every tool, which OnReposition
        // ensures by calling AdaptToolNumber first.
        if (toolCon == null || gridObj == null || SelectTool.Instance == null)
        {
            return;
        }
        SetPosWithScreenPos(uiCamera, toolCamera, toolCon, gridObj);
        for (int i = 0; i < SelectTool.Instance.toolList.Count; i++)
        {
            SetPosWithScreenPos(uiCamera, toolCamera, SelectTool.Instance.toolList[i], btnFuncList[i].gameObject);
        }
    }
    private void SetPosWithScreenPos(Camera uiCam, Camera toolCam, GameObject toolObj, GameObject uiObj)
    {
        // The CT room keeps its own tool layout, so nothing is moved there.
        if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.CTRoom)
        {
            // CT 场景下不做位置刷新 
            return;
        }
        // Keeps the tool's depth from the tool camera but takes the UI object's screen x and y, so
        // the tool appears directly over the button, whatever the two cameras' projections.
        Vector3 uiPos = uiCam.WorldToScreenPoint(uiObj.transform.position);
        Vector3 camPos = toolCam.WorldToScreenPoint(toolObj.transform.position);
        camPos.x = uiPos.x;
        camPos.y = uiPos.y;
        toolObj.transform.position = toolCam.ScreenToWorldPoint(camPos);
    }

    IEnumerator IEReposition()
    {
        // Waits two end-of-frames so the grid has finished laying out. The tools are then placed
        // once, and again after every later grid reposition.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        toolGrid.onReposition += OnReposition;
        OnReposition();
    }
    void OnReposition()
    {
        // Horizontal drift of the grid is reset to x = 0 before the buttons are adapted and the
        // tools placed.
        Vector3 pos = toolGrid.transform.localPosition;
        pos.x = 0;
        toolGrid.transform.localPosition = pos;
        if (SelectTool.Instance == null)
        {
            return;
        }
        AdaptToolNumber();
        SetToolsPos(toolContainer, toolGrid.gameObject);
    }
    protected override void PanelStart()
    {
        // These DataManager flags are reset here so tutorial, knife and organ states from an
        // earlier level do not carry over.
        DataManager.Instance.isBoneFlys = false;
        DataManager.Instance.usedAED = false;
        DataManager.Instance.isShowAEDTutorial = false;
        DataManager.Instance.isShowAdrenalineTutorial = false;
        DataManager.Instance.isShowSuperStypicTutorial = false;
        redArea = transform.Find("RedArea").gameObject;
        redArea.active = false;
        caseResArea = transform.Find("CaseRedArea").gameObject;
        caseResArea.active = false;
        expertPanel = transform.Find("ExpertPanel").gameObject;
        expertPanel.SetActiveRecursively(false);
        hasSendLevelFail = false;
        DataManager.Instance.knifeTimes = 0;
        DataManager.Instance.knifeTimesValid = true;
        signBoxCollider = signName.GetComponent<BoxCollider>();
        canTimerWork = true;
        isObserving = false;
        DataManager.Instance.canDropNewOrgan = false;
        BadOrgan.getCurDarkCtl = false;
        // The UI camera is a sibling named "Camera" under this panel's parent.
        uiCamera = transform.parent.Find("Camera").GetComponent<Camera>();
        // Health starts at 4000. curHealth is set before the CurHalth setter runs, so the setter
        // sees no drop to soften and records oldHealthVal as 4000. Setting LoseHealthVal to 0
        // starts the bleed-rate label at 0.
        startHealth = 4000;
        curHealth = startHealth;
        CurHalth = startHealth;
        LoseHealthVal = 0;
#region 加载操作手术界面
        // Full bar, since startHealth is exactly 4000 here.
        healthSlider.fillAmount = startHealth / 4000;
        isOperationFinish = false;
        DataManager.Instance.isKeyStepFinish = false;
        isIn = false;
        toolCamera = GameObject.FindGameObjectWithTag("ToolCamera").GetComponent<Camera>();
        toolContainer = GameObject.FindGameObjectWithTag("Tools");
        selectedTool.spriteName = "nothing";
        // Must run before IEReposition and GetAdviceList. Those rely on the button lists, the aid
        // button references and the nurse object that InitAllButton looks up.
        InitAllButton();
        // Refreshes the energy countdown once per second for as long as the panel lives.
        InvokeRepeating("SetEnergyTime", 0f, 1f);
#endregion
        StartCoroutine(IEReposition());
        DataManager.Instance.ResetShopToolUsedState();
        canResponse = true;
        DrawStomachTarArea();
        b_SinglerTimer = true;
        b_SingleBleeding = true;
        PrepareTutorial();
        observingLabel.gameObject.active = false;
        // Removed again in OnDisable.
        UIManager.Instance.OnGeneratePanel += OnGeneratePanel;
        UIManager.Instance.OnDisablePanel += OnDisablePanel;
        Platform.HideFeatureView();
        // 默认关闭工具箱
        toolCancelBtn.transform.parent.gameObject.SetActiveRecursively(false);
        cameraSprite.active = OperationCamMov.Instance.curScence != OperationCamMov.ScenceName.CTRoom;
        b_StartChuChanGame = false;
        AudioManager.Instance.PlayMusic(AudioManager.AudioType.M_Play);
        // The hook sprite stays hidden until PlayHookAnimation shows it.
        hookSprite = transform.Find("Hook").GetComponent<UISprite>();
        hookSprite.enabled = false;
        // Undoes a time scale of 0 that OnPauseBtnClick may have left behind.
        Time.timeScale = 1;
        // Runs one update straight away so the labels, timer and tool positions are right on the
        // first frame.
        PanelUpdate();

        // On real levels in the normal scene, except level 4, the case sheet opens at the start.
        // Its sign collider is then forced off, replacing the value OnCaseBtnClick took from
        // isSignActive.
        if (DataManager.Instance.curLevelIndex != 4 &&
            OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.Normal &&
            DataManager.Instance.curLevelIndex >= 0)
        {
            OnCaseBtnClick();
            signBoxCollider.enabled = false;
        }

        // 显示教程箭头
        if (DataManager.Instance.IsTutorialLevel || DataManager.Instance.curLevelIndex == 3)
        {
            UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.SBTutorial);
            sbTutorial = transform.parent.Find("SBTutorial").GetComponent<UISBTutorial>();
            sbTutorial.Init();
        }
        // Outside the normal scene the aid buttons are hidden for the whole level.
        if (OperationCamMov.Instance.curScence != OperationCamMov.ScenceName.Normal)
        {
            SetAidBtnActive(false);
        }
        ShowSbTutorial();
        // Runs last because the needAdvice setter uses the nurse object found in InitAllButton.
        GetAdviceList();
    }
    private void PrepareTutorial()
    {
        // Only level 4 and levels -3 and below continue; every other level returns here.
        if (DataManager.Instance.curLevelIndex > -3 && DataManager.Instance.curLevelIndex != 4)
        {
            return;
        }
        // Level 4 shows the expert tutorial once and pauses the clock while it runs.
        if (DataManager.Instance.curLevelIndex == 4)
        {
            // 指导专家按钮
            if (DataManager.Instance.HasShowExpertTutorial)
            {
                return;
            }
            SinglePauseTimer();
            UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Tutorial);
            UITutorial.Instance.SetDisplayBtn(expertBtnSprite.gameObject, UITutorial.DisplayBtnType.Expert);
            UITutorial.Instance.ShowExpertTutorial();
            return;
        }
        // Tutorial levels pause the clock, open the tutorial panel and register the on-screen
        // objects it will highlight.
        if (DataManager.Instance.curLevelIndex < 0)
        {
            // 体验课关卡
            SinglePauseTimer();
            UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Tutorial);
            if (DataManager.Instance.curLevelIndex < -2)
            {
                // 体验课前两个关卡
                UITutorial.Instance.SetDisplayBtn(healthSlider.gameObject, UITutorial.DisplayBtnType.HealthSlider);
                UITutorial.Instance.SetDisplayBtn(arrowScript.gameObject, UITutorial.DisplayBtnType.ToolBoxArrow);
                UITutorial.Instance.SetDisplayBtn(toolUsedBtn, UITutorial.DisplayBtnType.ToolUsedBtn);
                UITutorial.Instance.SetDisplayBtn(toolCancelBtn, UITutorial.DisplayBtnType.ToolCancelBtn);
                UITutorial.Instance.SetDisplayBtn(profile, UITutorial.DisplayBtnType.Case);
                UITutorial.Instance.SetDisplayBtn(caseBtn, UITutorial.DisplayBtnType.CaseBtn);
            }
            // Given the gate above, the final else branch is reached only for levels below -4.
            if (DataManager.Instance.curLevelIndex == -4)
            {
                UITutorial.Instance.ShowEx1Begin();
            }
            else if (DataManager.Instance.curLevelIndex == -3)
            {
                UITutorial.Instance.ShowEx2Begin();
                // On level -3 the camera-out event also calls OperationCamMov.CanMoveOut. The
                // badge is detached from the button, and the camera counts as already in.
                OnMovOutBtnClick += OperationCamMov.Instance.CanMoveOut;
                camMovBtnPlusSprite.gameObject.active = false;
                camMovBtnPlusSprite.transform.parent = transform;
                isIn = true;
            }
            else
            {
                UITutorial.Instance.ShowEx3Begin();
            }
            UITutorial.Instance.SetDisplayBtn(camMovBtn, UITutorial.DisplayBtnType.CamMovBtn);
            // Tutorial levels lock the tool scroll view.
            scrollView.enabled = false;
        }
    }
    void SignName()
    {
        // Drawing only happens while the case is zoomed for signing.
        if (!canSign)
        {
            return;
        }
        DrawSignTexture();
    }

    protected override void PanelUpdate()
    {
        // 操作完成之后，不跟新UI
        if (isOperationFinish)
        {
            return;
        }
        // Health keeps updating even when canResponse is false, so the final bleed-out still
        // animates; everything below that check is skipped.
        if (canTimerWork)
        {
            DisplayCurHealth();
        }
        if (!canResponse)
        {
            return;
        }
        // The tool container is re-aligned with the grid every frame, so it follows the grid while
        // it scrolls.
        SetPosWithScreenPos(uiCamera, toolCamera, toolContainer, toolGrid.gameObject);
        DisplayLoseHealth();
        CompletePercentMgr();
        CTBedGameCtl();
        if (canTimerWork && b_SinglerTimer)
        {
            SetTimeFromStart();
        }
        if (b_StartChuChanGame)
        {
            ChuChanGameCtl();
        }
        // Adds 0.04 per frame rather than per second, so the count takes 25 frames at any frame
        // rate. For example, going from 100 to 200, the label reads 104 after one frame.
        if (isCashChange)
        {
            cashCeof += 0.04f;
            if (cashCeof > 1)
            {
                cashCeof = 1;
                isCashChange = false;
            }
            cashNum.text = ((int)Mathf.Lerp(startCash, DataManager.Instance.CashNum, cashCeof)).ToString();
        }
        // Same 25-frame animation for energy, shown against the cap of 8.
        if (isEnergyChange)
        {
            energyCeof += 0.04f;
            if (energyCeof > 1)
            {
                energyCeof = 1;
                isEnergyChange = false;
            }
            energyNumLabel.text = ((int)Mathf.Lerp(startEnergy, DataManager.Instance.EnergyNum, energyCeof)).ToString() + "/" + 8.ToString();
        }
        SignName();
	}
    /// <summary>
    /// 设置掉血情况
    /// </summary>
    void DisplayLoseHealth()
    {
        // Does nothing until the LoseHealthVal setter asks for an update.
        if (!canDisplayLoseHealth)
        {
            return;
        }
        // Advances at 1.2 per second, so the label reaches the new rate in about 0.83 s. The label
        // shows the lerped value cut to a whole number.
        loseHPCtlFloat += Time.deltaTime * 1.2f;
        if (loseHPCtlFloat > 1)
        {
            canDisplayLoseHealth = false;
            loseHPCtlFloat = 1;
        }
        float val = Mathf.Lerp(oldLoseHealthVal * 1.0f, loseHeathVal * 1.0f, loseHPCtlFloat);
        loseHealth.text = ((int)val).ToString();
    }
    private void SetPlayingTutorialState()
    {
        // No low-health tutorial runs during the final observation, during a camera move, or on
        // tutorial levels.
        if (isObserving || OperationCamMov.Instance.isMoving || DataManager.Instance.curLevelIndex < 0)
        {
            return;
        }
        // The checks run in priority order and only the first match is shown: the AED tutorial
        // below 3000 health, then blood bag below 2000, then adrenaline below 1000. The Has flags
        // stop each tutorial from repeating. The "> 2" checks keep the last two from opening for a
        // patient who is out of health.
        if (DataManager.Instance.curLevelIndex >= 0 && !DataManager.Instance.HasShowChuChanTutorial && curHealth < 3000 && !DataManager.Instance.isShowAEDTutorial)
        {
            if (UITutorial.Instance == null)
            {
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Tutorial);
            }
            UITutorial.Instance.SetDisplayBtn(bedSpeedSlider.transform.parent.gameObject, UITutorial.DisplayBtnType.CTGame);
            UITutorial.Instance.ShowChuChanTutorial();
            return;
        }
        if (DataManager.Instance.curLevelIndex >= 0 && !DataManager.Instance.HasShowBloodBagTutorial && curHealth > 2 && curHealth < 2000 && !DataManager.Instance.isShowAdrenalineTutorial)
        {
            if (UITutorial.Instance == null)
            {
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Tutorial);
            }
            UITutorial.Instance.SetDisplayBtn(bloodBagBtnSprite.gameObject, UITutorial.DisplayBtnType.BloodBag);
            UITutorial.Instance.ShowBloodBagTutorial();
            return;
        }
        if (DataManager.Instance.curLevelIndex >= 0 && !DataManager.Instance.HasShowAdrenalineTutorial && curHealth > 2 && curHealth < 1000 && !DataManager.Instance.isShowAdrenalineTutorial)
        {
            if (UITutorial.Instance == null)
            {
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Tutorial);
            }
            UITutorial.Instance.SetDisplayBtn(adrenalineBtnSprite.gameObject, UITutorial.DisplayBtnType.Adrenaline);
            UITutorial.Instance.ShowAdrenalineTutorial();
            return;
        }
    }
    void DisplayCurHealth()
    {
        // Copies the health, cut to a whole number, into DataManager every frame.
        DataManager.Instance.finalHealth = (int)curHealth;
        // 如果时关卡中
        if (b_SingleBleeding)
        {
            // 当前血量=上一帧的血量-掉血值（时间*掉血速度）
            curHealth -= Time.deltaTime * LoseHealthVal;
            // 当血量小于0的时候，修正为0 （防止小于0）
            if (curHealth < 0)
            {
                curHealth = 0;
                b_SingleBleeding = false;
            }
            // Above 2 health: below 500 shows the adrenaline banner, but only once its tutorial
            // has been seen; from 500 to 999 it shows the blood-bag banner. ShowBanner ignores a
            // request for the type already on screen.
            if (curHealth > 2)
            {
                if (curHealth < 500)
                {
                    if (DataManager.Instance.HasShowAdrenalineTutorial)
                    {
                        ShowBanner(DataManager.ShopToolType.NeedleB);
                    }
                }
                else if (curHealth < 1000)
                {
                    ShowBanner(DataManager.ShopToolType.BloodBag);
                }
            }
            // While bleeding, the label and bar follow the drained value directly; for example,
            // 3000 of 4000 gives a fill of 0.75.
            SetPlayingTutorialState();
            healthVal.text = ((int)curHealth).ToString();
            healthSlider.fillAmount = curHealth / startHealth;
        }
        // This runs after the drain, so while the setter's animation is active it overwrites the
        // label and bar every frame.
        if (canDisplayCurHealth)
        {
            // 控制UI显示血量
            displayCurHealthCtl += Time.deltaTime;
            if (displayCurHealthCtl > 1)
            {
                displayCurHealthCtl = 1;
                canDisplayCurHealth = false;
            }
            float val = Mathf.Lerp(oldHealthVal, curHealth, displayCurHealthCtl);
            healthVal.text = ((int)val).ToString();
            healthSlider.fillAmount = val / startHealth;
        }

        // Failure is handled once, because handleFail then blocks it. It reads through the
        // CurHalth getter and never fires on tutorial levels. The Reborn panel opens only when a
        // video ad can be shown and is ready; otherwise GameFail opens.
        if (!handleFail && CurHalth <= 1 && DataManager.Instance.curLevelIndex >= 0)
        {
            if (!hasSendLevelFail)
            {
                hasSendLevelFail = true;
                Platform.Flurry_LevelFail(DataManager.Instance.curLevelIndex);
            }
            handleFail = true;
            if (Platform.CanShowVideoAds() && Platform.IsVideoAdsReady())
            {
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Reborn);
            }
            else
            {
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.GameFail);
            }
        }
    }
    /// <summary>
    /// 设置完成度
    /// </summary>
    /// <param name="screenPos">以屏幕图片做锚点的位置 x∈[0,1] y∈[0,1]</param>
    /// <param name="percent">百分比 x∈[0,1]</param>
    /// <param name="isScreenPos"></param>
    public void SetCompletePercentLabel(Vector3 screenPos, float percent, bool isScreenPos = true)
    {
        // Any call makes the popup visible and restarts its one-second lifetime.
        if (!completePercentGo.active)
        {
            completePercentGo.SetActiveRecursively(true);
        }
        // percent is clamped first, and the label keeps only the whole percent; for example, 0.456
        // shows "45%".
        percent = Mathf.Clamp01(percent);
        completePerResetTime = Time.time;
        // screenPos is a 0..1 fraction of a 480x800 reference UI centred on the panel, then raised
        // by 50. For example, (0.5, 0.7) gives the local position (0, 210). With isScreenPos
        // false, it is used as a local position unchanged.
        if (isScreenPos)
        {
            Vector3 guidePos = Vector3.zero;
            guidePos.x = screenPos.x * 480 - 240;
            guidePos.y = screenPos.y * 800 - 400;
            guidePos.y += 50;
            completePercentGo.transform.localPosition = guidePos;
        }
        else
        {
            completePercentGo.transform.localPosition = screenPos;
        }
        completePercetnSprite.fillAmount = percent;
        completePercentLabel.text = ((int)(percent * 100) + "%");
    }
    public void SetCompletePercentLabel(float percent)
    {
        // This overload always uses (0.5, 0.7), which works out to local (0, 210), and plays the
        // success sound above 99%.
        Vector3 locationPos = new Vector3(0.5f, 0.7f, 0);
        if (!completePercentGo.active)
        {
            completePercentGo.SetActiveRecursively(true);
        }
        percent = Mathf.Clamp01(percent);
        completePerResetTime = Time.time;
        Vector3 guidePos = Vector3.zero;
        guidePos.x = locationPos.x * 480 - 240;
        guidePos.y = locationPos.y * 800 - 400;
        guidePos.y += 50;
        completePercentGo.transform.localPosition = guidePos;
        completePercetnSprite.fillAmount = percent;
        completePercentLabel.text = ((int)(percent * 100) + "%");
        if (percent > 0.99f)
        {
            AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Right);
        }
    }
    /// <summary>
    /// 显示完成度一定时间之后隐藏
    /// </summary>
    void CompletePercentMgr()
    {
        if (!completePercentGo.active)
        {
            return;
        }
        // Hides the popup once competePerLiveTime has passed since its last update, or as soon as
        // two fingers touch.
        if (Time.time - completePerResetTime > competePerLiveTime || Input.touchCount == 2)
        {
            completePercentGo.SetActiveRecursively(false);
        }
    }
    #endregion
    #region 操作服务

    /// <summary>
    /// 使用工具的时候
    /// </summary>
    /// <param name="btnBase"></param>
    void OnToolUseBtnClick(ButtonBase btnBase)
    {
        // Pressing the use button only hides the tool-box arrow. Whether it is held is read
        // through CanToolUsed.
        arrowScript.HideToolAuto();
    }
    /// <summary>
    /// 是否已点击摄像机左右移动工具按钮
    /// </summary>
    /// <param name="btnBase"></param>
    public void OnCamMovBtnClick(ButtonBase btnBase = null)
    {
        // canMovCam lets other code block the camera button without disabling it.
        if (!canMovCam)
        {
            return;
        }
        // On tutorial levels above 2, the advice sequence decides where the camera must be. Steps
        // before needIn are done with the camera out, and steps from needIn up to needOut with it
        // in. A click that would break this opens SBConfirm instead of moving.
        if (needAdvice && DataManager.Instance.curLevelIndex > 2 && DataManager.Instance.IsTutorialLevel)
        {
            if (adviceIndex < needIn && !OperationCamMov.Instance.isIn)
            {
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.SBConfirm);
                return;
            }
            if (adviceIndex >= needIn && adviceIndex < needOut && OperationCamMov.Instance.isIn)
            {
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.SBConfirm);
                return;
            }
        }
        redArea.active = false;
        isUsingExpert = false;
        HideAdvice();
        // On tutorial levels the button works once: its own collider is switched off after the
        // first click.
        if (DataManager.Instance.curLevelIndex < 0)
        {
            // 体验关卡不允许移动
            UITutorial.Instance.HideGesture();
            BoxCollider movBtnCollider = btnBase.gameObject.GetComponent<BoxCollider>();
            if (movBtnCollider != null)
            {
                movBtnCollider.enabled = false;
            }
            UITutorial.Instance.HideNurseLabel();
            if (DataManager.Instance.curLevelIndex == -3)
            {
                UITutorial.Instance.backBtn.active = false;
            }
        }
        // Levels 0, 1 and 2 keep the camera in until their advice reaches step 6, 8 or 5 and the
        // key step is done. Until then the click is silently ignored.
        if (needAdvice)
        {
            if (DataManager.Instance.curLevelIndex == 0 && OperationCamMov.Instance.isIn)
            {
                if (adviceIndex < 6 || !DataManager.Instance.isKeyStepFinish)
                {
                    return;
                }
            }
            if (DataManager.Instance.curLevelIndex == 1 && OperationCamMov.Instance.isIn)
            {
                if (adviceIndex < 8 || !DataManager.Instance.isKeyStepFinish)
                {
                    return;
                }
            }
            if (DataManager.Instance.curLevelIndex == 2 && OperationCamMov.Instance.isIn)
            {
                if (adviceIndex < 5 || !DataManager.Instance.isKeyStepFinish)
                {
                    return;
                }
            }
        }
        arrowScript.HideToolAuto();
        // A click while a camera move is still running is dropped.
        if (OperationCamMov.Instance != null)
        {
            if (OperationCamMov.Instance.isMoving)
            {
                return;
            }
        }
        #region 显示摄像机位移
        // Moving out shows the badge and greys the button. It stays inactive until EnableCamMovBtn
        // is called.
        if (!isIn && OnMovInBtnClick != null)
        {
            OnMovInBtnClick(camStartPos, camTarPos, camMidPos);
            camMovBtnPlusSprite.gameObject.active = false;
            isIn = true;
        }
        else if (isIn && OnMovOutBtnClick != null)
        {
            OnMovOutBtnClick();
            camMovBtnPlusSprite.gameObject.active = true;
            DisableCamMovBtn();
            isIn = false;
        }
        #endregion
    }
    void OnEnergyBtnClick(ButtonBase btnBase)
    {
        // Clears the current tool, the arrow and the case sheet before opening the energy panel on
        // top.
        OnToolCancelBtnClick();
        arrowScript.HideToolAuto();
        OnProfileCrossBtnClick(btnBase);
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Energy);
    }
    void OnCashBtnClick(ButtonBase btnBase)
    {
        // Same clean-up as the energy button, then opens the cash panel.
        arrowScript.HideToolAuto();
        OnToolCancelBtnClick();
        OnProfileCrossBtnClick(btnBase);
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Cash);
    }
    void OnTweenScaleFinish()
    {
        // Used only on level -3. When the zoom-in ends, the tutorial gesture circles the
        // signature's screen position. All finish callbacks are then cleared, so this runs once.
        Vector3 worldPos = signName.transform.position;
        UITutorial.Instance.SetMovAroundGesture(UICamera.currentCamera.WorldToScreenPoint(worldPos), gestureColor);
        profileTweenScale.onFinished.Clear();
    }
    /// <summary>
    /// 签名按钮
    /// </summary>
    /// <param name="btnBase"></param>
    void OnSignNameClick(ButtonBase btnBase)
    {
        // The signature cannot be used in the CT room, nor once input is locked.
        if (OperationCamMov.Instance != null && OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.CTRoom)
        {
            // CT 场景下不响应点击签名事件
            return;
        }
        if (!canResponse)
        {
            return;
        }

        // The first tap zooms the case sheet in over 0.6 s, from scale 1 to 4 and toward (-649,
        // 1160), and turns drawing on. The second tap zooms it back, locks input with canResponse
        // = false, restarts the clock and starts the result check when the zoom-out ends.
        float duration = 0.6f;
        profileTweenPos.ResetToBeginning();
        profileTweenPos.duration = duration;
        profileTweenScale.ResetToBeginning();
        profileTweenScale.duration = duration;
        if (!canSign)
        {
            canSign = true;
            profileTweenPos.from = Vector3.zero;
            profileTweenPos.to = new Vector3(-649, 116 * 10, 0);
            profileTweenScale.from = Vector3.one;
            profileTweenScale.to = Vector3.one * 4;
            profileTweenPos.PlayForward();
            profileTweenScale.PlayForward();
            if (DataManager.Instance.curLevelIndex == -3)
            {
                UITutorial.Instance.HideGesture();
                profileTweenScale.AddOnFinished(OnTweenScaleFinish);
            }
        }
        else
        {
            // On tutorial levels the tutorial moves to its SignName step, and SetDisableDepth(-1)
            // is called before the sheet zooms out.
            if (DataManager.Instance.curLevelIndex < 0)
            {
                UITutorial.Instance.HideGesture();
                UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.SignName;
                UIManager.Instance.SetDisableDepth(-1);
            }
            profileTweenPos.to = Vector3.zero;
            profileTweenPos.from = new Vector3(-649, 116 * 10, 0);
            profileTweenScale.to = Vector3.one;
            profileTweenScale.from = Vector3.one * 4;
            profileTweenPos.PlayForward();
            profileTweenScale.PlayForward();
            // From here nearly every handler returns early; the level now ends through LoseHealth.
            canResponse = false;
            StartTimer();
            profileTweenScale.AddOnFinished(StartCheckOperationResult);
        }
    }
    private void StartCheckOperationResult()
    {
        // Closes the case and plays the main camera's "CheckOperation" animation. The bleed-out
        // and the observing label then start together.
        OnProfileCrossBtnClick(null);
        Camera.mainCamera.gameObject.animation.Play("CheckOperation");
        loseHealthTime = 0;
        // Levels below -2 get the case button back and the tutorial panel closed before the
        // observation.
        if (DataManager.Instance.curLevelIndex < -2)
        {
            caseBtn.active = true;
            UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Tutorial);
        }
        StartCoroutine(LoseHealth());
        observingLabel.gameObject.active = true;
        isObserving = true;
        StartCoroutine(ShowObserving());
    }
    IEnumerator ShowObserving()
    {
        // Cycles one to three dots every 0.5 s by starting itself again, so it runs until
        // coroutines on this object stop.
        observingLabel.text = observingStr + ".";
        yield return new WaitForSeconds(0.5f);
        observingLabel.text = observingStr + "..";
        yield return new WaitForSeconds(0.5f);
        observingLabel.text = observingStr + "...";
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(ShowObserving());
    }
    IEnumerator LoseHealth()
    {
        // Each 0.1 s tick removes the whole current bleed rate (0.1 * rate * 10) through the
        // CurHalth setter, for 30 ticks over TotalLoseHealthTime. A rate of 20 removes 600 on
        // level 5, but only 60 on level 0, where the setter refunds 90% of each drop.
        yield return new WaitForSeconds(0.1f);
        CurHalth -= 0.1f * loseHeathVal * 10;
        loseHealthTime += 0.1f;
        if (loseHealthTime < TotalLoseHealthTime)
        {
            StartCoroutine(LoseHealth());
        }
        else
        {
            // && binds before ||, so tutorial levels always win. Real levels win only with health
            // left and the key step done. Health left without the key step is reported through
            // Platform.Flurry_LevelUncomplete before the fail panel opens.
            if (CurHalth > 0 && DataManager.Instance.isKeyStepFinish || DataManager.Instance.curLevelIndex < 0)
            {
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.GameWin);
            }
            else
            {
                if (CurHalth > 0 && !DataManager.Instance.isKeyStepFinish)
                {
                    Platform.Flurry_LevelUncomplete(DataManager.Instance.curLevelIndex);
                }
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.GameFail);
            }
        }
    }
    void OnNurseBtnClick(ButtonBase btnBase)
    {
        // The nurse button opens the SBAdvice panel.
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.SBAdvice);
    }
    protected override void InitAllButton()
    {
        ButtonBase funcScript = null;
        // The aid buttons and the banner are found by child name. Each aid button's first child
        // holds its "Plus" badge and "Num" label, so these names must match the hierarchy.
        nurse = transform.Find("Nurse").gameObject;
        bloodBagBtnSprite = transform.Find("BloodBagBtn").GetComponent<UISprite>();
        bloodBagPlus = bloodBagBtnSprite.transform.GetChild(0).Find("Plus").gameObject;
        bloodBagNumLabel = bloodBagBtnSprite.transform.GetChild(0).Find("Num").GetComponent<UILabel>();
        adrenalineBtnSprite = transform.Find("AdrenalineBtn").GetComponent<UISprite>();
        adrenalinePlus = adrenalineBtnSprite.transform.GetChild(0).Find("Plus").gameObject;
        adrenalineNumLabel = adrenalineBtnSprite.transform.GetChild(0).Find("Num").GetComponent<UILabel>();
        superStypicBtnSprite = transform.Find("SuperStypicBtn").GetComponent<UISprite>();
        superStypicPlus = superStypicBtnSprite.transform.GetChild(0).Find("Plus").gameObject;
        superStypicNumLabel = superStypicBtnSprite.transform.GetChild(0).Find("Num").GetComponent<UILabel>();
        expertBtnSprite = transform.Find("ExpertBtn").GetComponent<UISprite>();
        expertPlus = expertBtnSprite.transform.GetChild(0).Find("Plus").gameObject;
        expertNumLabel = expertBtnSprite.transform.GetChild(0).Find("Num").GetComponent<UILabel>();
        bannerTween = transform.Find("Banner").GetComponent<TweenPosition>();
        bannerCrossBtn = bannerTween.transform.GetChild(0).Find("CrossBtn").gameObject;
        bannerSprite = bannerTween.transform.GetChild(0).Find("Sprite").GetComponent<UISprite>();
        bannerLabel = bannerTween.transform.GetChild(0).Find("Label").GetComponent<UILabel>();
#region 按钮绑定
        // Signing stays off until the first tap on the signature.
        canSign = false;
        toolCancelBoxCollider = toolCancelBtn.GetComponent<BoxCollider>();
        funcScript = InitSingleButton(camMovBtn);
        funcScript.OnClick = new ButtonBase.OperateButtonDelegate(OnCamMovBtnClick);
        funcScript.Init();
        funcScript = InitSingleButton(bannerTween.transform.GetChild(0).gameObject);
        funcScript.OnClick = OnBannerBtnClick;
        funcScript.Init();
        funcScript = InitSingleButton(bannerCrossBtn);
        funcScript.OnClick = OnBannerCrossBtnClick;
        funcScript.Init();
        // Tutorial levels hide the four aid buttons and never bind them. Real levels bind each
        // button and its plus badge to the same handler, so tapping either opens that aid.
        if (DataManager.Instance.curLevelIndex < 0)
        {
            bloodBagBtnSprite.gameObject.SetActiveRecursively(false);
            adrenalineBtnSprite.gameObject.SetActiveRecursively(false);
            superStypicBtnSprite.gameObject.SetActiveRecursively(false);
            expertBtnSprite.gameObject.SetActiveRecursively(false);
        }
        else
        {
            funcScript = InitSingleButton(bloodBagBtnSprite.gameObject);
            funcScript.OnClick = OnBloodBagBtnClick;
            funcScript.Init();
            funcScript = InitSingleButton(bloodBagPlus);
            funcScript.OnClick = OnBloodBagBtnClick;
            funcScript.Init();
            funcScript = InitSingleButton(adrenalineBtnSprite.gameObject);
            funcScript.OnClick = OnAdrenalineBtnClick;
            funcScript.Init();
            funcScript = InitSingleButton(adrenalinePlus);
            funcScript.OnClick = OnAdrenalineBtnClick;
            funcScript.Init();
            funcScript = InitSingleButton(superStypicBtnSprite.gameObject);
            funcScript.OnClick = OnSuperStypicBtnClick;
            funcScript.Init();
            funcScript = InitSingleButton(superStypicPlus);
            funcScript.OnClick = OnSuperStypicBtnClick;
            funcScript.Init();
            funcScript = InitSingleButton(expertBtnSprite.gameObject);
            funcScript.OnClick = OnExpertBtnClick;
            funcScript.Init();
            funcScript = InitSingleButton(expertPlus);
            funcScript.OnClick = OnExpertBtnClick;
            funcScript.Init();
            UpdateAidBtnState();
        }
        funcScript = InitSingleButton(nurse);
        funcScript.OnClick = OnNurseBtnClick;
        funcScript.Init();
        // All aid highlights start cleared.
        SetAidBtnState(AidType.Null);
        // The use button reports presses through OnPress rather than OnClick, so holding it can be
        // tracked.
        toolUsedBtnScript = InitSingleButton(toolUsedBtn);
        toolUsedBtnScript.OnPress = OnToolUseBtnClick;
        toolUsedBtnScript.Init(false, false, true);
        funcScript = InitSingleButton(pauseBtn);
        funcScript.OnClick = OnPauseBtnClick;
        funcScript.Init(true, true, true);
        // Level -3 binds the tool-cancel button but switches its collider off; CamBack turns it
        // back on.
        if (DataManager.Instance.curLevelIndex == -3)
        {
            // 暂时关闭工具箱按钮的碰撞器
            funcScript = InitSingleButton(toolCancelBtn);
            funcScript.OnClick = OnToolCancelBtnClick;
            funcScript.Init();
            toolCancelBoxCollider.enabled = false;
        }
        // Only real levels get the shop, close-case, energy and money buttons.
        if (DataManager.Instance.curLevelIndex > -1)
        {
            funcScript = InitSingleButton(toolCancelBtn);
            funcScript.OnClick = OnToolCancelBtnClick;
            funcScript.Init();
            funcScript = InitSingleButton(shopBtn);
            funcScript.OnClick = OnShopBtnClick;
            funcScript.Init(true, true, true);
            funcScript = InitSingleButton(profileCrossBtn);
            funcScript.OnClick = OnProfileCrossBtnClick;
            funcScript.Init();
            funcScript = InitSingleButton(energyBtn);
            funcScript.OnClick = OnEnergyBtnClick;
            funcScript.Init(true, true, true);
            funcScript = InitSingleButton(moneyBtn);
            funcScript.OnClick = OnCashBtnClick;
            funcScript.Init(true, true, true);
        }
        // The case button exists on levels above -4, and the signature on all of those except -2.
        if (DataManager.Instance.curLevelIndex > -4)
        {
            funcScript = InitSingleButton(caseBtn);
            funcScript.OnClick = OnCaseBtnClick;
            funcScript.Init(true, true, true);
            if (DataManager.Instance.curLevelIndex != -2)
            {
                funcScript = InitSingleButton(signName);
                funcScript.OnClick = OnSignNameClick;
                funcScript.Init();
            }
        }
#endregion
        // Both lists are emptied here; SetToolName fills them later. A lastBtnIndex of -1 means no
        // tool button is selected.
        if (btnSpriteList == null)
        {
            btnSpriteList = new List<UISprite>();
        }
        else
        {
            btnSpriteList.Clear();
        }
        if (btnFuncList == null)
        {
            btnFuncList = new List<ButtonBase>();
        }
        else
        {
            btnFuncList.Clear();
        }
        lastBtnIndex = -1;
        profileTweenScale = profile.GetComponent<TweenScale>();
        profileTweenPos = profile.GetComponent<TweenPosition>();
        // Puts the CT game and the case sheet in their closed state. OnProfileCrossBtnClick does
        // nothing when the sheet is already inactive.
        StopCTBedGame();
        OnProfileCrossBtnClick(funcScript);
        completePercentGo.SetActiveRecursively(false);
        // The CT room hides the arrow, the camera button and the current-tool box, shows the
        // timing bar and moves the case button to (198, 238).
        if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.CTRoom)
        {
            // CT 场景下 关闭主场景显示 显示CT游戏所需按钮
            arrowScript.gameObject.SetActiveRecursively(false);
            camMovBtn.SetActiveRecursively(false);
            selectedTool.transform.parent.gameObject.SetActiveRecursively(false);
            bedSpeedSlider.transform.parent.gameObject.SetActiveRecursively(true);
            caseBtn.transform.localPosition = new Vector3(198, 238f, 0);
            b_CTBedGameFail = false;
        }
        else
        {
            // Outside the CT room the camera button starts greyed out and the timing bar is
            // hidden.
            camMovBtnBase = camMovBtn.GetComponent<ButtonBase>();
            camMovBtnSprite = camMovBtn.GetComponent<UISprite>();
            camMovBtnPlusSprite = camMovBtn.transform.GetChild(0).gameObject.GetComponent<UISprite>();
            bedSpeedSlider.transform.parent.gameObject.SetActiveRecursively(false);
            DisableCamMovBtn();
        }
        UISprite ctGameTarSprite = CTGameTarArea.GetComponent<UISprite>();
        if (DataManager.Instance.curLevelIndex >= 0)
        {
            int minHeight = 0;
            int levelIndex = DataManager.Instance.curLevelIndex;
            // The CT target shrinks as levels go up. The level is clamped to 1..17 and the height
            // is (1-(L-1)/16)*156 + 64, so level 1 (and level 0) gives 220, level 9 gives 142 and
            // level 17 gives 64.
            levelIndex = Mathf.Clamp(levelIndex, 1, 17);
            ctGameTarSprite.height = (int)((1 - (levelIndex - 1) * 1.0f / 16) * (200 - 44)) + 64;
            // Until the AED tutorial has been seen, levels outside the CT room use a fixed 100 for
            // this height.
            if (!DataManager.Instance.HasShowChuChanTutorial && OperationCamMov.Instance.curScence != OperationCamMov.ScenceName.CTRoom)
            {
                ctGameTarSprite.height = 100;
            }
        }
        else
        {
            // Tutorial levels use the widest target and reset its y to 0.
            ctGameTarSprite.height = 220;
            ctGameTarSprite.transform.localPosition = Vector3.right * ctGameTarSprite.transform.localPosition.x;
        }
        // Half the target height is kept as the hit tolerance. The amplitude and offset keep the
        // target's far edge within 132 of the centre. For a height of 142: half is 71, amplitude
        // is min(50, 61) = 50, offset is 11, and the swing covers -39 to 61.
        CTGameTarAreaHeight = CTGameTarArea.GetComponent<UISprite>().height / 2;
        ctGameAmplitude = Mathf.Min(50, 132 - CTGameTarAreaHeight);
        ctGameOffset = 132 - CTGameTarAreaHeight - ctGameAmplitude;
        CTGameTarArea.transform.localPosition = Vector3.right * (ctGameAmplitude + ctGameOffset);
        // The battlefield hospital counts down from the level's time limit in seconds times 1000.
        // Other scenes resume from milliSecPast.
        if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.BattlefiledHospital)
        {
            milliSecFromStart = DataManager.Instance.levelTimeList[DataManager.Instance.curLevelIndex] * 1000;
        }
        else
        {
            milliSecFromStart = DataManager.Instance.milliSecPast;
        }
        // On real levels, opening any panel pauses the clock and closing one restarts it.
        // OnDisable removes both handlers.
        if (DataManager.Instance.curLevelIndex >= 0)
        {
            UIManager.Instance.OnGeneratePanel += PauseTimer;
            UIManager.Instance.OnDisablePanel += StartTimer;
        }
        DataManager.Instance.OnCashChange += OnCashChange;
        DataManager.Instance.OnEnergyChange += OnEnergyChange;
        // Energy is shown against its cap of 8.
        energyNumLabel.text = DataManager.Instance.EnergyNum.ToString() + "/" + 8.ToString();
        cashLabel.text = DataManager.Instance.CashNum.ToString();
        // Tutorial levels draw the clock and health once, then pause the clock; real levels start
        // it.
        if (DataManager.Instance.curLevelIndex < 0)
        {
            SetTimeFromStart();
            DisplayCurHealth();
            SinglePauseTimer();
        }
        else
        {
            StartTimer();
        }
        arrowBoxCollider = arrowScript.gameObject.GetComponent<BoxCollider>();
        // Signing is allowed on opening only on tutorial levels; real levels need
        // SetSignNameState(true).
        SetSignNameState(DataManager.Instance.curLevelIndex < 0);
    }

    void OnBloodBagBtnClick(ButtonBase btnBase)
    {
        // Aid buttons are ignored while input is locked, while the case sheet is open or while the
        // AED tutorial is running.
        if (!canResponse || profile.active || DataManager.Instance.isShowAEDTutorial)
        {
            return;
        }
        // The aids use toolIndex 102 to 104, so any value above 100 means an aid is already in
        // hand and another cannot be picked.
        if (SelectTool.Instance.toolIndex > 100)
        {
            return;
        }
        if (isObserving || DataManager.Instance.curLevelIndex < 0)
        {
            return;
        }
        // With no blood bags, the click opens the shop with the blood-bag award, except during the
        // blood-bag tutorial.
        if (DataManager.Instance.GetToolNum(DataManager.ShopToolType.BloodBag) < 1 && !DataManager.Instance.isShowBloodBagTutorial)
        {
            OnShopBtnClick(btnBase, Platform.AwardType.BloodBag);
            return;
        }
        // In the normal scene the camera rig's "Brake" animation is stopped and sampled at time 0,
        // which puts the rig back at the clip's first frame.
        if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.Normal)
        {
            SelectTool.Instance.mainCamera.transform.parent.gameObject.animation.Stop();
            SelectTool.Instance.mainCamera.transform.parent.gameObject.animation["Brake"].time = 0;
            SelectTool.Instance.mainCamera.transform.parent.gameObject.animation.Sample();
        }
        if (DataManager.Instance.isShowBloodBagTutorial && UITutorial.Instance != null)
        {
            UITutorial.Instance.OnBloodBagTutorialEnd();
        }
        // The current tool is cancelled first, which also clears highlights and destroys any held
        // tool; only then is this aid highlighted, created and given index 102.
        OnToolCancelBtnClick();
        SetAidBtnState(AidType.BloodBag);
        if (SelectTool.Instance != null)
        {
            SelectTool.Instance.GenerateSelectedTool("BloodBag");
            SelectTool.Instance.toolIndex = 102;
        }
        toolCancelBtn.transform.parent.gameObject.SetActiveRecursively(true);
        arrowScript.HideToolAuto();
        UpdateAidBtnState();
    }
    public void ShowBleedingAnimaiton()
    {
        // Tween components are added the first time and reused afterwards.
        if (bleedingTweenPos == null)
        {
            bleedingTweenPos = loseHealth.transform.parent.gameObject.AddComponent<TweenPosition>();
        }
        if (bleedingTweenScale == null)
        {
            bleedingTweenScale = loseHealth.transform.parent.gameObject.AddComponent<TweenScale>();
        }
        // Pops the bleed-rate group to (0, -86) at 1.5x scale over 0.3 s. StopBleedingAnimation
        // returns it after one second.
        bleedingTweenPos.from = bleedingTweenPos.transform.localPosition;
        bleedingTweenPos.to = new Vector3(0, -86, 0);
        bleedingTweenPos.duration = 0.3f;
        bleedingTweenPos.ResetToBeginning();
        bleedingTweenScale.from = bleedingTweenScale.transform.localScale;
        bleedingTweenScale.to = Vector3.one * 1.5f;
        bleedingTweenScale.duration = 0.3f;
        bleedingTweenScale.ResetToBeginning();
        bleedingTweenScale.PlayForward();
        bleedingTweenPos.PlayForward();
        StartCoroutine(StopBleedingAnimation());
    }
    IEnumerator StopBleedingAnimation()
    {
        // Returns the group to (177, -25) at normal scale, tweening from wherever it currently is.
        yield return new WaitForSeconds(1f);
        if (bleedingTweenScale != null && bleedingTweenPos != null)
        {
            bleedingTweenPos.from = bleedingTweenPos.transform.localPosition;
            bleedingTweenPos.to = new Vector3(177, -25, 0);
            bleedingTweenPos.duration = 0.3f;
            bleedingTweenPos.ResetToBeginning();
            bleedingTweenScale.from = bleedingTweenScale.transform.localScale;
            bleedingTweenScale.to = Vector3.one;
            bleedingTweenScale.duration = 0.3f;
            bleedingTweenScale.ResetToBeginning();
            bleedingTweenScale.PlayForward();
            bleedingTweenPos.PlayForward();
        }
    }
    public void ShowHpSliderAnimation()
    {
        if (sliderTweenPos == null)
        {
            sliderTweenPos = hpSlider.gameObject.AddComponent<TweenPosition>();
        }
        if (sliderTweenScale == null)
        {
            sliderTweenScale = hpSlider.gameObject.AddComponent<TweenScale>();
        }
        // Pops the health slider to (13, -50) at 1.2x scale. After 1.5 s, StopHPSliderAnimation
        // tweens it back to (13, -27) at normal scale.
        sliderTweenPos.from = sliderTweenPos.transform.localPosition;
        sliderTweenPos.to = new Vector3(13, -50, 0);
        sliderTweenPos.duration = 0.3f;
        sliderTweenPos.ResetToBeginning();
        sliderTweenScale.from = sliderTweenScale.transform.localScale;
        sliderTweenScale.to = Vector3.one * 1.2f;
        sliderTweenScale.duration = 0.3f;
        sliderTweenScale.ResetToBeginning();
        sliderTweenPos.PlayForward();
        sliderTweenScale.PlayForward();
        StartCoroutine(StopHPSliderAnimation());
    }
    IEnumerator StopHPSliderAnimation()
    {
        yield return new WaitForSeconds(1.5f);
        if (sliderTweenPos != null && sliderTweenScale != null)
        {
            sliderTweenPos.to = new Vector3(13, -27, 0);
            sliderTweenPos.from = sliderTweenPos.transform.localPosition;
            sliderTweenPos.duration = 0.3f;
            sliderTweenPos.ResetToBeginning();
            sliderTweenScale.to = Vector3.one;
            sliderTweenScale.from = sliderTweenScale.transform.localScale;
            sliderTweenScale.duration = 0.3f;
            sliderTweenScale.ResetToBeginning();
            sliderTweenPos.PlayForward();
            sliderTweenScale.PlayForward();
        }
    }
    void OnAdrenalineBtnClick(ButtonBase btnBase)
    {
        if (!canResponse || profile.active || DataManager.Instance.isShowAEDTutorial)
        {
            return;
        }
        if (SelectTool.Instance.toolIndex > 100)
        {
            return;
        }
        if (isObserving || DataManager.Instance.curLevelIndex < 0)
        {
            return;
        }
        // With no adrenaline, the click opens the shop, unless the tutorial is waiting at its
        // SelectAdrenaline step.
        if (DataManager.Instance.GetToolNum(DataManager.ShopToolType.NeedleB) < 1)
        {
            if (UITutorial.Instance == null || (UITutorial.Instance != null && UITutorial.Instance.curTutorialStep != UITutorial.TutorialStep.SelectAdrenaline))
            {
                OnShopBtnClick(btnBase, Platform.AwardType.Adrenaline);
                return;
            }
        }
        if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.Normal)
        {
            SelectTool.Instance.mainCamera.transform.parent.gameObject.animation.Stop();
            SelectTool.Instance.mainCamera.transform.parent.gameObject.animation["Brake"].time = 0;
            SelectTool.Instance.mainCamera.transform.parent.gameObject.animation.Sample();
        }
        OnToolCancelBtnClick();
        SetAidBtnState(AidType.Adrenaline);
        if (SelectTool.Instance != null)
        {
            SelectTool.Instance.GenerateSelectedTool("Adrenaline");
            // Adrenaline takes aid index 103.
            SelectTool.Instance.toolIndex = 103;
        }
        toolCancelBtn.transform.parent.gameObject.SetActiveRecursively(true);
        arrowScript.HideToolAuto();
        UpdateAidBtnState();
    }

    void OnSuperStypicBtnClick(ButtonBase btnBase)
    {
        if (!canResponse || profile.active || DataManager.Instance.isShowAEDTutorial)
        {
            return;
        }
        if (SelectTool.Instance.toolIndex > 100)
        {
            return;
        }
        if (isObserving || DataManager.Instance.curLevelIndex < 0)
        {
            return;
        }
        // With no super styptic, the click opens the shop, unless the tutorial is at its
        // SuperStypicSelect step.
        if (DataManager.Instance.GetToolNum(DataManager.ShopToolType.SuperStyptic) < 1)
        {
            if (UITutorial.Instance == null || (UITutorial.Instance != null && UITutorial.Instance.curTutorialStep != UITutorial.TutorialStep.SuperStypicSelect))
            {
                OnShopBtnClick(btnBase, Platform.AwardType.SuperStypic);
                return;
            }
        }
        if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.Normal)
        {
            SelectTool.Instance.mainCamera.transform.parent.gameObject.animation.Stop();
            SelectTool.Instance.mainCamera.transform.parent.gameObject.animation["Brake"].time = 0;
            SelectTool.Instance.mainCamera.transform.parent.gameObject.animation.Sample();
        }
        OnToolCancelBtnClick();
        SetAidBtnState(AidType.SuperStypic);

        if (SelectTool.Instance != null)
        {
            SelectTool.Instance.GenerateSelectedTool("SuperStypic");
            // Super styptic takes aid index 104.
            SelectTool.Instance.toolIndex = 104;
        }
        toolCancelBtn.transform.parent.gameObject.SetActiveRecursively(true);
        arrowScript.HideToolAuto();
        UpdateAidBtnState();
    }
    void OnExpertBtnClick(ButtonBase btnBase)
    {
        if (!canResponse || profile.active || DataManager.Instance.isShowAEDTutorial)
        {
            return;
        }
        if (SelectTool.Instance.toolIndex > 100)
        {
            return;
        }
        if (isObserving || DataManager.Instance.curLevelIndex < 0)
        {
            return;
        }
        // With no expert aid, the click opens the shop, unless the tutorial is at its ExpertStart
        // step.
        if (DataManager.Instance.GetToolNum(DataManager.ShopToolType.Expert) < 1)
        {
            if (UITutorial.Instance == null || (UITutorial.Instance != null && UITutorial.Instance.curTutorialStep != UITutorial.TutorialStep.ExpertStart))
            {
                OnShopBtnClick(btnBase, Platform.AwardType.Expert);
                return;
            }
        }
        HideAdvice();
        if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.Normal)
        {
            SelectTool.Instance.mainCamera.transform.parent.gameObject.animation.Stop();
            SelectTool.Instance.mainCamera.transform.parent.gameObject.animation["Brake"].time = 0;
            SelectTool.Instance.mainCamera.transform.parent.gameObject.animation.Sample();
        }
        // Using the expert moves the advice on to step 5 on levels 4 and 9, and to step 4 on
        // levels 5 to 8.
        if (DataManager.Instance.curLevelIndex == 4 || DataManager.Instance.curLevelIndex == 9)
        {
            adviceIndex = 5;
        }
        if (DataManager.Instance.curLevelIndex >= 5 && DataManager.Instance.curLevelIndex <= 8)
        {
            adviceIndex = 4;
        }
        OnToolCancelBtnClick();
        isExpertOperate = true;
        // An Expert component is added on first use and reused after that.
        expertScript = transform.GetComponent<Expert>();
        if (expertScript == null)
        {
            expertScript = gameObject.AddComponent<Expert>();
        }
        expertScript.ToolBegin();
        SetAidBtnState(AidType.Expert);
        toolCancelBtn.transform.parent.gameObject.SetActiveRecursively(true);
        arrowScript.HideToolAuto();
        hasUsedExpert = true;
        UpdateAidBtnState();
    }
    public void UpdateAidBtnState()
    {
        // Tutorial levels have no aid buttons. Hidden aid buttons are not refreshed either.
        if (DataManager.Instance.curLevelIndex < 0)
        {
            return;
        }
        if (!bloodBagBtnSprite.gameObject.active)
        {
            return;
        }
        #region BloodBag
        // An owned count shows as, for example, "x3". During that item's tutorial with none owned,
        // the label stays visible but blank. With none owned and no tutorial, the plus badge
        // replaces the label and the highlight is reset.
        int tempNum = DataManager.Instance.GetToolNum(DataManager.ShopToolType.BloodBag);
        if (tempNum > 0 || DataManager.Instance.isShowBloodBagTutorial)
        {
            bloodBagNumLabel.gameObject.active = true;
            if (tempNum > 0)
            {
                bloodBagNumLabel.text = "x" + tempNum;
            }
            else
            {
                bloodBagNumLabel.text = string.Empty;
            }
            bloodBagPlus.active = false;
        }
        else
        {
            bloodBagBtnSprite.spriteName = OriToolBtnSpriteName;
            bloodBagNumLabel.gameObject.active = false;
            bloodBagPlus.active = true;
        }
        #endregion
        #region Adrenaline
        tempNum = DataManager.Instance.GetToolNum(DataManager.ShopToolType.NeedleB);
        if (tempNum > 0 || DataManager.Instance.isShowAdrenalineTutorial)
        {
            adrenalineNumLabel.gameObject.active = true;
            if (tempNum > 0)
            {
                adrenalineNumLabel.text = "x" + tempNum;
            }
            else
            {
                adrenalineNumLabel.text = string.Empty;
            }
            adrenalinePlus.active = false;
        }
        else
        {
            adrenalineBtnSprite.spriteName = OriToolBtnSpriteName;
            adrenalineNumLabel.gameObject.active = false;
            adrenalinePlus.active = true;
        }
        #endregion
        #region SuperStypic
        tempNum = DataManager.Instance.GetToolNum(DataManager.ShopToolType.SuperStyptic);
        if (tempNum > 0 || DataManager.Instance.isShowSuperStypicTutorial)
        {
            superStypicNumLabel.gameObject.active = true;
            if (tempNum > 0)
            {
                superStypicNumLabel.text = "x" + tempNum;
            }
            else
            {
                superStypicNumLabel.text = string.Empty;
            }
            superStypicPlus.active = false;
        }
        else
        {
            superStypicBtnSprite.spriteName = OriToolBtnSpriteName;
            superStypicNumLabel.gameObject.active = false;
            superStypicPlus.active = true;
        }
        #endregion
        #region Expert
        tempNum = DataManager.Instance.GetToolNum(DataManager.ShopToolType.Expert);
        if (tempNum > 0 || DataManager.Instance.isShowExpertTutorial)
        {
            expertNumLabel.gameObject.active = true;
            if (tempNum > 0)
            {
                expertNumLabel.text = "x" + tempNum;
            }
            else
            {
                expertNumLabel.text = string.Empty;
            }
            expertPlus.active = false;
        }
        else
        {
            expertBtnSprite.spriteName = OriToolBtnSpriteName;
            expertNumLabel.gameObject.active = false;
            expertPlus.active = true;
        }
        #endregion
    }
    /// <summary>
    /// 禁用专家按钮
    /// </summary>
    public void DisableExpertBtn()
    {
        // Greys the expert button to 40% and switches its collider off, so it takes no more taps.
        Color col = new Color(0.4f, 0.4f, 0.4f, 1);
        expertBtnSprite.color = col;
        expertNumLabel.color = col;
        expertPlus.active = false;
        expertBtnSprite.gameObject.GetComponent<BoxCollider>().enabled = false;
        expertBtnSprite.transform.GetChild(0).GetComponent<UISprite>().color = col;
    }
    public void SetAidBtnState(AidType type)
    {
        // All four aids go back to the normal sprite first, so at most one is highlighted. The
        // chosen aid is highlighted only when at least one is owned.
        bloodBagBtnSprite.spriteName = OriToolBtnSpriteName;
        adrenalineBtnSprite.spriteName = OriToolBtnSpriteName;
        superStypicBtnSprite.spriteName = OriToolBtnSpriteName;
        expertBtnSprite.spriteName = OriToolBtnSpriteName;
        switch (type)
        {
            case AidType.BloodBag:
                if (DataManager.Instance.GetToolNum(DataManager.ShopToolType.BloodBag) > 0)
                {
                    bloodBagBtnSprite.spriteName = AidBtnSelectedSprite;
                }
                break;
            case AidType.Adrenaline:
                if (DataManager.Instance.GetToolNum(DataManager.ShopToolType.NeedleB) > 0)
                {
                    adrenalineBtnSprite.spriteName = AidBtnSelectedSprite;
                }
                break;
            case AidType.SuperStypic:
                if (DataManager.Instance.GetToolNum(DataManager.ShopToolType.SuperStyptic) > 0)
                {
                    superStypicBtnSprite.spriteName = AidBtnSelectedSprite;
                }
                break;
            case AidType.Expert:
                if (DataManager.Instance.GetToolNum(DataManager.ShopToolType.Expert) > 0)
                {
                    expertBtnSprite.spriteName = AidBtnSelectedSprite;
                }
                break;
            default:
                break;
        }
    }

    void OnDisable()
    {
        // Removes the timer handlers only on real levels, which is where InitAllButton added them.
        if (DataManager.Instance != null && DataManager.Instance.curLevelIndex >= 0)
        {
            UIManager.Instance.OnGeneratePanel -= PauseTimer;
            UIManager.Instance.OnDisablePanel -= StartTimer;
        }
        if (DataManager.Instance != null)
        {
            DataManager.Instance.OnCashChange -= OnCashChange;
            DataManager.Instance.OnEnergyChange -= OnEnergyChange;
            UIManager.Instance.OnGeneratePanel -= OnGeneratePanel;
            UIManager.Instance.OnDisablePanel -= OnDisablePanel;
        }
        // Clears the static reference so a later panel's Awake can claim it.
        Instance = null;
    }
    public void SinglePauseTimer()
    {
        // These four switch the clock or the drain alone; PauseTimer and StartTimer also change
        // canTimerWork.
        b_SinglerTimer = false;
    }
    public void SingleStartTimer()
    {
        b_SinglerTimer = true;
    }
    public void SinglePauseBleeding()
    {
        b_SingleBleeding = false;
    }
    public void SingleStartBleeding()
    {
        b_SingleBleeding = true;
    }
    /// <summary>
    /// 打开商店
    /// </summary>
    /// <param name="btnBase"></param>
    /// <param name="awardType"></param>
    void OnShopBtnClick(ButtonBase btnBase, Platform.AwardType awardType)
    {
        if (!canResponse)
        {
            return;
        }
        // Stores the award type for a rewarded video before opening the shop. The plain shop
        // button below always stores BloodBag.
        Platform.vedioAward = awardType;
        OnToolCancelBtnClick();
        arrowScript.HideToolAuto();
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Shop);
        OnProfileCrossBtnClick(btnBase);
    }
    void OnShopBtnClick(ButtonBase btnBase)
    {
        if (!canResponse)
        {
            return;
        }
        Platform.vedioAward = Platform.AwardType.BloodBag;
        OnToolCancelBtnClick();
        arrowScript.HideToolAuto();
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Shop);
        OnProfileCrossBtnClick(btnBase);
    }
    /// <summary>
    /// 禁用工具选择按钮
    /// </summary>
    /// <param name="index"></param>
    public void DisableSelectToolBtn(int index)
    {
        // Out-of-range indexes are ignored. A disabled button is drawn at 50% grey, and if it
        // holds the current selection the tool is cancelled.
        if (index < 0 || index >= btnSpriteList.Count)
        {
            return;
        }
        float val = 0.5f;
        Color col = new Color(val, val, val, 1);
        btnSpriteList[index].color = col;
        btnLabelList[index].color = col;
        btnFuncList[index].isActive = false;
        if (index == lastBtnIndex)
        {
            OnToolCancelBtnClick(btnFuncList[0]);
        }
    }
    /// <summary>
    /// 激活工具选则按钮
    /// </summary>
    /// <param name="index"></param>
    public void EnableSelectToolBtn(int index)
    {
        if (index < 0 || index >= btnSpriteList.Count)
        {
            return;
        }
        // Restores full colour and input for that tool button.
        btnSpriteList[index].color = Color.white;
        btnLabelList[index].color = Color.white;
        btnFuncList[index].isActive = true;
    }
    /// <summary>
    /// 点击选择不同工具的功能
    /// </summary>
    /// <param name="btnBase"></param>
    void OnSelectToolBtnClick(ButtonBase btnBase)
    {
        Vector3 pos = Vector3.zero;
        // Picking a tool clears any aid highlight and shows the tool-box group.
        SetAidBtnState(AidType.Null);
        toolCancelBtn.transform.parent.gameObject.SetActiveRecursively(true);
        // The selected button is marked by moving it 8 units right; the previous one goes back to
        // x = 0.
        if (lastBtnIndex < 0)
        {
            lastBtnIndex = btnBase.index;
        }
        else
        {
            btnSpriteList[lastBtnIndex].spriteName = OriToolBtnSpriteName;
            pos = btnSpriteList[lastBtnIndex].transform.localPosition;
            pos.x = 0;
            btnSpriteList[lastBtnIndex].transform.localPosition = pos;
        }
        pos = btnSpriteList[btnBase.index].transform.localPosition;
        pos.x = 8;
        btnSpriteList[btnBase.index].transform.localPosition = pos;
        lastBtnIndex = btnBase.index;

        if (SelectTool.Instance != null)
        {
            // Sets the ToolIndex property on SelectTool, not the toolIndex field the aid handlers
            // write.
            SelectTool.Instance.ToolIndex = btnBase.index;
            SendFlurryInfo(btnBase.index);
        }
        if (sbTutorial != null)
        {
            sbTutorial.isShown = false;
        }
        arrowScript.HideToolAuto();
    }
    private void SendFlurryInfo(int buttonIndex)
    {
        // Only tutorial levels -4 and -3 report tool picks, mapping the button order to tutorial
        // step names.
        if (DataManager.Instance.curLevelIndex == -4)
        {
            switch (buttonIndex)
            {
                case 0:
                    Platform.Flurry_TutorialStep("Opt_Forceps");
                    break;
                case 1:
                    Platform.Flurry_TutorialStep("Opt_Narcosis");
                    break;
                case 2:
                    Platform.Flurry_TutorialStep("Opt_Scalpel");
                    break;
                case 3:
                    Platform.Flurry_TutorialStep("Opt_Retractor");
                    break;
                default:
                    break;
            }
        }
        else if (DataManager.Instance.curLevelIndex == -3)
        {
            switch (buttonIndex)
            {
                case 0:
                    Platform.Flurry_TutorialStep("Opt_Hammer");
                    break;
                case 1:
                    Platform.Flurry_TutorialStep("Opt_Laser");
                    break;
                case 2:
                    Platform.Flurry_TutorialStep("Opt_Styptic");
                    break;
                case 3:
                    Platform.Flurry_TutorialStep("Opt_Heart");
                    break;
                case 4:
                    Platform.Flurry_TutorialStep("Opt_Needle");
                    break;
                case 5:
                    Platform.Flurry_TutorialStep("Opt_Gauze");
                    break;
            }
        }
    }
    public void OnProfileCrossBtnClick(ButtonBase btnBase = null)
    {
        // Does nothing when the case sheet is already closed.
        if (!profile.active)
        {
			return;
		}
        EnableToolCamera();
        // The clock resumes only while input is allowed.
        if (canResponse)
        {
            StartTimer();
        }
        profile.SetActiveRecursively(false);
        // On level 0, the two-finger advice shows once, the first time the case closes with no
        // other panel open.
        if (UIManager.Instance.panelList.Count == 0 && DataManager.Instance.curLevelIndex == 0 && !hasShownTwoFinger)
        {
            sbTutorial.ShowAdvice(0, true, (int)UISBTutorial.AdviceType.CancelRotation, true);
            hasShownTwoFinger = true;
        }
    }
    void DisableToolCamera()
    {
        // The tool camera is switched through SelectTool, and only when SelectTool exists.
        if (SelectTool.Instance != null)
        {
            SelectTool.Instance.toolCamera.enabled = false;
        }
    }
    void EnableToolCamera()
    {
        if (SelectTool.Instance != null)
        {
            SelectTool.Instance.toolCamera.enabled = true;
        }
    }
    public void OnCaseBtnClick(ButtonBase btnBase = null)
    {
        if (!canResponse)
        {
            return;
        }
        // Clears the red hint and stops the button pulse. The sign collider enabled here is set
        // again further down from isSignActive.
        caseResArea.active = false;
        signBoxCollider.enabled = true;
        StopCaseBtnTweenScale();
        if (UITutorial.Instance != null)
        {
            UITutorial.Instance.HideGesture();
        }

        // Level -3 opens the case only after the suture step. It then raises the case panel to
        // depth 99 above a disable depth of 98 so only the case responds, marks the key step done
        // and hides the case button and the sign's first child.
        if (DataManager.Instance.curLevelIndex == -3)
        {
            if (UITutorial.Instance.curTutorialStep != UITutorial.TutorialStep.SurtureFinish)
            {
                return;
            }
            arrowScript.gameObject.active = false;
            UITutorial.Instance.ShowHighLightBtn(UITutorial.DisplayBtnType.Case, UITutorial.GestureType.Click);
            UITutorial.Instance.HideNurseLabel();
            Vector3 worldPos = new Vector3(20, -20, 0);
            UITutorial.Instance.SetClickGesture(worldPos, gestureColor, signName);

            UITutorial.Instance.backBtn.active = false;
            UIPanel profilePanel = profile.GetComponent<UIPanel>();
            profilePanel.depth = 99;
            UIManager.Instance.SetDisableDepth(98);
            Platform.Flurry_TutorialStep("SignName");
            DataManager.Instance.isKeyStepFinish = true;
            btnBase.gameObject.active = false;
            signName.transform.GetChild(0).gameObject.active = false;
        }
        else if (DataManager.Instance.curLevelIndex == -2)
        {
            // 判断教程关卡并且没有完成CT游戏
            if (UITutorial.Instance.curTutorialStep != UITutorial.TutorialStep.CTResult)
            {
                return;
            }
            if (DataManager.Instance.curLevelIndex == -2 && b_CTBedGameFail)
            {
                UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.CTFail);
                Platform.Flurry_TutorialStep("CT_Fail");
            }
            else
            {
                UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.CTResult);
                Platform.Flurry_TutorialStep("CT_Finish");
            }
        }
        // The tool camera goes off and the clock pauses even when the sheet is already open; the
        // rest runs only when opening.
        DisableToolCamera();
        PauseTimer();
        if (caseBtn.animation.isPlaying)
        {
            caseBtn.animation.Stop();
        }
        if (profile.active)
        {
            return;
        }
        arrowScript.HideToolAuto();
        profile.SetActiveRecursively(true);
        // winCTGame and finishCTGame are set true whenever the sheet opens from here.
        DataManager.Instance.winCTGame = true;
        DataManager.Instance.finishCTGame = true;
        ctBody.spriteName = "ct_beijing";
        ctBody.transform.GetChild(0).gameObject.SetActiveRecursively(true);
        TweenScale caseBtnScale = caseBtn.GetComponent<TweenScale>();
        // With both ends at 1, the button stays at normal size even if its ping-pong tween keeps
        // running.
        caseBtnScale.from = Vector3.one;
        caseBtnScale.to = Vector3.one;
        caseBtnScale.ResetToBeginning();
        signBoxCollider.enabled = isSignActive;
        signName.transform.GetChild(0).gameObject.active = !isSignActive;
        // The sheet pops in from 0.8x to full size over 0.2 s.
        profileTweenScale.from = Vector3.one * 0.8f;
        profileTweenScale.to = Vector3.one;
        profileTweenScale.duration = 0.2f;
        profileTweenScale.ResetToBeginning();
        profileTweenScale.PlayForward();
    }
    /// <summary>
    /// 处理点击返回键事件
    /// </summary>
    protected override void OnEscapeKeyBtnClick()
    {
        // Escape is ignored on tutorial levels, while input is locked, or while either tutorial
        // panel exists.
        if (!canResponse || DataManager.Instance.curLevelIndex < 0)
        {
            return;
        }
        if (UITutorial.Instance != null || sbTutorial != null)
        {
            return;
        }
        // 判断是否处于CT场景 & CT游戏结束 & 签名页面开启时，此时返回键关闭病历面板
        if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.CTRoom && DataManager.Instance.winCTGame && DataManager.Instance.finishCTGame && profile.active)
        {
            OnProfileCrossBtnClick(null);
            return;
        }
        OnPauseBtnClick();
    }
    public void PauseTimer()
    {
        // PauseTimer and StartTimer switch both flags, so health display and clock stop and start
        // together.
        canTimerWork = false;
        SinglePauseTimer();
    }
    public void StartTimer()
    {
        canTimerWork = true;
        SingleStartTimer();
    }
    void OnPauseBtnClick(ButtonBase btnBase = null)
    {
        if (!canResponse)
        {
            return;
        }
        // Cancels the held tool first, then freezes game time. Coroutines waiting with
        // WaitForSeconds and all Time.deltaTime code stop until the time scale is restored.
        OnToolCancelBtnClick();
        Time.timeScale = 0;
        oldTimerState = canTimerWork;
        PauseTimer();
        Platform.Flurry_LevelPause(DataManager.Instance.curLevelIndex);
        if (DataManager.Instance.curLevelIndex < 0)
        {
            // On tutorial levels the tutorial panel is dropped to depth 1 below the pause panel.
            UITutorial.Instance.Depth = 1;
        }
        arrowScript.HideToolAuto();
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Pause);
        OnProfileCrossBtnClick(btnBase);
    }
    /// <summary>
    /// 取消当前选中按钮
    /// </summary>
    public void OnToolCancelBtnClick(ButtonBase btnBase = null)
    {
        if (!canResponse)
        {
            return;
        }
        SetAidBtnState(AidType.Null);
        // On level 0, when the step-by-step tutorial is at index 13, cancelling rewinds the advice
        // to step 6.
        if (DataManager.Instance.curLevelIndex == 0 && UISBTutorial.Instance != null && UISBTutorial.Instance.curIndex == 13)
        {
            adviceIndex = 6;
        }
        if (lastBtnIndex >= 0)
        {
            Vector3 pos = btnSpriteList[lastBtnIndex].transform.localPosition;
            pos.x = 0;
            btnSpriteList[lastBtnIndex].transform.localPosition = pos;
        }
        // The tool-box group is hidden only while it is still parented under this panel.
        if (toolCancelBtn.transform.parent.parent == transform)
        {
            toolCancelBtn.transform.parent.gameObject.SetActiveRecursively(false);
        }
        selectedTool.spriteName = "nothing";
        // Runs only when a tool is actually held: toolIndex becomes -1, every tool button loses
        // its highlight and the tool object is destroyed.
        if (SelectTool.Instance != null && SelectTool.Instance.curTool != null)
        {
            SelectTool.Instance.toolIndex = -1;
            for (int i = 0; i < btnSpriteList.Count; i++)
            {
                btnSpriteList[i].spriteName = OriToolBtnSpriteName;
            }
            Object.Destroy(SelectTool.Instance.curTool);
            SelectTool.Instance.curTool = null;
        }
    }
    /// <summary>
    /// 禁用摄像机前后左右移动按钮
    /// </summary>
    public void DisableCamMovBtn()
    {
        camMovBtnBase.isActive = false;
        // The button and its badge are greyed to 0.51 and stop taking clicks.
        camMovBtnPlusSprite.color = new Color(0.51f, 0.51f, 0.51f, 1f);
        camMovBtnSprite.color = camMovBtnPlusSprite.color;
    }
    /// <summary>
    /// 激活摄像机前后左右移动按钮
    /// </summary>
    public void EnableCamMovBtn()
    {
        camMovBtnBase.isActive = true;
        camMovBtnPlusSprite.color = Color.white;
        camMovBtnSprite.color = Color.white;
    }
    /// <summary>
    /// 潮汕模式 控制脉动速度
    /// </summary>
    /// <param name="ceof"></param>
    public void SetBedSpeedSlider(float ceof)
    {
        // Fill is clamped to 0..1.
        ceof = Mathf.Clamp01(ceof);
        bedSpeedSlider.fillAmount = ceof;
    }
    public void StartChuChanGame()
    {
        // The sweep starts at 0, moving up, with the bar sprite switched and the bar shown.
        // pushTime of -2 lets the first frame run.
        b_StartChuChanGame = true;
        b_ChuChanGameDir = true;
        AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Electric2);
        bedSpeedSprite.spriteName = "xuetiao";
        f_ChuChanGameCeof = 0;
        pushTime = -2;
        SetBedSpeedSlider(f_ChuChanGameCeof);
        bedSpeedSlider.transform.parent.gameObject.SetActiveRecursively(true);
    }
    public void StopChuChanGame()
    {
        b_StartChuChanGame = false;
        AudioManager.Instance.StopSound(AudioManager.AudioType.S_Electric2);
        if (bedSpeedSprite != null)
        {
            bedSpeedSlider.transform.parent.gameObject.SetActiveRecursively(false);
        }
    }
    void ChuChanGameCtl()
    {
        // 如果距上一次拨动 时间小于1秒，返回
        if (Time.time - pushTime < 1f)
        {
            return;
        }
        AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Electric2);
        // Sweeps at 0.5 per second, so 0 to 1 takes two seconds before bouncing back. The bar
        // shows the cube of the position, so it lingers near 0 and rushes near the top: 0.5 shows
        // 0.125 and 0.9 shows 0.729.
        float ceof = 0.5f;
        if (b_ChuChanGameDir)
        {
            f_ChuChanGameCeof += Time.deltaTime * ceof;
        }
        else
        {
            f_ChuChanGameCeof -= Time.deltaTime * ceof;
        }
        if (f_ChuChanGameCeof > 1f)
        {
            f_ChuChanGameCeof = 1;
            b_ChuChanGameDir = !b_ChuChanGameDir;
        }
        else if (f_ChuChanGameCeof < 0f)
        {
            f_ChuChanGameCeof = 0;
            b_ChuChanGameDir = !b_ChuChanGameDir;
        }
        SetBedSpeedSlider(f_ChuChanGameCeof * f_ChuChanGameCeof * f_ChuChanGameCeof);
        CheckChuChanState();
    }
    /// <summary>
    /// 检查潮汕模式的游戏状态
    /// </summary>
    void CheckChuChanState()
    {
        bool isTouched = false;
        // Only a single new touch counts, and only while the use button is held.
        isTouched = (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began);
        if (isTouched && CanToolUsed)
        {
            AudioManager.Instance.StopSound(AudioManager.AudioType.S_Electric2);
            AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Electric);
            SelectTool.Instance.mainCamera.gameObject.animation.Play("ChuChanShake");
            // The tap time freezes the sweep for one second so the result stays visible. Outside
            // the AED tutorial, the tool is cancelled and the camera is restored after one second.
            pushTime = Time.time;
            ChuChanReward();
            if (!DataManager.Instance.isShowAEDTutorial)
            {
                OnToolCancelBtnClick();
                UpdateAidBtnState();
                StartCoroutine(CamBack());
            }
        }
    }
    IEnumerator CamBack()
    {
        // Restores the camera state saved in oriCamPos, oriCamPosState and oriCamEuler, restarts
        // the drain and re-enables the colliders and the scroll view locked for the AED. It goes
        // through the static Instance rather than this.
        yield return new WaitForSeconds(1.0f);
        Instance.SingleStartBleeding();
        OperationCamMov.Instance.transform.position = oriCamPos;
        OperationCamMov.Instance.isIn = oriCamPosState;
        if (oriCamPosState)
        {
            OperationCamMov.Instance.SetMaskAvalaible();
        }
        OperationCamMov.Instance.transform.eulerAngles = oriCamEuler;
        Instance.arrowBoxCollider.enabled = true;
        Instance.toolCancelBoxCollider.enabled = true;
        Instance.shopBtn.GetComponent<BoxCollider>().enabled = true;
        Instance.scrollView.enabled = true;
        if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.Normal || OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.BattlefiledHospital)
        {
            // Clears bit 27 of the main camera's culling mask, so layer 27 stops rendering in the
            // normal and battlefield scenes.
            Camera.mainCamera.cullingMask &= ~(1 << 27);
        }
    }
    void ChuChanReward()
    {
        // The bar fill is turned into an x position centred on the bar and compared with the
        // target's x, using half the target height as the tolerance. For a 264-wide bar at fill
        // 0.6: 158.4 - 132 = 26.4; with the target at 11, the gap is 15.4, which is under 71, so
        // it is a hit.
        if (Mathf.Abs(bedSpeedSlider.fillAmount * bedSpeedSprite.width - CTGameTarArea.transform.localPosition.x - bedSpeedSprite.width / 2) < CTGameTarAreaHeight)
        {
            DataManager.Instance.HasUsedAED = true;
            #region 成就
            DataManager.Instance.TodayChuChanNum++;
            #endregion
            // A hit adds 500 through the setter. Gains are not softened but are capped at
            // startHealth.
            CurHalth += 500;
            if (UITutorial.Instance != null)
            {
                UITutorial.Instance.backBtn.active = true;
                UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.ChuChanFinish);
                UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.ChuChanFinish;
            }
            if (OperationCamMov.Instance != null)
            {
                OperationCamMov.Instance.SetMovBackState(true);
            }
        }
        else
        {
            // While a UITutorial panel exists, a miss only shows the failure text. Otherwise it
            // costs 300 through the setter, which on level 0 refunds all but 30.
            if (UITutorial.Instance != null)
            {
                UITutorial.Instance.backBtn.active = true;
                UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.ChuChanFail);
                UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.ChuChanFail;
            }
            else
            {
                CurHalth -= 300;
                if (OperationCamMov.Instance != null)
                {
                    OperationCamMov.Instance.SetMovBackState(true);
                }
            }
        }
    }
    #region CT
    public void StartCTBedGame()
    {
        // Starts the target swing and switches the bar sprite.
        b_StartCTBedGame = true;
        bedSpeedSprite.spriteName = "huadongtiao";
    }
    public void StopCTBedGame()
    {
        b_StartCTBedGame = false;
    }
    void CTBedGameCtl()
    {
        if (!b_StartCTBedGame)
        {
            return;
        }
        // The target swings with sin(Time.time), one full cycle every 2π seconds, between offset -
        // amplitude and offset + amplitude; for example, -39 to 61 with 50 and 11.
        CTGameTarArea.transform.localPosition = Vector3.right * (Mathf.Sin(Time.time) * ctGameAmplitude + ctGameOffset);
    }
    /// <summary>
    /// CT床滑动完成 
    /// </summary>
    public void CTBedGameFinish()
    {
        // A win depends only on b_CTBedGameFail. The CT counters grow only on real levels, and the
        // case then opens through OnCaseBtnClick.
        DataManager.Instance.finishCTGame = true;
        if (DataManager.Instance.curLevelIndex < 0)
        {
            UITutorial.Instance.backBtn.active = true;
            UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.CTResult;
        }
        DataManager.Instance.winCTGame = !b_CTBedGameFail;
        if (DataManager.Instance.winCTGame && DataManager.Instance.curLevelIndex >= 0)
        {
            DataManager.Instance.CTNumber++;
            #region 成就
            DataManager.Instance.TodayCTNum++;
            #endregion
        }
        OnCaseBtnClick();
    }
    #endregion
    /// <summary>
    /// Level clock in milliseconds. It counts up in normal scenes and down from the level's limit
    /// in the battlefield hospital.
    /// </summary>
    long milliSecFromStart = 0;
    public UILabel timeFromStartLabel;
    public UILabel energyTimeLabel;
    public UILabel energyNumLabel;
    /// <summary>
    /// 开始时间之后的计时
    /// </summary>
    private void SetTimeFromStart()
    {
        string color = "[ffffff]";
        // In the battlefield hospital the clock counts down and milliSecPast is stored as the time
        // used so far.
        if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.BattlefiledHospital)
        {
            // 战地医院
            milliSecFromStart -= (int)(Time.deltaTime * 1000);
            DataManager.Instance.milliSecPast = DataManager.Instance.levelTimeList[DataManager.Instance.curLevelIndex] * 1000 - milliSecFromStart;
            // The label turns "[ff0000]" below 20 s and "[ffff58]" below 40 s; otherwise it is
            // white.
            if(milliSecFromStart < 20000){
				color = "[ff0000]";
			}else if(milliSecFromStart < 40000){
				color = "[ffff58]";
			}
            // At zero, the clock is held at 0, the failure is reported once, and the fail panel
            // opens instead of the label updating.
            if (milliSecFromStart <= 0)
            {
                milliSecFromStart = 0;
                if (!hasSendLevelFail)
                {
                    hasSendLevelFail = true;
                    Platform.Flurry_LevelFail(DataManager.Instance.curLevelIndex);
                }
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.GameFail);
                return;
            }
        }
        else
        {
            // Each frame adds whole milliseconds of deltaTime, for example 16 for a 0.0167 s
            // frame.
            milliSecFromStart += (int)(Time.deltaTime * 1000);
            DataManager.Instance.milliSecPast = milliSecFromStart;
        }
        // Splits the milliseconds into minutes, seconds and milliseconds; for example, 125432
        // shows "02:05:432".
        int minute = (int)(milliSecFromStart / (60*1000));
        int second = (int)((milliSecFromStart % (60*1000)) / 1000);
        int millisec = (int)(milliSecFromStart % 1000);
        if (minute > 99 && second > 59 && millisec > 999)
        {
            minute = 99;
            second = 59;
            millisec = 999;
        }
        timeFromStartLabel.text = color + minute.ToString("00") + ":" + second.ToString("00") + ":" + millisec.ToString("000");
    }

    private void SetEnergyTime()
    {
        // At the cap of 8, the countdown label is hidden and the reference time moves to now, so
        // the next refill starts a full 10 minutes after energy drops.
        if (DataManager.Instance.EnergyNum >= 8)
        {
            energyTimeLabel.text = 10.ToString("00") + ":" + 0.ToString("00");
            DataManager.Instance.LastGiveEnergyTime = DataManager.TimeSec.LocalTime;
            if (energyTimeLabel.enabled)
            { 
                energyTimeLabel.enabled = false; 
            }
            return;
        }
        if (!energyTimeLabel.enabled)
        {
            energyTimeLabel.enabled = true;
        }
        // One energy is added per 600 s since the last grant, up to 8. For example, after 1500 s
        // two are added, the label shows 05:00 and the reference time moves to 300 s ago, so the
        // remainder carries over.
        long timeSec = DataManager.TimeSec.LocalTime - DataManager.Instance.LastGiveEnergyTime;
        int energyNum = (int)(timeSec / 600);
        int timeSecLeft = 600 - (int)(timeSec % 600);
        if (energyNum > 0)
        {
            DataManager.Instance.EnergyNum = Mathf.Min(DataManager.Instance.EnergyNum + energyNum, 8);
            DataManager.Instance.LastGiveEnergyTime = DataManager.TimeSec.LocalTime - (int)(timeSec % 600);
            energyNumLabel.text = DataManager.Instance.EnergyNum.ToString() + "/" + 8.ToString();
        }
        int min = timeSecLeft / 60;
        int s = timeSecLeft % 60;
        energyTimeLabel.text = min.ToString("00") + ":" + s.ToString("00");
    }
    private bool isCashChange = false;
    private bool isEnergyChange = false;
    float cashCeof = 0;
    float energyCeof = 0;
    float startCash = 0;
    float startEnergy = 0;
    /// <summary>
    /// Receives the value before the change. PanelUpdate then animates from it to the current
    /// DataManager value.
    /// </summary>
    private void OnEnergyChange(float startVal)
    {
        isEnergyChange = true;
        energyCeof = 0;
        startEnergy = startVal;
    }
    private void OnCashChange(float startVal)
    {
        isCashChange = true;
        cashCeof = 0;
        startCash = startVal;
    }
    /// <summary>
    /// Created on the first drawing frame and kept for the rest of the panel's life.
    /// </summary>
    Texture2D signRealTexture;
    UITexture signNameTexture;
    /// <summary>
    /// Size of the signature area on a 480x800 reference screen; DrawSignTexture rescales it to the
    /// real screen.
    /// </summary>
    int SignAreaWidth = 130;
    int SignAreaHeight = 120;
    float HeightRatio = 0;
    float WidthRatio = 0;
    bool signSomething;
    /// <summary>
    /// (-1, -1) means there is no previous point, so the next touch draws a single pixel instead of
    /// a line.
    /// </summary>
    Vector2 lastPos = Vector2.one * -1;
    Color gestureColor = new Color(0, 0.78f, 1, 1);

    Color transparent = new Color(0,0,0,0);
    /// <summary>
    /// Multiplies both the texture size and the touch position, keeping them in the same units.
    /// </summary>
    float scale = 1;
    private void DrawSignTexture()
    {
        if (signRealTexture == null)
        {
            // The texture is sized by the screen's ratio to 480x800; for example, 720x1280 gives
            // ratios 1.5 and 1.6 and a 195x192 texture, cleared to transparent.
            HeightRatio = Screen.height * 1.0f / 800;
            WidthRatio = Screen.width * 1.0f / 480;
            SignAreaWidth = (int)(130 * WidthRatio * scale);
            SignAreaHeight = (int)(120 * HeightRatio * scale);
            signRealTexture = new Texture2D(SignAreaWidth, SignAreaHeight);
            for (int i = 0; i < SignAreaWidth; i++)
            {
                for (int j = 0; j < SignAreaHeight; j++)
                {
                    signRealTexture.SetPixel(i, j, transparent);
                }
            }
            signSomething = false;
            signRealTexture.Apply();
        }
        if (signNameTexture == null)
        {
            signNameTexture = signName.GetComponent<UITexture>();
            signNameTexture.mainTexture = signRealTexture;
        }
        // Only single-finger input draws. A new touch clears lastPos so separate strokes are not
        // joined.
        if (Input.touchCount == 1)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                lastPos = Vector2.one * -1;
            }
            Vector3 curPos = ScreenPos2TexturePos(Input.touches[0].position, signName);
            FillPixels(curPos * scale, Color.black);
            // On tutorial levels, lifting the finger after drawing something moves the gesture
            // onto the signature.
            if (DataManager.Instance.curLevelIndex < 0)
            {
                if (Input.touches[0].phase == TouchPhase.Ended && signSomething)
                {
                    UITutorial.Instance.SetClickGesture(Vector3.zero, gestureColor, signName);
                }
            }
        }
    }
    /// <summary>
    /// 填补当前点到上一个有效点的所有像素
    /// </summary>
    /// <param name="curPos"></param>
    void FillPixels(Vector3 curPos, Color col)
    {
        // Points outside the centred rectangle are ignored and leave lastPos unchanged, so a
        // stroke that leaves and re-enters joins from its last point inside.
        if (IsInRect(curPos, SignAreaWidth, SignAreaHeight))
        {
            #region
            // Shifts centred coordinates to pixel coordinates; for a width of 130, local x = -20
            // becomes pixel 45.
            int texturePosX = (int)(curPos.x + SignAreaWidth / 2);
            int texturePosY = (int)(curPos.y + SignAreaHeight / 2);
            if (lastPos.x >= 0)
            {
                int lastTexturePosX = (int)lastPos.x;
                int lastTexturePosY = (int)lastPos.y;
                int minX = Mathf.Min(lastTexturePosX, texturePosX);
                int maxX = Mathf.Max(lastTexturePosX, texturePosX);
                int minY = Mathf.Min(lastTexturePosY, texturePosY);
                int maxY = Mathf.Max(lastTexturePosY, texturePosY);
                // Draws a diagonal run for the shorter axis, then a straight run for the rest.
                // From (10,10) to (15,12): the diagonal covers (10,10) to (12,12), then x runs
                // from 12 to 15 at y = 12.
                int minDistance = Mathf.Min(maxX - minX, maxY - minY);
                int maxDistance = Mathf.Max(maxX - minX, maxY - minY) - minDistance;
                int xDir = lastTexturePosX == texturePosX ? 0 : (texturePosX - lastTexturePosX) / (Mathf.Abs(lastTexturePosX - texturePosX));
                int yDir = lastTexturePosY == texturePosY ? 0 : (texturePosY - lastTexturePosY) / (Mathf.Abs(lastTexturePosY - texturePosY));
                for (int distance = 0; distance <= minDistance; distance++)
                {
                    // Each step also paints the pixel below and the pixel to the right, giving a
                    // thicker stroke.
                    signRealTexture.SetPixel(lastTexturePosX + distance * xDir, lastTexturePosY + distance * yDir, col);
                    signRealTexture.SetPixel(lastTexturePosX + distance * xDir, lastTexturePosY + distance * yDir - 1, col);
                    signRealTexture.SetPixel(lastTexturePosX + distance * xDir + 1, lastTexturePosY + distance * yDir, col);
                }
                if (lastTexturePosX + minDistance * xDir == texturePosX)
                {
                    for (int distance = 0; distance <= maxDistance; distance++)
                    {
                        signRealTexture.SetPixel(texturePosX, lastTexturePosY + (minDistance + distance) * yDir, col);
                        signRealTexture.SetPixel(texturePosX, lastTexturePosY + (minDistance + distance) * yDir - 1, col);
                        signRealTexture.SetPixel(texturePosX + 1, lastTexturePosY + (minDistance + distance) * yDir, col);
                    }
                }
                else
                {
                    for (int distance = 0; distance <= maxDistance; distance++)
                    {
                        signRealTexture.SetPixel(lastTexturePosX + (minDistance + distance) * xDir, texturePosY, col);
                        signRealTexture.SetPixel(lastTexturePosX + (minDistance + distance) * xDir, texturePosY - 1, col);
                        signRealTexture.SetPixel(lastTexturePosX + (minDistance + distance) * xDir + 1, texturePosY, col);
                    }
                }
            }
            else
            {
                signRealTexture.SetPixel(texturePosX, texturePosY, col);
            }
            lastPos.x = texturePosX;
            lastPos.y = texturePosY;
            signSomething = true;
            #endregion
            // The texture is uploaded once per drawn point.
            signRealTexture.Apply();
        }
    }
    bool IsInRect(Vector3 pos, int width, int height)
    {
        // Uses integer halves and strict comparison, so a width of 130 accepts |x| < 65.
        bool isInWidth = Mathf.Abs(pos.x) < width / 2;
        bool isInHeight = Mathf.Abs(pos.y) < height / 2;
        return isInWidth && isInHeight;
    }
    Vector3 ScreenPos2TexturePos(Vector3 screenPos, GameObject texture)
    {
        // Converts a touch into the sign object's local space, then scales by the same ratios used
        // for the texture size, so the result is in texture pixels centred on the object.
        Vector3 curPos = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
        curPos = texture.transform.InverseTransformPoint(curPos);
        curPos.x *= WidthRatio;
        curPos.y *= HeightRatio;
        return curPos;
    }

    public GameObject stomachTarArea;
    private void DrawStomachTarArea()
    {
        // Only level 1, and not in low-performance mode, gets the target strip. It is laid along
        // two fixed world points over layer 17 surfaces, on object layer 9, with the
        // "KnifeTarArea" material.
        if (DataManager.Instance.curLevelIndex != 1 || DataManager.Instance.IsLowPerformance)
        {
            return;
        }
        Vector3 tarPos1 = new Vector3(-87.133f, 6.945f, -22.4f);
        Vector3 tarPos2 = new Vector3(-86.314f, 6.945f, -21.22f);
        GameObject tarAreaGo = new GameObject("StomachTarArea");
        tarAreaGo.AddComponent<MeshRenderer>();
        tarAreaGo.layer = 9;
        MeshFilter meshFilter = tarAreaGo.AddComponent<MeshFilter>();
        meshFilter.renderer.material = Resources.Load("KnifeTarArea") as Material;
        meshFilter.mesh = DrawMesh(meshFilter, tarPos1, tarPos2, 0.3f, false, 1 << 17);
        stomachTarArea = tarAreaGo;
    }
    public static Mesh DrawMesh(MeshFilter woundMeshFilter, Vector3 startWolrdPos, Vector3 endWorldPos, float woundWidth = 0.2f, bool isWound = true, int layer = 1 << 29 | 1 << 12)
    {
        Mesh woundMesh = new Mesh();
        int tempLayer = layer;
        List<Vector3> pos = new List<Vector3>();
        List<Vector3> normal = new List<Vector3>();
        List<Vector3> left = new List<Vector3>();
        List<Vector3> right = new List<Vector3>();
        // distance is the length of the segment. The first pass samples every 0.2 units, casting
        // down from 5 units above.
        Vector3 distanceVec = (endWorldPos - startWolrdPos).normalized;
        float distance = Vector3.Dot(endWorldPos - startWolrdPos, distanceVec);
        float cutLineStep = 0.2f;
        int count = (int)(distance / cutLineStep);
        bool isRayCasted = false;
        Ray ray = new Ray();
        RaycastHit raycastHit;
        // Only the first unbroken run of hits is kept: the first miss after a hit ends the scan.
        for (int i = 0; i < count; i++)
        {
            Vector3 worldPos = startWolrdPos + i * cutLineStep * distanceVec;
            ray = new Ray(worldPos + Vector3.up * 5, -Vector3.up);
            if (Physics.Raycast(ray, out raycastHit, 100, tempLayer))
            {
                pos.Add(raycastHit.point);
                Debug.Log(worldPos.ToString());
                isRayCasted = true;
            }
            else
            {
                if (isRayCasted)
                {
                    break;
                }
            }
        }
        Debug.Log(pos.Count.ToString());
        // With fewer than two hits an empty mesh is returned and the filter's transform is not
        // moved.
        if (pos.Count < 2)
        {
            return woundMesh;
        }
        Vector3 dir = (pos[pos.Count - 1] - pos[0]).normalized;
        float distan = Vector3.Distance(pos[0], pos[pos.Count - 1]);
        float maxWidth = 0.4f;
        // Wounds take a width of a tenth of their length, capped at 0.4; for example, 2 units
        // gives 0.2. Other strips keep the width passed in.
        if (isWound)
        {
            woundWidth = Mathf.Min(maxWidth, distan * 0.1f);
        }
        Vector3 tempStartPos = pos[0];
        // The second pass resamples between the first and last hit every 0.015 units, so 1.5 units
        // gives 100 samples, each with its surface normal.
        float step = 0.15f * 0.1f;
        pos.Clear();
        count = (int)(distan / step);
        for (int i = 0; i < count; i++)
        {
            ray = new Ray(tempStartPos + dir * step * i + Vector3.up * 5, -Vector3.up);
            if (Physics.Raycast(ray, out raycastHit, 100, tempLayer))
            {
                pos.Add(raycastHit.point);
                normal.Add(raycastHit.normal);
            }
        }
        Vector3 smoonthNormal = Vector3.zero;
        Vector3 centerPos = (startWolrdPos + endWorldPos) / 2;
        for (int i = 0; i < pos.Count; i++)
        {
            // Running mean of the normals so far: the second entry becomes (n0+n1)/2, and so on,
            // which smooths the strip's tilt.
            smoonthNormal = (smoonthNormal * i + normal[i]) / (i + 1);
            normal[i] = smoonthNormal;
            Vector3 crossDir = Vector3.Cross(normal[i], dir).normalized;
#region 创伤画线
            Vector3 insert1 = pos[i] - crossDir * woundWidth;
            Vector3 insert2 = pos[i] + crossDir * woundWidth;
            // Each side point is projected onto the surface by a ray from 5 units above the
            // segment's midpoint toward the offset point. The first miss on either side ends the
            // strip.
            ray = new Ray(centerPos + Vector3.up * 5, insert1 - centerPos - Vector3.up * 5);
            if (Physics.Raycast(ray, out raycastHit, 100, tempLayer))
            {
                left.Add(raycastHit.point);
            }
            else
            {
                break;
            }
            ray = new Ray(centerPos + Vector3.up * 5, insert2 - centerPos - Vector3.up * 5);
            if (Physics.Raycast(ray, out raycastHit, 100, tempLayer))
            {
                right.Add(raycastHit.point);
            }
            else
            {
                break;
            }
#endregion
        }

        // The section count is the shorter of the two sides; extra centre samples are ignored.
        int sectionCount = Mathf.Min(right.Count, left.Count);
        Vector3[] newVertices = new Vector3[sectionCount * 3];
        Vector3[] newNormals = new Vector3[sectionCount * 3];
        Vector2[] newUV = new Vector2[sectionCount * 3];
        // Four triangles per gap between sections: two on the left half and two on the right.
        int[] newTriangles = new int[(sectionCount - 1) * 12];
        // The pivot is the midpoint of the first and last surface samples. The transform is moved
        // there and vertices are stored relative to it.
        Vector3 pivotPos = (pos[0] + pos[pos.Count - 1]) / 2;
        woundMeshFilter.transform.position = pivotPos;
        for (int i = 0; i < sectionCount * 3; i += 3)
        {
            // Each section has three vertices: centre, left and right. All three share the
            // smoothed normal.
            newVertices[i] = pos[i / 3] - pivotPos;
            newVertices[i + 1] = left[i / 3] - pivotPos;
            newVertices[i + 2] = right[i / 3] - pivotPos;
            newNormals[i + 0] = normal[i / 3];
            newNormals[i + 1] = newNormals[i + 0];
            newNormals[i + 2] = newNormals[i + 0];
            // v runs from 1 at the first section to 0 at the last; five sections give 1, 0.75,
            // 0.5, 0.25 and 0.
            float val = 1 - ((i / 3) * 1.0f) / (sectionCount - 1);
            newUV[i] = new Vector2(0.5f, val);
            if (isWound)
            {
                // Wounds stretch the edge u values to -0.8 and 1.8, so the 0..1 texture range
                // covers a narrower band around the centre line than the 0..1 mapping used
                // otherwise.
                newUV[i + 1] = new Vector2(-0.8f, val);
                newUV[i + 2] = new Vector2(1.8f, val);
            }
            else
            {
                newUV[i + 1] = new Vector2(0, val);
                newUV[i + 2] = new Vector2(1f, val);
            }
        }
        for (int i = 0; i < (sectionCount - 1) * 12; i += 12)
        {
            // The base index is 3 per section. With b = centre, b+1 = left, b+2 = right and
            // b+3..b+5 the next section's centre, left and right, the triangles are (b,b+4,b+3),
            // (b,b+1,b+4), (b,b+5,b+2) and (b,b+3,b+5).
            newTriangles[i] = i / 4;
            newTriangles[i + 1] = newTriangles[i] + 4;
            newTriangles[i + 2] = newTriangles[i] + 3;

            newTriangles[i + 3] = newTriangles[i];
            newTriangles[i + 4] = newTriangles[i] + 1;
            newTriangles[i + 5] = newTriangles[i] + 4;

            newTriangles[i + 6] = newTriangles[i];
            newTriangles[i + 7] = newTriangles[i] + 5;
            newTriangles[i + 8] = newTriangles[i] + 2;

            newTriangles[i + 9] = newTriangles[i];
            newTriangles[i + 10] = newTriangles[i] + 3;
            newTriangles[i + 11] = newTriangles[i] + 5;
        }
        woundMesh.vertices = newVertices;
        woundMesh.normals = newNormals;
        woundMesh.uv = newUV;
        woundMesh.triangles = newTriangles;
        return woundMesh;
    }
    void PlayCaseBtnTweenScale()
    {
        // Levels above 0 pulse the case button between 0.9x and 1.1x every 0.3 s until it is
        // stopped.
        if (DataManager.Instance.curLevelIndex > 0)
        {
            TweenScale caseBtnScale = caseBtn.GetComponent<TweenScale>();
            caseBtnScale.from = Vector3.one * 0.9f;
            caseBtnScale.to = Vector3.one * 1.1f;
            caseBtnScale.duration = 0.3f;
            caseBtnScale.style = UITweener.Style.PingPong;
            caseBtnScale.ResetToBeginning();
            caseBtnScale.PlayForward();
        }
    }
    void StopCaseBtnTweenScale()
    {
        // Only levels 1 and 2 stop the pulse here, going back to a one-shot style at normal size.
        if (DataManager.Instance.curLevelIndex > 0 && DataManager.Instance.curLevelIndex < 3)
        {
            TweenScale caseBtnScale = caseBtn.GetComponent<TweenScale>();
            caseBtnScale.style = UITweener.Style.Once;
            caseBtnScale.ResetToBeginning();
            caseBtnScale.transform.localScale = Vector3.one;
        }
    }
    UISprite hookSprite;
    TweenScale hookTweenScale;
    TweenPosition hookTweeenPosition;
    /// <summary>
    /// 播放弹簧夹动画
    /// </summary>
    public void PlayHookAnimation(Vector3 screenPos)
    {
        // The hook appears at the screen point, rises 100 units while growing from 0.5x to 1x over
        // 0.5 s, and is hidden when that time is up. Any TweezersCutton target area is hidden at
        // once.
        float duration = 0.5f;
        hookSprite.gameObject.active = true;
        hookSprite.enabled = true;
        if (hookTweenScale == null)
        {
            hookTweenScale = hookSprite.gameObject.AddComponent<TweenScale>();
        }
        if (hookTweeenPosition == null)
        {
            hookTweeenPosition = hookSprite.gameObject.AddComponent<TweenPosition>();
        }
        Vector3 worldPos = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
        Vector3 pos = transform.InverseTransformPoint(worldPos);
        hookTweenScale.from = Vector3.one * 0.5f;
        hookTweenScale.to = Vector3.one;
        hookTweenScale.duration = duration;
        hookTweenScale.ResetToBeginning();
        hookTweeenPosition.from = pos;
        hookTweeenPosition.to = pos + Vector3.up * 100;
        hookTweeenPosition.duration = duration;
        hookTweeenPosition.ResetToBeginning();
        hookTweenScale.PlayForward();
        hookTweeenPosition.PlayForward();
        AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Right);
        StartCoroutine(HideHook(duration));
        if (TweezersCutton.tarArea != null)
        {
            TweezersCutton.tarArea.active = false;
        }
    }
    IEnumerator HideHook(float duration)
    {
        yield return new WaitForSeconds(duration);
        hookSprite.enabled = false;
    }
    #region 提示展示
    /// <summary>
    /// Current step in toolAdviceList and toolDescriptionList. Steps from needIn up to needOut must
    /// be done with the camera in, and later steps with it out.
    /// </summary>
    public int adviceIndex;
    public UISprite adviceSprite;
    public UILabel adviceLabel;
    int needOut;
    public int needIn;
    public TweenPosition adviceTweenPos;
    /// <summary>
    /// Backing value for needAdvice. Set it through the property so the nurse's visibility follows.
    /// </summary>
    public bool _needAdvice = true;
    /// <summary>
    /// 是否需要显示提示箭头
    /// </summary>
    public bool needAdvice
    {
        get
        {
            return _needAdvice;
        }
        set
        {
            // The nurse is shown only when advice is off on levels 0 to 2.
            if (!value && DataManager.Instance.curLevelIndex >= 0 && DataManager.Instance.curLevelIndex < 3)
            {
                nurse.SetActiveRecursively(true);
            }
            else
            {
                nurse.SetActiveRecursively(false);
            }
            _needAdvice = value;
        }
    }
    void GetAdviceList()
    {
        // The advice restarts at step 0 and starts hidden. Only tutorial levels and level 3 use
        // it.
        adviceIndex = 0;
        adviceTweenPos.gameObject.SetActiveRecursively(false);
        if (DataManager.Instance.IsTutorialLevel || DataManager.Instance.curLevelIndex == 3)
        {
            needAdvice = true;
        }
        else
        {
            needAdvice = false;
            return;
        }
        GetToolAdvice();
        // Each listed level has fixed camera boundaries for its steps. Unlisted levels keep the
        // previous values.
        if(DataManager.Instance.curLevelIndex == 0 || DataManager.Instance.curLevelIndex == 1 || DataManager.Instance.curLevelIndex == 6){
            needOut = 8;
            needIn = 4;
        }else if(DataManager.Instance.curLevelIndex == 2 || DataManager.Instance.curLevelIndex == 8){
            needOut = 6;
            needIn = 4;
        }else if(DataManager.Instance.curLevelIndex == 4 || DataManager.Instance.curLevelIndex == 9){
            needIn = 4;
            needOut = 7;
        }else if(DataManager.Instance.curLevelIndex == 5){
            needIn = 4;
            needOut = 5;
        }
    }
    void GetToolAdvice()
    {
        if (!DataManager.Instance.IsTutorialLevel)
        {
            return;
        }
        // Each line of the "TutorialStep" and "TutorialDescription" resources holds one level's
        // comma-separated integers. Line n is used for level n, and each value is cast straight to
        // the tool type or description enum.
        TextAsset textAsset = Resources.Load("TutorialStep") as TextAsset;
        string[] levels = textAsset.text.Split('\n');
        if (DataManager.Instance.curLevelIndex < 0 || DataManager.Instance.curLevelIndex > levels.Length)
        {
            return;
        }
        toolAdviceList = new List<ToolFunMgr.ToolType>();
        string[] steps = levels[DataManager.Instance.curLevelIndex].Split(',');
        for (int j = 0; j < steps.Length; j++)
        {
            int step = int.Parse(steps[j]);
            toolAdviceList.Add((ToolFunMgr.ToolType)step);
        }
        toolDescriptionList = new List<OperateDescriptin>();
        textAsset = Resources.Load("TutorialDescription") as TextAsset;
        levels = textAsset.text.Split('\n');
        steps = levels[DataManager.Instance.curLevelIndex].Split(',');
        for (int j = 0; j < steps.Length; j++)
        {
            int step = int.Parse(steps[j]);
            toolDescriptionList.Add((OperateDescriptin)step);
        }
        steps = null;
        levels = null;
    }
    public void ShowNextAdvice(bool isStart = false)
    {
        if (!needAdvice || DataManager.Instance.isShowAEDTutorial)
        {
            return;
        }
        // A step is not advanced or shown while the camera is on the wrong side for it.
        if (adviceIndex >= needIn && adviceIndex < needOut && !OperationCamMov.Instance.isIn)
        {
            return;
        }
        if (adviceIndex >= needOut && OperationCamMov.Instance.isIn)
        {
            return;
        }
        // With isStart the current step is shown without advancing.
        if (!isStart)
        {
            adviceIndex++;
        }
        adviceTweenPos.gameObject.SetActiveRecursively(true);
        adviceSprite.spriteName = ToolFunMgr.GetToolNameByType(toolAdviceList[adviceIndex]);
        // The description value is shifted down by one to index operateDescription.
        adviceLabel.text = operateDescription[((int)toolDescriptionList[adviceIndex]) - 1];
        if (adviceSprite.GetAtlasSprite() != null)
        {
            adviceSprite.width = 100;
            adviceSprite.height = (int)(adviceSprite.GetAtlasSprite().height * (100f / adviceSprite.GetAtlasSprite().width));
        }
        if (sbTutorial != null)
        {
            sbTutorial.SetToolHighLight(toolAdviceList[adviceIndex]);
        }
        adviceTweenPos.ResetToBeginning();
        adviceTweenPos.PlayForward();
    }
    public void ShowAdvice(ToolFunMgr.ToolType type)
    {
        adviceTweenPos.gameObject.SetActiveRecursively(true);
        adviceSprite.spriteName = ToolFunMgr.GetToolNameByType(type);
        // This overload indexes operateDescription from 0. Laser uses 3, forceps 0, saw 13, finger
        // advice 17, and any other type falls back to 3 ("LASER").
        int descriptionIndex = 3;
        switch (type)
        {
            case ToolFunMgr.ToolType.Lazer:
                descriptionIndex = 3;
                break;
            case ToolFunMgr.ToolType.Tweezers:
                descriptionIndex = 0;
                break;
            case ToolFunMgr.ToolType.Saw:
                descriptionIndex = 13;
                break;
            case ToolFunMgr.ToolType.FingerAdvice:
                descriptionIndex = 17;
                break;
        }
        adviceLabel.text = operateDescription[descriptionIndex];
        if (adviceSprite.GetAtlasSprite() != null)
        {
            adviceSprite.width = 100;
            adviceSprite.height = (int)(adviceSprite.GetAtlasSprite().height * (100f / adviceSprite.GetAtlasSprite().width));
        }
        adviceTweenPos.PlayForward();
    }
    public void ShowAdvice()
    {
        if (!needAdvice || adviceIndex >= toolAdviceList.Count)
        {
            return;
        }
        // Heart steps show no arrow; on level 0 the step-by-step tutorial shows entry adviceIndex
        // + 7 instead.
        if (toolAdviceList[adviceIndex] == ToolFunMgr.ToolType.Heart)
        {
            if (DataManager.Instance.curLevelIndex == 0)
            {
                sbTutorial.ShowAdvice(0, true, adviceIndex + 7, true);
            }
            return;
        }
        if (adviceIndex >= needIn && adviceIndex < needOut && !OperationCamMov.Instance.isIn)
        {
            return;
        }
        if (adviceIndex >= needOut && OperationCamMov.Instance.isIn)
        {
            return;
        }
        adviceTweenPos.gameObject.SetActiveRecursively(true);
        adviceSprite.spriteName = ToolFunMgr.GetToolNameByType(toolAdviceList[adviceIndex]);
        adviceLabel.text = operateDescription[((int)toolDescriptionList[adviceIndex]) - 1];
        if (adviceSprite.GetAtlasSprite() != null)
        {
            adviceSprite.width = 100;
            adviceSprite.height = (int)(adviceSprite.GetAtlasSprite().height * (100f / adviceSprite.GetAtlasSprite().width));
        }
        adviceTweenPos.PlayForward();
        if (sbTutorial != null)
        {
            // Level 0 maps steps onto step-by-step entries with offsets of +5 up to step 3, +6 for
            // steps 5 and 7, +7 for step 6 and +8 from step 8; step 4 only highlights the
            // retractor.
            if (DataManager.Instance.curLevelIndex == 0)
            {
                if (adviceIndex <= 3)
                {
                    sbTutorial.ShowAdvice(0, true, adviceIndex + 5, true);
                }
                else
                {
                    if (adviceIndex == 4)
                    {
                        sbTutorial.SetToolHighLight(ToolFunMgr.ToolType.Retractor);
                    }
                    else if (adviceIndex == 6)
                    {
                        sbTutorial.ShowAdvice(0, true, adviceIndex + 7, true);
                    }
                    else if (adviceIndex >= 8)
                    {
                        sbTutorial.ShowAdvice(0, true, adviceIndex + 8, true);
                    }
                    else
                    {
                        sbTutorial.ShowAdvice(0, true, adviceIndex + 6, true);
                    }
                }
            }
            else if (DataManager.Instance.curLevelIndex == 1)
            {
                // Level 1 uses offsets of +2 up to step 3, +3 for steps 4 to 7 and +4 from step 8.
                if (adviceIndex <= 3)
                {
                    sbTutorial.ShowAdvice(0, true, adviceIndex + 2, true);
                }
                else if (adviceIndex >= 8)
                {
                    sbTutorial.ShowAdvice(0, true, adviceIndex + 4, true);
                }
                else
                {
                    sbTutorial.ShowAdvice(0, true, adviceIndex + 3, true);
                }
            }
        }
    }
    public void HideAdvice()
    {
        // A y above 400 counts as already hidden. Otherwise the slide is reversed and the object
        // is deactivated after 0.3 s, the length of the tween.
        if (adviceTweenPos.transform.localPosition.y > 400)
        {
            return;
        }
        adviceTweenPos.PlayReverse();
        StartCoroutine(HideAdviceIE());
    }
    IEnumerator HideAdviceIE()
    {
        yield return new WaitForSeconds(0.3f);
        adviceTweenPos.gameObject.SetActiveRecursively(false);
    }

    #endregion
    void SetToolName()
    {
        if (toolNameLabelList == null)
        {
            toolNameLabelList = new List<UILabel>();
        }
        else
        {
            toolNameLabelList.Clear();
        }
        // The lists are rebuilt from the grid children every time, so indexes always follow child
        // order.
        btnSpriteList.Clear();
        btnFuncList.Clear();
        UILabel templateLabel = toolGrid.transform.GetChild(0).GetChild(0).GetComponent<UILabel>();
        templateLabel.gameObject.active = false;
        for (int i = 1;i < toolGrid.transform.childCount;i++)
        {
            ButtonBase funcScript = InitSingleButton(toolGrid.transform.GetChild(i).gameObject);
            funcScript.index = i - 1;
            funcScript.OnClick = new ButtonBase.OperateButtonDelegate(OnSelectToolBtnClick);
            funcScript.Init();
            btnSpriteList.Add(toolGrid.transform.GetChild(i).GetComponent<UISprite>());
            btnFuncList.Add(funcScript);
			UILabel label = funcScript.transform.GetChild(0).GetComponent<UILabel>();
			toolNameLabelList.Add(label);
        }
        // Names are written only when every tool has a label.
        if (toolNameLabelList.Count < SelectTool.Instance.toolList.Count)
        {
            return;
        }
        for (int i = 0; i < SelectTool.Instance.toolList.Count; i++)
        {
            // Labels use font size 18 and the shop upgrade names where the tool is equipped.
            toolNameLabelList[i].fontSize = 18;
            toolNameLabelList[i].text = GetToolName(SelectTool.Instance.toolList[i]);
        }
    }
    string GetToolName(GameObject toolObj)
    {
        // Maps the tool's prefab name to its label. Equipped upgrades get their own label, and
        // unknown names give an empty string.
        GenerateToolByName toolFabScript = toolObj.GetComponent<GenerateToolByName>();
        switch (toolFabScript.toolName)
        {
            case "Adrenaline":
                return "ADRENALIN";
            case "Bandage":
                if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Bandage))
                {
                    return "SILK GAUZE";
                }
                return "GAUZE";
            case "ChuChan":
                return "AED";
            case "Drill":
                return "POWER DRILL";
            case "Hammer":
                return "HAMMER";
            case "jiguang":
                return "LASER";
            case "Knife":
                if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Knife))
                {
                    return "TITANIUM SCALPEL";
                }
                return "SCALPEL";
            case "Retractor":
                return "RETRACTOR";
            case "Saw":
                return "SAW";
            case "Spray":
                if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Spray))
                {
                    return "MIRACLE STYPTIC";
                }
                return "STYPTIC";
            case "Syrine":
                if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.NeedleA))
                {
                    return "PRO NARCOSIS";
                }
                return "NARCOSIS";
            case "Tweezers":
                return "FORCEPS";
            case "TweezersCutton":
                if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Tweezers))
                {
                    return "ALLOY FORCEPS";
                }
                return "FORCEPS";
            case "zhen":
                return "NEEDLE";
            case "zhuanlun1":
                return "POWER SAW";
            default:
                break;
        }
        return string.Empty;
    }
    UILabel bannerLabel;
    public void ShowBanner(DataManager.ShopToolType type)
    {
        // A banner of the type already shown is ignored, so after HideBanner the same type cannot
        // reappear until a different one has been shown. Any running aid tutorial hides the banner
        // instead.
        if (DataManager.Instance.curLevelIndex < 0 || curBannerType == type)
        {
            return;
        }
        if (DataManager.Instance.isShowAEDTutorial)
        {
            HideBanner();
            return;
        }
        if (DataManager.Instance.isShowSuperStypicTutorial)
        {
            HideBanner();
            return;
        }
        if (DataManager.Instance.isShowAdrenalineTutorial)
        {
            HideBanner();
            return;
        }
        curBannerType = type;
        switch (type)
        {
            case DataManager.ShopToolType.NeedleB:
                bannerSprite.spriteName = "shenShangXian_01";
                break;
            case DataManager.ShopToolType.BloodBag:
                bannerSprite.spriteName = "xueBao_01";
                break;
            case DataManager.ShopToolType.SuperStyptic:
                bannerSprite.spriteName = "zhiXueYao_01";
                break;
        }
        // The text asks the player to buy the item when none is owned, and to use it otherwise.
        if (DataManager.Instance.GetToolNum(type) < 1)
        {
            bannerLabel.text = "It's time to open SHOP to purchase an";
        }
        else
        {
            bannerLabel.text = "Doctor, attention please! It's time to use";
        }
        // Slides in from x 458 to 17 over 0.3 s.
        bannerTween.from = new Vector3(458, -256, 0);
        bannerTween.to = new Vector3(17, -256, 0);
        bannerTween.duration = 0.3f;
        bannerTween.ResetToBeginning();
        bannerTween.PlayForward();
    }
    void OnBannerBtnClick(ButtonBase btnBase)
    {
        HideBanner();
        // Tapping the banner uses the item when one is owned, and otherwise opens the shop with
        // the matching award.
        switch (curBannerType)
        {
            case DataManager.ShopToolType.BloodBag:
                if (DataManager.Instance.GetToolNum(DataManager.ShopToolType.BloodBag) > 0)
                {
                    OnBloodBagBtnClick(btnBase);
                }
                else
                {
                    OnShopBtnClick(btnBase, Platform.AwardType.BloodBag);
                }
                break;
            case DataManager.ShopToolType.NeedleB:
                if (DataManager.Instance.GetToolNum(DataManager.ShopToolType.NeedleB) > 0)
                {
                    OnAdrenalineBtnClick(btnBase);
                }
                else
                {
                    OnShopBtnClick(btnBase, Platform.AwardType.Adrenaline);
                }
                break;
            case DataManager.ShopToolType.SuperStyptic:
                if (DataManager.Instance.GetToolNum(DataManager.ShopToolType.SuperStyptic) > 0)
                {
                    OnSuperStypicBtnClick(btnBase);
                }
                else
                {
                    OnShopBtnClick(btnBase, Platform.AwardType.SuperStypic);
                }
                break;
        }
    }
    void OnBannerCrossBtnClick(ButtonBase btnBase)
    {
        HideBanner();
    }
    public void HideBanner()
    {
        // Slides back to x 458 from wherever the banner is now. curBannerType is kept.
        bannerTween.from = bannerTween.transform.localPosition;
        bannerTween.to = new Vector3(458, -256, 0);
        bannerTween.duration = 0.3f;
        bannerTween.ResetToBeginning();
        bannerTween.PlayForward();
    }
	TweenPosition bannerTween;
    GameObject bannerCrossBtn;
    UISprite bannerSprite;
    /// <summary>
    /// Starts as Bandage, a type ShowBanner never shows, so the first banner of any type gets past
    /// the repeat check.
    /// </summary>
    private DataManager.ShopToolType curBannerType = DataManager.ShopToolType.Bandage;
    #endregion
}

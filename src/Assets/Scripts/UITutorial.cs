/*
 * Runs the in-game tutorial overlay, made of a nurse portrait with a speech bubble, a set of
 * animated hand gestures, and real buttons that are moved onto this panel to highlight them. Entry
 * methods such as ShowWelcom or ShowChuChanTutorial set curTutorialStep and show a bubble. The
 * back button's click handler and the one-shot click, press and drag handlers on highlighted
 * buttons then move curTutorialStep forward. Bubble text is swapped through ChangeLabel, whose
 * HideTextLabel coroutine slides the text out, swaps it, slides it back and may advance the step,
 * while backBtnResponse and isLabelMoving hold back clicks during these animations. Buttons
 * registered with SetDisplayBtn keep their original parent and position so GiveBtnBack can return
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITutorial : UIPanelFunc
{
    /// <summary>
    /// Duration in seconds shared by the nurse slide, the bubble slide and the heart flash tween.
    /// </summary>
    private const float ShowNurseDuration = 0.2f;

    /// <summary>
    /// Set by the first instance in Awake and cleared in the AdrenalExise back-button branch;
    /// ThrowBone reads the current step through it.
    /// </summary>
    public static UITutorial Instance;

    public UILabel tutorialText;

    /// <summary>
    /// Acts as the "continue" control: OnBackBtnClick advances most steps, and many steps switch
    /// its active state to allow or block advancing.
    /// </summary>
    public GameObject backBtn;

    public TweenPosition nurseTweenPos;

    /// <summary>
    /// Cached from textBack in InitAllButton; ShowTextLabel and HideTextLabel reuse it, so
    /// InitAllButton must run before any bubble animation.
    /// </summary>
    private TweenPosition textTweenPos;

    public UISprite textBack;

    /// <summary>
    /// Highlightable buttons added by SetDisplayBtn; entries leave the list as GiveBtnBack returns
    /// them, and lookups by type take the first match.
    /// </summary>
    public List<DisplayBtn> displayBtnList;

    /// <summary>
    /// Found in ShowEquipToolTutorial; OnOtherBtnClick resizes it later, so that method must have
    /// run before the ClickEquip step.
    /// </summary>
    private GameObject bagBtnGo;

    /// <summary>
    /// Cleared in PanelStart and set when a failed CT result sends the tutorial back to CTBegin.
    /// </summary>
    public bool hasTriedCtGame = false;

    /// <summary>
    /// Camera state saved by the Show...Tutorial entry methods together with oriCamPos and
    /// oriCamEuler; the ChuChanFinish branch writes it back.
    /// </summary>
    private bool oriCamPosState;

    /// <summary>
    /// True from ShowNurseLabel until ShowTextLabel finishes sliding the text in; while it is true
    /// OnBackBtnClick ignores clicks.
    /// </summary>
    private bool isLabelMoving = false;

    /// <summary>
    /// Camera pose saved by the entry methods and by the CutBegin branch of HideTextLabel; restored
    /// on the OpenBoxTweezers press and at ChuChanFinish.
    /// </summary>
    private Vector3 oriCamPos;

    private Vector3 oriCamEuler;

    /// <summary>
    /// Pending swap request: ChangeLabel sets it together with curLabelType, and HideTextLabel uses
    /// both once the old text has slid out.
    /// </summary>
    private bool changeLabel;

    private LabelTextType curLabelType;

    /// <summary>
    /// Gate for OnBackBtnClick. Branches that start a label animation clear it, and HideTextLabel
    /// sets it again about 0.7 s later (0.1 + 0.2 + 0.4).
    /// </summary>
    private bool backBtnResponse;

    /// <summary>
    /// ButtonBase of the most recently highlighted button, set in ShowHighLightBtn; the CutBegin
    /// branch of HideTextLabel attaches the drag handler to it.
    /// </summary>
    private ButtonBase btnBase;

    private UISprite clickGestureSprite;

    private UISprite moveAroundGestreuSprite;

    public TweenScale clickGesture;

    public TweenPosition rightDragGesture;

    public TweenPosition rightAndLeftGesture;

    /// <summary>
    /// Current position in the TutorialStep flow; nearly every handler branches on it.
    /// </summary>
    public TutorialStep curTutorialStep;

    public TweenPosition movStraightGesture;

    public TweenPosition leftDragGesture;

    public GameObject movAroundGesture;

    /// <summary>
    /// Read as tutorialLabelText[(int)LabelTextType - 1] in SetTutorialLabel, so entry order must
    /// follow the LabelTextType enum; the 35 entries match values 1 through 35. The bracketed hex
    /// tags are inline color markup for the label.
    /// </summary>
    private string[] tutorialLabelText =
      {
         "Good day doctor, there are many patients need help everyday! We'd be hurry!",
         "Let's check the patient lists to start the first operation now!",
         "Regularly, we need to find out what's wrong with the patient via CT diagnosis before surgery.",
         "Well done! CT machine has started successfully!",
         "Now, you should adjust your push speed carefully to keep the [00ff00]Green Bar[-] staying in the [ff0000]Right Zone[-]." + System.Environment.NewLine + "Do not too fast or too slow!",
         "CT results will be attached to the patient profile, you can check it whenever you want.",
         "It is obvious this patient has [ff0000]Heart[-] problems." + System.Environment.NewLine + "You can come back to test the CT machine any time." + 
		System.Environment.NewLine + "Tutorial is over, I wish you could be a good doctor.",
         "This is the HP bar of the patient, the patient will [ff0000]die[-] if his HP bar becomes [ff0000]empty[-].",
         "You can drag to adjust the view of this room.",
         "Before start a surgery, you need to disinfect the patient." + System.Environment.NewLine + "Try to select sponge forceps in the tool box.",
         "After disinfection, we need to make the patient narcosis in order to start invasive surgery.",
         "Important step is coming, select scalpel now.",
         "It's time to open cut. The wound start to bleed, hurry!",
         "You can get into the patient’s body at this moment." + System.Environment.NewLine + "Try to tap thoracoscope.",
         "Great! You have finished open cut for surgery correctly!",
		"This patient's heart need to be replaced. In order to meet his organs, you need a hammer to break his ribs",
         "Do not forget to put the hammer back, it's harmful.",
         "Before doing the next step, you need to move these bones away.",
         "Now it is the most important step, cut the current broken heart by laser!",
		"The vessel is bleeding terribly! Use styptic to stop bleeding now!",
         "That's it! Choose a new heart and put it into the patient's chest. Be quick!",
         "Good! You can get out of the patient's chest now.",
         "It's time to suture the wound and stop bleeding.",
         "Fine, the last step, dress the wound.",
         "Looks great! Now you can sign your signature to claim accomplishment.",
		"Oops! The result seems to be a failure." + System.Environment.NewLine + "Let's try again, just remember to keep the [00ff00]Green Bar[-] staying in the [ff0000]Right Zone[-].",
	  "Attention! The patient's HP is too low, it is very dangerous now!" + System.Environment.NewLine + "In this situation, you need to use AED.",
         "AED is not hard to execute, remember to make the sign stop in the right zone!",
         "Great!The patient is safe now!",
         "Oops, do not be nervous. Let's try it again.",
         "Warning! The patient is in the state of shock! Use adrenalin right now!",
         "Wonderful! The patient is rescued back!" + System.Environment.NewLine + "Do not forget to use adrenalin in emergency!" + System.Environment.NewLine + "You can purchase more in the shop.",
         "Some organs do not need to be cut, try to [00ff00]drag[-] them out directly.",
         "Massive hemorrhage! We should use super styptic pill to stop all bleedings immediately!",
		"If you don't know what to do next, just call the expert doctor to help you."
      };

    /// <summary>
    /// Shown position of the nurse in this panel's local space; NurseHidePos changes only x.
    /// </summary>
    private Vector3 nursePos = new Vector3(-162, -270, 0);

    #region 隐藏对象
    /// <summary>
    /// Waits five end-of-frame yields, then creates the Wound prefab under the knife wound
    /// container, starts its KnifeWoundMgr by hand, draws a wound mesh through tutorialPos, and
    /// builds the suture prompt from that mesh. GenerateSurturePromptArea reads the mesh vertices,
    /// so the mesh must be assigned before it runs.
    /// </summary>
    private IEnumerator DrawTutorialWound()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Debug.Log("Draw Tutorial Wound");
        GameObject wound = Instantiate(Resources.Load("Assistant/Wound")) as GameObject;
        wound.transform.parent = SelectTool.Instance.knifeWoundContainer.transform;
        KnifeWoundMgr woundMgr = wound.GetComponent<KnifeWoundMgr>();
        woundMgr.enabled = true;
        woundMgr.ManualStart();
        MeshFilter meshFilter = wound.GetComponent<MeshFilter>();
        // The cut runs 2 units along world z, from one unit behind tutorialPos to one unit in
        // front, with a width of 0.2.
        meshFilter.mesh = UIPlaying.DrawMesh(meshFilter, SelectTool.Instance.tutorialPos - Vector3.forward, SelectTool.Instance.tutorialPos + Vector3.forward, 0.2f, true, (1 << 29) | (1 << 12));
        Debug.Log("num:" + meshFilter.mesh.vertices.Length.ToString());
        woundMgr.GenerateTargetArea();
        GenerateSurturePromptArea(meshFilter);
    }

    /// <summary>
    /// Hidden position: nursePos with x set to -316, giving (-316, -270, 0), which is 154 units
    /// left of the shown spot.
    /// </summary>
    private Vector3 NurseHidePos
    {
        get
        {
            Vector3 hidePos = nursePos;
            hidePos.x = -316;
            return hidePos;
        }
    }

	private void Awake()
	{
		// Only the first instance registers; later ones leave Instance as it is until the
		// AdrenalExise branch clears it.
		if(Instance == null)
		{
			Instance = this;		
		}
	}

    /// <summary>
    /// Wires the back button first. backBtnResponse starts true so the first click counts.
    /// </summary>
    protected override void PanelStart()
    {
        InitAllButton();
        backBtnResponse = true;
        hasTriedCtGame = false;
    }

    /// <summary>
    /// Ends the blood bag tutorial. It returns every highlighted button to its parent and empties
    /// displayBtnList, then re-enables the shop button collider before closing the panel.
    /// </summary>
    public void OnBloodBagTutorialEnd()
    {
        DataManager.Instance.HasShowBloodBagTutorial = true;
        GiveAllBtnBack();
        HideGesture();
        backBtn.active = false;
        UIPlaying.Instance.shopBtn.GetComponent<BoxCollider>().enabled = true;
        UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Tutorial);
    }

    //工具箱在教学中不能拖动：滚动到这一步要用的工具，同UISBTutorial
    public void ScrollToTool(ToolFunMgr.ToolType type)
    {
        // Finds the last tool of the requested type in generateList; if none matches, index stays
        // 0 and the list scrolls to the top. Each slot is 140 units: index 3 moves the scroll view
        // to y = 420 and the clip offset to y = -420, so both move by the same amount and the
        // visible window follows the content.
        int index = 0;
        for (int i = 0; i < SelectTool.Instance.generateList.Count; ++i)
        {
            if (SelectTool.Instance.generateList[i].toolType == type)
            {
                index = i;
            }
        }
        Vector3 posOrigin = UIPlaying.Instance.scrollView.transform.localPosition;
        UIPlaying.Instance.scrollView.transform.localPosition = new Vector3(posOrigin.x, 140 * index, posOrigin.z);
        UIPlaying.Instance.scrollView.panel.clipOffset = new Vector2(0, -140 * index);
    }

    public void ShowEquipToolTutorial()
    {
        // This first call uses no gesture. It moves the bag button onto this panel and records its
        // ButtonBase without attaching a handler. The second call, after the resize, adds the
        // click gesture and the one-shot click handler.
        ShowHighLightBtn(DisplayBtnType.BagBtn, GestureType.Null);
        Depth = 99;
        for(int i = 0; i != displayBtnList.Count; ++i)
        {
            if(displayBtnList[i].type == DisplayBtnType.BagBtn)
            {
                bagBtnGo = displayBtnList[i].btnGo;
                break;
            }
        }
        if(bagBtnGo != null)
        {
            UISprite bagSprite = bagBtnGo.GetComponent<UISprite>();
            BoxCollider boxCol = bagBtnGo.GetComponent<BoxCollider>();
            GameObject bagTitle = bagBtnGo.transform.GetChild(0).gameObject;

            // Shrinks the bag button to a 90 x 37 tab at (148, 212). OnOtherBtnClick restores the
            // tall 90 x 576 layout once the bag button is clicked.
            bagSprite.width = 90;
            bagSprite.height = 37;
            boxCol.center = Vector3.zero;
            bagBtnGo.transform.localPosition = new Vector3(148, 212, 0);
            bagTitle.transform.localPosition = new Vector3(0, -3, 0);
        }


        ShowHighLightBtn(DisplayBtnType.BagBtn, GestureType.Click);
        curTutorialStep = TutorialStep.ClickBagBtn;
        backBtn.active = true;
        UIManager.Instance.SetDisableDepth(-2);
    }

    public void ShowAdrenalExiseTutorial()
    {
        // Does nothing while the AED steps run. The check relies on ChuChanStart through
        // ChuChanFail being adjacent in TutorialStep, so reordering that enum changes which steps
        // it skips.
        if(curTutorialStep >= TutorialStep.ChuChanStart && curTutorialStep <= TutorialStep.ChuChanFail)
        {
            return;
        }
        curTutorialStep = TutorialStep.AdrenalExise;
        backBtn.active = true;
        ShowNurseLabel(LabelTextType.AdrenalExise);
        // Timer and bleeding stay paused until the AdrenalExise branch of OnBackBtnClick resumes
        // both.
        UIPlaying.Instance.SinglePauseTimer();
        UIPlaying.Instance.SinglePauseBleeding();
        UIPlaying.Instance.arrowScript.HideToolAuto();
    }

    public void ShowExpertTutorial()
    {
        HideGesture();
        // The profile is hidden and isShowExpertTutorial is set before UpdateAidBtnState, so the
        // aid buttons are refreshed with the flag already on.
        UIPlaying.Instance.profile.SetActiveRecursively(false);
        DataManager.Instance.isShowExpertTutorial = true;
        curTutorialStep = TutorialStep.ExpertStart;
        backBtn.active = true;
        ShowNurseLabel(LabelTextType.Expert);
        UIPlaying.Instance.UpdateAidBtnState();
        UIPlaying.Instance.SinglePauseTimer();
        UIPlaying.Instance.arrowScript.HideToolAuto();
    }

    //欢迎
    public void ShowWelcom()
    {
        // Uses SetTutorialLabel and ShowNurse directly, so isLabelMoving is not set here and the
        // first back click only waits for backBtnResponse.
        HideGesture();
        Depth = 100;
        SetTutorialLabel(LabelTextType.Welcom);
        StartCoroutine(ShowNurse());
        Platform.Flurry_TutorialStep("Welcome");
    }

    //CG动画 cut case
    public void ShowEx1Begin()
    {
        // Shows the HP bar bubble and highlights the health slider with a click handler.
        // HideGesture runs last, so the click hand is hidden while the handler stays attached. The
        // back button then moves CutBegin on to the camera-drag step.
        SetTutorialLabel(LabelTextType.HpBar);
        StartCoroutine(ShowNurse());
        ShowHighLightBtn(DisplayBtnType.HealthSlider, GestureType.Click);
        curTutorialStep = TutorialStep.CutBegin;
        HideGesture();
        Platform.Flurry_TutorialStep("ShowHPBar");
    }

    //CG动画 chestcase
    public void ShowEx2Begin()
    {
        // Starts the chest case at OpenBoxHammer; DrawTutorialWound builds the tutorial wound a
        // few frames later.
        HideGesture();
        SetTutorialLabel(LabelTextType.SelectHammer);
        StartCoroutine(ShowNurse());
        curTutorialStep = TutorialStep.OpenBoxHammer;
        StartCoroutine(DrawTutorialWound());
    }

    //CG动画 CtRoom
    public void ShowEx3Begin()
    {
        backBtn.active = true;
        HideGesture();
        // A back click at CTBegin then hides the nurse and shows the bed-push gesture.
        ShowNurseLabel(LabelTextType.CTBegin);
        curTutorialStep = UITutorial.TutorialStep.CTBegin;
    }

    //恢复工具激活状态
    private void SetAllToolState()
    {
        // Puts each tool back to the oldEnableState it keeps; used when an emergency tutorial
        // ends.
        for (int i = 0; i < SelectTool.Instance.generateList.Count; ++i)
        {
            SelectTool.Instance.generateList[i].SetToolState(SelectTool.Instance.generateList[i].oldEnableState);
        }
    }

    //关闭所有工具激活状态
    public void DisableAllTools()
    {
        for (int i = 0; i < SelectTool.Instance.generateList.Count; ++i)
        {
            SelectTool.Instance.generateList[i].SetToolState(false);
        }
    }

    //初创场景视角移动
    public void ShowChuChanTutorial()
    {
        // Skips entirely while isShowSBConfirm is set. The camera pose is saved before anything
        // moves so the ChuChanFinish branch of OnBackBtnClick can put the camera back. Shop clicks
        // stay blocked until that branch re-enables the collider.
        if(DataManager.Instance.isShowSBConfirm)
        {
            return;
        }
        if(UIPlaying.Instance.sbTutorial != null)
        {
            UIPlaying.Instance.sbTutorial.HideAdvice();
            UIPlaying.Instance.HideAdvice();
        }
        // Saved from OperationCamMov, the same object the ChuChanFinish branch writes these values
        // back to.
        oriCamPos = OperationCamMov.Instance.transform.position;
        oriCamEuler = OperationCamMov.Instance.transform.eulerAngles;
        oriCamPosState = OperationCamMov.Instance.isIn;
        if(UIPlaying.Instance != null && UIPlaying.Instance.sbTutorial != null)
        {
            UIPlaying.Instance.sbTutorial.HideAdvice();
        }
        UIPlaying.Instance.HideBanner();
        UIPlaying.Instance.DisableCamMovBtn();
        UIPlaying.Instance.OnToolCancelBtnClick(null);
        UIPlaying.Instance.SinglePauseBleeding();
        UIPlaying.Instance.arrowScript.HideToolAuto();
        backBtn.active = true;
        HideGesture();
        ShowNurseLabel(LabelTextType.ChuChanStart);
        UIPlaying.Instance.shopBtn.GetComponent<BoxCollider>().enabled = false;
        curTutorialStep = TutorialStep.ChuChanStart;
        UIPlaying.Instance.arrowScript.HideToolAuto();
    }

    //输血场景视角移动
    public void ShowBloodBagTutorial()
    {
        // Follows the same entry pattern as ShowChuChanTutorial, but it sets
        // isShowBloodBagTutorial and highlights the blood bag button with a click gesture instead
        // of showing a bubble. OnBloodBagTutorialEnd closes it.
        if (DataManager.Instance.isShowSBConfirm)
        {
            return;
        }
        if (UIPlaying.Instance != null && UIPlaying.Instance.sbTutorial != null)
        {
            UIPlaying.Instance.sbTutorial.HideAdvice();
        }
        oriCamPos = OperationCamMov.Instance.transform.position;
        oriCamEuler = OperationCamMov.Instance.transform.eulerAngles;
        oriCamPosState = OperationCamMov.Instance.isIn;
        UIPlaying.Instance.arrowScript.HideToolAuto();
        DataManager.Instance.isShowBloodBagTutorial = true;
        UIPlaying.Instance.OnToolCancelBtnClick(null);
        UIPlaying.Instance.HideBanner();
        UIPlaying.Instance.SinglePauseBleeding();
        backBtn.active = true;
        HideGesture();
        UIPlaying.Instance.shopBtn.GetComponent<BoxCollider>().enabled = false;
        ShowHighLightBtn(DisplayBtnType.BloodBag, GestureType.Click);
        curTutorialStep = UITutorial.TutorialStep.BloodBagStart;
        UIPlaying.Instance.arrowScript.HideToolAuto();
        UIPlaying.Instance.UpdateAidBtnState();
    }

    //肾上腺素场景视角移动
    public void ShowAdrenalineTutorial()
    {
        // Same entry pattern. The AdrenalineStart back click then highlights the adrenaline
        // button, and the AdrenalineEnd click resumes bleeding and the timer and closes the panel.
        if (DataManager.Instance.isShowSBConfirm)
        {
            return;
        }
        if (UIPlaying.Instance != null && UIPlaying.Instance.sbTutorial != null)
        {
            UIPlaying.Instance.sbTutorial.HideAdvice();
        }
        oriCamPos = OperationCamMov.Instance.transform.position;
        oriCamEuler = OperationCamMov.Instance.transform.eulerAngles;
        oriCamPosState = OperationCamMov.Instance.isIn;
        UIPlaying.Instance.arrowScript.HideToolAuto();
        UIPlaying.Instance.DisableCamMovBtn();
        DataManager.Instance.isShowAdrenalineTutorial = true;
        UIPlaying.Instance.OnToolCancelBtnClick(null);
        UIPlaying.Instance.HideBanner();
        UIPlaying.Instance.SinglePauseBleeding();
        backBtn.active = true;
        HideGesture();
        ShowNurseLabel(LabelTextType.AdrenalineStart);
        UIPlaying.Instance.shopBtn.GetComponent<BoxCollider>().enabled = false;
        curTutorialStep = TutorialStep.AdrenalineStart;
        UIPlaying.Instance.arrowScript.HideToolAuto();
    }

    /// <summary>
    /// Same entry pattern. The SuperStypicStart back click then highlights the super styptic button
    /// with a click gesture.
    /// </summary>
    public void ShowSuperStypicTutorial()
    {
        if (DataManager.Instance.isShowSBConfirm)
        {
            return;
        }
        if (UIPlaying.Instance != null && UIPlaying.Instance.sbTutorial != null)
        {
            UIPlaying.Instance.sbTutorial.HideAdvice();
        }
        UIPlaying.Instance.HideBanner();
        oriCamPos = OperationCamMov.Instance.transform.position;
        oriCamEuler = OperationCamMov.Instance.transform.eulerAngles;
        oriCamPosState = OperationCamMov.Instance.isIn;
        UIPlaying.Instance.arrowScript.HideToolAuto();
        DataManager.Instance.isShowSuperStypicTutorial = true;
        UIPlaying.Instance.OnToolCancelBtnClick(null);
        UIPlaying.Instance.SinglePauseBleeding();
        backBtn.active = true;
        HideGesture();
        ShowNurseLabel(LabelTextType.SuperStypic);
        UIPlaying.Instance.shopBtn.GetComponent<BoxCollider>().enabled = false;
        curTutorialStep = TutorialStep.SuperStypicStart;
        UIPlaying.Instance.arrowScript.HideToolAuto();
    }

    //初始化所有按钮
    protected override void InitAllButton()
    {
        // Must run before any label or gesture call, because it caches textTweenPos and the
        // move-around sprite that those calls use.
        ButtonBase backBase = InitSingleButton(backBtn);
        backBase.OnClick = OnBackBtnClick;
        backBase.OnPress = OnBackBtnPress;
        backBase.Init(false, false, true);
        textTweenPos = textBack.gameObject.GetComponent<TweenPosition>();
        moveAroundGestreuSprite = movAroundGesture.gameObject.GetComponent<UISprite>();
    }

    //其它按钮点击
    private void OnOtherBtnClick(ButtonBase bBase)
    {
		// One-shot handler attached by ShowHighLightBtn for click gestures. It advances the step,
		// returns the clicked button to its original parent, and removes itself at the end, so a
		// second click on that button does nothing here.
		if(curTutorialStep == TutorialStep.ShowSelect)
        {
            StartCoroutine(HideNurse());
            curTutorialStep = TutorialStep.SelectLevel;
            Platform.Flurry_TutorialStep("SelectLevel_1");
        }
        else if(curTutorialStep == TutorialStep.RemoveHammer)
        {
            HideGesture();
            curTutorialStep = TutorialStep.RemoveBoneLabel;
            ChangeLabel(LabelTextType.RemoveBones);
            UIPlaying.Instance.toolCancelBoxCollider.enabled = false;
        }
        else if(curTutorialStep == TutorialStep.ClickBagBtn)
        {
            // ClickBagBtn leads on to the equip button highlight. The loop below then runs with
            // the step already set to ClickEquip, so the bag button gets its tall layout back.
            ShowHighLightBtn(DisplayBtnType.EquipBtn, GestureType.Click);
            curTutorialStep = TutorialStep.ClickEquip;
        }
        else if(curTutorialStep == TutorialStep.ClickEquip)
        {
            backBtn.active = false;
            UIManager.Instance.SetDisableDepth(UIManager.Instance.GetPanelDepth(UIManager.UIPanelType.Shop) - 1);
            HideGesture();
            // The equip click ends the bag flow: the back button is turned off, the gesture is
            // hidden and IsFirstBuyShopTool is cleared.
            DataManager.Instance.IsFirstBuyShopTool = false;
        }
        else if(curTutorialStep == TutorialStep.SelectAdrenaline)
        {
            backBtn.active = false;
        }
        // Only the entry whose button was clicked is returned; other highlighted buttons stay on
        // this panel.
        for(int i = 0; i < displayBtnList.Count; ++i)
        {
            if(bBase.gameObject == displayBtnList[i].btnGo)
            {
                GiveBtnBack(displayBtnList[i].type);
                if(curTutorialStep == TutorialStep.ClickEquip)
                {
                    UISprite bagSprite = bagBtnGo.GetComponent<UISprite>();
                    BoxCollider boxCol = bagBtnGo.GetComponent<BoxCollider>();
                    GameObject bagTitle = bagBtnGo.transform.GetChild(0).gameObject;

                    bagSprite.width = 90;
                    bagSprite.height = 576;
                    boxCol.center = Vector3.up * 266;
                    bagBtnGo.transform.localPosition = new Vector3(148, -16, 0);
                    bagTitle.transform.localPosition = new Vector3(0, 266, 0);
                }
                if(curTutorialStep == TutorialStep.RemoveBoneLabel)
                {
                    // Once the hammer step has moved to RemoveBoneLabel, the current tool
                    // selection is cancelled.
                    UIPlaying.Instance.OnToolCancelBtnClick(null);
                }
            }
        }
        bBase.OnClick -= OnOtherBtnClick;
    }

    //其它按钮拖拽
    private void OnOtherBtnDrag(ButtonBase bBase, Vector2 delta)
    {
        // Fires only in CameraMov, and only once the squared drag delta exceeds 10, meaning a move
        // longer than about 3.16 units. For example, (3, 2) gives 13 and counts, while (2, 2)
        // gives 8 and does not. It then switches the bubble to the tool box text, highlights the
        // tool box arrow with a press handler and unsubscribes itself.
        if(curTutorialStep == TutorialStep.CameraMov && Vector2.SqrMagnitude(delta) > 10)
        {
            HideGesture();
            ChangeLabel(LabelTextType.SelectBox);
            GiveBtnBack(DisplayBtnType.ToolUsedBtn);
            ShowHighLightBtn(DisplayBtnType.ToolBoxArrow, GestureType.RightDrag);
			
            OperationCamMov.Instance.LockFinger();
            bBase.m_ButtonIsPressed = false;
            curTutorialStep = TutorialStep.OpenBoxTweezers;
            bBase.OnDrag -= OnOtherBtnDrag;
        }
    }

    //其它按钮按下
    private void OnOtherBtnPressed(ButtonBase bBase)
    {
        // One-shot press handler. At OpenBoxTweezers it restarts the timer and puts the camera
        // rig, the main camera's parent, back at the pose saved when CameraMov began, then waits
        // for the tweezers. At any other step it only detaches itself.
        if(curTutorialStep == TutorialStep.OpenBoxTweezers)
        {
            UIPlaying.Instance.SingleStartTimer();
            Camera.mainCamera.transform.parent.position = oriCamPos;
            Camera.mainCamera.transform.parent.eulerAngles = oriCamEuler;
            backBtn.active = false;
            curTutorialStep = TutorialStep.SelectTweezers;
        }
        bBase.OnPress -= OnOtherBtnPressed;
    }

    //出现护士
    private IEnumerator ShowNurse()
    {
        // Waits one end-of-frame, then slides the nurse in from NurseHidePos only if she is more
        // than 10 units from nursePos, so a nurse already on screen stays put. The text bubble is
        // shown either way.
        yield return new WaitForEndOfFrame();
        if(UIPlaying.Instance != null)
        {
            UIPlaying.Instance.arrowScript.HideToolAuto();
        }
        if (Vector3.Distance(nurseTweenPos.transform.localPosition, nursePos) > 10)
        {
            nurseTweenPos.from = NurseHidePos;
            nurseTweenPos.to = nursePos;
            nurseTweenPos.duration = ShowNurseDuration;
            nurseTweenPos.ResetToBeginning();
            nurseTweenPos.PlayForward();
        }
        StartCoroutine(ShowTextLabel());
    }
	
	/// <summary>
	/// Waits 0.1 s, then slides the bubble from y = -400 up to -398 + textBack.height over 0.2 s;
	/// with a 100-unit back that is y = -298. Clearing isLabelMoving at the end lets OnBackBtnClick
	/// act again.
	/// </summary>
	private IEnumerator ShowTextLabel()
    {
        yield return new WaitForSeconds(0.1f);
        Vector3 textShowPos = new Vector3(27, -398 + textBack.height, 0);
        Vector3 textHidePos = new Vector3(27, -400, 0);

        textTweenPos.from = textHidePos;
        textTweenPos.to = textShowPos;
        textTweenPos.duration = ShowNurseDuration;
        textTweenPos.ResetToBeginning();
        textTweenPos.PlayForward();

        yield return new WaitForSeconds(ShowNurseDuration);
        isLabelMoving = false;
    }

    //隐藏护士
    private IEnumerator HideNurse()
    {
        // Mirrors ShowNurse: the nurse is animated only if she is more than 10 units from the
        // hidden spot, and only in that case is the bubble slid out too.
        yield return new WaitForEndOfFrame();
        if (Vector3.Distance(nurseTweenPos.transform.localPosition, NurseHidePos) > 10)
        {
            nurseTweenPos.from = nursePos;
            nurseTweenPos.to = NurseHidePos;
            nurseTweenPos.duration = ShowNurseDuration;
            nurseTweenPos.ResetToBeginning();
            nurseTweenPos.PlayForward();
            StartCoroutine(HideTextLabel());
        }
    }

    //显示护士气泡，参照Ex进入开始显示
    public void ShowNurseLabel(LabelTextType type)
    {
        // isLabelMoving is set before the text changes, so back clicks wait until ShowTextLabel
        // has finished.
        if(UIPlaying.Instance != null)
        {
            UIPlaying.Instance.arrowScript.HideToolAuto();
        }
        isLabelMoving = true;
        SetTutorialLabel(type);
        StartCoroutine(ShowNurse());
    }

    //隐藏护士气泡，参照退出结果界面
    public void HideNurseLabel()
    {
        StartCoroutine(HideNurse());
    }

    /// <summary>
    /// Slides the bubble out using the same positions as ShowTextLabel. If ChangeLabel asked for a
    /// swap, the new text is set while hidden and slid back in. About 0.4 s later the back button
    /// accepts input again, and the Welcome, CutBegin or OpenBoxTweezers step advances with its
    /// highlight.
    /// </summary>
    private IEnumerator HideTextLabel()
    {
        yield return new WaitForSeconds(0.1f);
        Vector3 textShowPos = new Vector3(27, -398 + textBack.height, 0);
        Vector3 textHidePos = new Vector3(27, -400, 0);

        textTweenPos.from = textShowPos;
        textTweenPos.to = textHidePos;
        textTweenPos.duration = ShowNurseDuration;
        textTweenPos.ResetToBeginning();
        textTweenPos.PlayForward();

        yield return new WaitForSeconds(ShowNurseDuration);

        // SetTutorialLabel changes textBack.height before ShowTextLabel reads it, so the show
        // position fits the new text.
        if (changeLabel)
        {
            SetTutorialLabel(curLabelType);
            StartCoroutine(ShowTextLabel());
        }

        yield return new WaitForSeconds(0.4f);

        backBtnResponse = true;

        if(changeLabel)
        {
            if(curTutorialStep == TutorialStep.Welcome)
            {
                ShowHighLightBtn(DisplayBtnType.SelectLevelBtn, GestureType.Click);
                curTutorialStep = TutorialStep.ShowSelect;
            }
            else if(curTutorialStep == TutorialStep.CutBegin)
            {
                // ToolUsedBtn is highlighted with no gesture, which makes it the btnBase that gets
                // the drag handler below. The camera rig pose is saved so OnOtherBtnPressed can
                // restore it.
                ShowHighLightBtn(DisplayBtnType.ToolUsedBtn, GestureType.Null);
                oriCamPos = Camera.mainCamera.transform.parent.position;
                oriCamEuler = Camera.mainCamera.transform.parent.eulerAngles;
                btnBase.OnDrag += OnOtherBtnDrag;
                curTutorialStep = TutorialStep.CameraMov;
                // The pointer starts at (0, -100, 0) and ping-pongs 100 units along (1, 1, 0)
                // normalized, reaching about (70.7, -29.3, 0).
                SetLeftAndRightGesture(Vector3.up * -100, Vector3.up + Vector3.right);
            }
            else if(curTutorialStep == TutorialStep.OpenBoxTweezers)
            {
                ShowHighLightBtn(DisplayBtnType.ToolBoxArrow, GestureType.RightDrag);
            }
            changeLabel = false;
        }
    }

    /// <summary>
    /// Queues a bubble text change: HideTextLabel slides the old text out, then sees changeLabel
    /// and shows the new text.
    /// </summary>
    private void ChangeLabel(LabelTextType type)
    {
        changeLabel = true;
        curLabelType = type;
        StartCoroutine(HideTextLabel());
    }

    //返回按钮点击
    private void OnBackBtnClick(ButtonBase btnBase)
    {
        // Ignores clicks while a step change is pending (backBtnResponse false) or while the
        // bubble is still sliding in.
        if (!backBtnResponse || isLabelMoving)
        {
            return;
        }

        if(UIPlaying.Instance != null)
        {
            UIPlaying.Instance.HideBanner();
        }
        if(curTutorialStep == TutorialStep.Welcome)
        {
            backBtnResponse = false;
            ChangeLabel(LabelTextType.StartButton);
            Platform.Flurry_TutorialStep("SelectLevelBtn");
        }
        else if(curTutorialStep == TutorialStep.CutBegin)
        {
            backBtnResponse = false;
            ChangeLabel(LabelTextType.CameraMov);
            GiveBtnBack(DisplayBtnType.HealthSlider);
            Platform.Flurry_TutorialStep("MoveCamera");
        }
        else if(curTutorialStep == TutorialStep.GetInFinish)
        {
            // GetInFinish opens the GameWin panel and drops this panel's Depth to -1, leaving
            // backBtnResponse true.
            backBtnResponse = true;
            UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.GameWin);
            Depth = -1;
        }
        else if(curTutorialStep == TutorialStep.RemoveBoneLabel)
        {
            backBtnResponse = false;
            curTutorialStep = TutorialStep.RemoveBone;
            Platform.Flurry_TutorialStep("Opt_RemoveBone");
            StopCoroutine("ShowTextLabel");
            // Clearing changeLabel drops any queued text swap before the nurse hides.
            changeLabel = false;
            HideNurseLabel();
            backBtn.active = false;
        }
        else if (curTutorialStep == TutorialStep.CTBegin)
        {
            backBtnResponse = false;
            backBtn.active = false;
            UIPlaying.Instance.SingleStartTimer();
			
            OperationCamMov.Instance.LockFinger();
            HideNurseLabel();

            // Shows a looping straight swipe between the screen positions of two world points that
            // differ only in z (18.1 to 7.4). The z values are zeroed so only screen x and y reach
            // SetMovStraightGesture.
            Vector3 startPos = new Vector3(5.03f, 5.6f,18.1f);
            Vector3 endPos = new Vector3(5.03f, 5.6f, 7.4f);
            Vector3 startScrPos = Camera.mainCamera.WorldToScreenPoint(startPos);
            Vector3 endScrPos = Camera.mainCamera.WorldToScreenPoint(endPos);
            startScrPos.z = 0;
            endScrPos.z = 0;
            SetMovStraightGesture(startScrPos, endScrPos, UITweener.Style.Loop);
        }
        else if (curTutorialStep == TutorialStep.CTStart)
        {
            backBtnResponse = false;
            curTutorialStep = TutorialStep.CTRule;
            ShowHighLightBtn(DisplayBtnType.CTGame, GestureType.Null);
            ChangeLabel(LabelTextType.CTRule);
            Platform.Flurry_TutorialStep("CT_Start");
        }
        else if (curTutorialStep == TutorialStep.CTRule)
        {
            backBtnResponse = false;
            GiveBtnBack(DisplayBtnType.CTGame);
            HideNurseLabel();
            UIPlaying.Instance.SingleStartTimer();
            backBtn.active = false;
        }
        else if (curTutorialStep == TutorialStep.CTResult)
        {
            backBtnResponse = false;
            // On a failed CT run the step is reset to CTBegin and this method calls itself, so the
            // CTBegin branch runs at once within the same click: the timer restarts and the push
            // gesture is shown again.
            if (UIPlaying.Instance.b_CTBedGameFail)
            {
                curTutorialStep = TutorialStep.CTBegin;
                backBtnResponse = true;
                hasTriedCtGame = true;
                UIPlaying.Instance.OnProfileCrossBtnClick(null);
                OnBackBtnClick(btnBase);
            }
            else
            {
                ChangeLabel(LabelTextType.CTResultAnalysis);
                UISprite backSprite = backBtn.GetComponent<UISprite>();
                // Alpha 0.01 makes the back button's sprite almost invisible while the button
                // stays active, and the heart in the CT result starts flashing.
                backSprite.color = new Color(1, 1, 1, 0.01f);
                curTutorialStep = TutorialStep.CTAnylasis;
                SetHeartFlash();
            }
        }
        else if (curTutorialStep == TutorialStep.CTAnylasis)
        {
            backBtnResponse = false;
            // Closes the CT tutorial. The panel is deactivated, the level index is set to 0, the
            // ShowCTTutorial key is stored if it is not there yet, and the operation scene is
            // loaded.
            gameObject.SetActiveRecursively(false);
			
            DataManager.Instance.curLevelIndex = 0;
            if(!PlayerPrefs.HasKey("ShowCTTutorial"))
            {
                PlayerPrefs.SetInt("ShowCTTutorial", 0);
                PlayerPrefs.Save();
            }
            UIManager.Instance.LoadScence("OperationScence");
        }
        else if(curTutorialStep == TutorialStep.ChuChanStart)
        {
            backBtn.active = false;
            DataManager.Instance.isShowAEDTutorial = true;
            HideNurseLabel();
            curTutorialStep = TutorialStep.SelectChuChan;
            UIPlaying.Instance.UpdateAidBtnState();
        }
        else if(curTutorialStep == TutorialStep.ChuChanRule)
        {
            GiveBtnBack(DisplayBtnType.CTGame);
            HideNurseLabel();
            backBtn.active = false;
        }
        else if(curTutorialStep == TutorialStep.ChuChanFinish)
        {
            // Undoes what ShowChuChanTutorial changed. It resumes bleeding and the timer, restores
            // the camera position, isIn and rotation saved at entry, restores tool states and the
            // camera, shop and cancel inputs, and marks the AED tutorial as shown.
            DataManager.Instance.isShowAEDTutorial = false;
            HideNurseLabel();
            backBtn.active = false;
            UIPlaying.Instance.SingleStartBleeding();
			
            UIPlaying.Instance.SingleStartTimer();
            UIPlaying.Instance.OnToolCancelBtnClick(null);
            OperationCamMov.Instance.transform.position = oriCamPos;
            OperationCamMov.Instance.isIn = oriCamPosState;
            if(oriCamPosState)
            {
                OperationCamMov.Instance.SetMaskAvalaible();
            }
            OperationCamMov.Instance.transform.eulerAngles = oriCamEuler;
            UIPlaying.Instance.arrowBoxCollider.enabled = true;
            SetAllToolState();
            UIPlaying.Instance.EnableCamMovBtn();
            UIPlaying.Instance.toolCancelBoxCollider.enabled = true;
            UIPlaying.Instance.shopBtn.GetComponent<BoxCollider>().enabled = true;
            DataManager.Instance.HasShowChuChanTutorial = true;
            UIPlaying.Instance.scrollView.enabled = true;

            if(OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.Hot || OperationCamMov.Instance.curScence ==
                OperationCamMov.ScenceName.BattlefiledHospital)
            {
                // Clears bit 27 of the culling mask only in the two listed scenes; the AND with
                // the complement keeps every other bit.
                Camera.mainCamera.cullingMask &= ~(1 << 27);
            }

            UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Tutorial);
        }
        else if(curTutorialStep == TutorialStep.ChuChanFail)
        {
            HideNurseLabel();
            // ChuChanFail goes back to ChuChanRule so the AED attempt can be tried again.
            curTutorialStep = TutorialStep.ChuChanRule;
            backBtn.active = false;
        }
        else if(curTutorialStep == TutorialStep.AdrenalineStart)
        {
            DataManager.Instance.isShowAdrenalineTutorial = true;
            UIPlaying.Instance.UpdateAidBtnState();
            HideNurseLabel();
            backBtn.active = false;
            curTutorialStep = TutorialStep.SelectAdrenaline;
            ShowHighLightBtn(DisplayBtnType.Adrenaline);
        }
        else if(curTutorialStep == TutorialStep.AdrenalineEnd)
        {
            // Resumes bleeding and the timer, restores tool and input state, and marks the
            // adrenaline tutorial as shown before closing the panel.
            DataManager.Instance.isShowAdrenalineTutorial = false;
            HideNurseLabel();
            backBtn.active = false;
            UIPlaying.Instance.SingleStartBleeding();

            UIPlaying.Instance.SingleStartTimer();
            UIPlaying.Instance.OnToolCancelBtnClick(null);
            UIPlaying.Instance.toolCancelBoxCollider.enabled = true;
            UIPlaying.Instance.shopBtn.GetComponent<BoxCollider>().enabled = true;
            DataManager.Instance.HasShowAdrenalineTutorial = true;

            UIPlaying.Instance.arrowBoxCollider.enabled = true;
            SetAllToolState();
            UIPlaying.Instance.EnableCamMovBtn();
            if(OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.Hot || OperationCamMov.Instance.curScence ==
                OperationCamMov.ScenceName.BattlefiledHospital)
            {
                Camera.mainCamera.cullingMask &= ~(1 << 27);
            }
            UIPlaying.Instance.scrollView.enabled = true;
            UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Tutorial);
        }
        else if(curTutorialStep == TutorialStep.SuperStypicStart)
        {
            DataManager.Instance.isShowSuperStypicTutorial = true;
            UIPlaying.Instance.UpdateAidBtnState();
            HideNurseLabel();
            backBtn.active = false;
            curTutorialStep = TutorialStep.SuperStypicSelect;
            ShowHighLightBtn(DisplayBtnType.SuperStypic, GestureType.Click);
        }
        else if(curTutorialStep == TutorialStep.OpenBoxHammer)
        {
            // OpenBoxHammer resumes the timer and highlights the tool box arrow for a drag. The
            // press handler attached there acts only at OpenBoxTweezers, so here it just detaches
            // on the first press.
            UIPlaying.Instance.SingleStartTimer();
            HideNurseLabel();
            curTutorialStep = TutorialStep.SelectHammer;
            ShowHighLightBtn(DisplayBtnType.ToolBoxArrow, GestureType.RightDrag);
            backBtn.active = false;
        }
        else if(curTutorialStep == TutorialStep.AdrenalExise)
        {
            UIPlaying.Instance.SingleStartTimer();
            UIPlaying.Instance.SingleStartBleeding();
            HideGesture();
            HideNurseLabel();
            backBtn.active = false;
            DataManager.Instance.HasShowAdrenalExiseTutorial = true;
            // Instance is cleared before the panel is disabled, so a later Awake can publish a new
            // instance.
            Instance = null;
            UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Tutorial);
        }
        else if(curTutorialStep == TutorialStep.ExpertStart)
        {
            // ExpertStart keeps its step and highlights the expert button with a click handler.
            ShowHighLightBtn(DisplayBtnType.Expert, GestureType.Click);
            HideNurseLabel();
        }
    }

    /// <summary>
    /// For AdrenalExise and RemoveBoneLabel, a press alone advances through the same click logic.
    /// RemoveBoneLabel clears backBtnResponse, so the click that follows that press is ignored.
    /// </summary>
    private void OnBackBtnPress(ButtonBase btnBase)
    {
        if(curTutorialStep == UITutorial.TutorialStep.AdrenalExise ||
            curTutorialStep == UITutorial.TutorialStep.RemoveBoneLabel)
        {
            OnBackBtnClick(btnBase);
        }
    }

    /// <summary>
    /// Finds the heart graphic inside the CT result button: the first child three levels down, then
    /// the first child of "Heart". It then adds a ping-pong TweenColor between alpha 1 and 0.5
    /// every 0.2 s. If several CTResult entries exist, the last one's heart is used, and each call
    /// adds another TweenColor.
    /// </summary>
    private void SetHeartFlash()
    {
        GameObject heart = null;
        for (int i = 0; i < displayBtnList.Count; ++i)
        {
            if (displayBtnList[i].type == DisplayBtnType.CTResult)
            {
                GameObject ct = displayBtnList[i].btnGo.transform.GetChild(0).GetChild(0).GetChild(0).gameObject;
                heart = ct.transform.FindChild("Heart").GetChild(0).gameObject;
            }
        }
        if (heart != null)
        {
            TweenColor tweenColor = heart.AddComponent<TweenColor>();
            tweenColor.from = new Color(1, 1, 1, 1);
            tweenColor.to = new Color(1, 1, 1, .5f);
            tweenColor.duration = ShowNurseDuration;
            tweenColor.style = UITweener.Style.PingPong;
            tweenColor.ResetToBeginning();
            tweenColor.PlayForward();
        }
    }

    /// <summary>
    /// Runs every frame from PanelUpdate but acts only in the tutorial level (curLevelIndex below
    /// 0) during RemoveBone. It counts FlyBone children of throwContainer that are still near the
    /// screen center and above world y 4.2. Once fewer than 3 remain, the tutorial moves on to the
    /// laser step.
    /// </summary>
    public void ThrowBone()
    {
        if (DataManager.Instance.curLevelIndex >= 0)
        {
            return;
        }
        if (Instance.curTutorialStep != UITutorial.TutorialStep.RemoveBone)
        {
            return;
        }
        Vector3 boneScreenPos = Vector3.zero;
		Vector3 center = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		bool startMov = false;
        int boneCounter = 0;
        for (int i = 0; i < SelectTool.Instance.throwContainer.transform.childCount; ++i)
        {
            if (SelectTool.Instance.throwContainer.transform.GetChild(i).gameObject.layer == (int)GameDefine.GameLayer.FlyBone)
            {
                Vector3 pos = SelectTool.Instance.throwContainer.transform.GetChild(i).position;
                Vector3 viewPos = Camera.mainCamera.WorldToScreenPoint(pos);
                viewPos.z = 0;
				
				float dis = Vector3.Distance(center,  viewPos);
				// The radius is Screen.width / 2.5, so on a 1280-pixel-wide screen a bone counts
				// while it is within 512 pixels of the center.
				if(dis < Screen.width / 2.5f && pos.y > 4.2f)
				{
					startMov = true;
					boneScreenPos = viewPos;
					++ boneCounter;
				}
            }
        }
		
		// A single finger down hides the gestures. On release, a looping swipe is shown from the
		// last counted bone toward the upper right by Screen.width / 3 on both axes, for example
		// +426 pixels each on a 1280-wide screen with integer division. If no bone was counted,
		// the swipe starts at the screen origin.
		if(Input.touchCount == 1)
		{
			Instance.HideGesture();
			if(Input.touches[0].phase == TouchPhase.Ended)
			{
				SetMovStraightGesture(boneScreenPos, boneScreenPos + new Vector3(Screen.width / 3, Screen.width / 3, 0), 
					UITweener.Style.Loop);
			}
		}
		
		if(!startMov || boneCounter < 3)
		{
			// Moving to SelectLazer shows the arrow again and deactivates the tutorial bone and
			// the bone container, so later frames count no bones.
			UIPlaying.Instance.arrowScript.gameObject.SetActiveRecursively(true);
       		curTutorialStep = TutorialStep.SelectLazer;
        	ShowNurseLabel(LabelTextType.CutHeart);
        	SelectTool.Instance.tutorialBone.SetActiveRecursively(false);
        	ShowNurseLabel(LabelTextType.CutHeart);
        	SelectTool.Instance.throwContainer.SetActiveRecursively(false);
		}
    }

    protected override void PanelUpdate()
    {
        ThrowBone();
    }
    #endregion
    #region 高亮显示相关
    /// <summary>
    /// Gesture chosen in ShowHighLightBtn: Click also attaches the one-shot click handler,
    /// RightDrag attaches the press handler, and Null only highlights.
    /// </summary>
    public enum GestureType
    {
        Click,
        RightDrag,
        Null,
    }

    public enum DisplayBtnType
    {
        SelectLevelBtn,
        TutorialLevel_1,
        HealthSlider,
        ToolBox,
        ToolBoxArrow,
        TweezerBar,
        KnifeBar,
        ToolUsedBtn,
        CamMovBtn,
        ToolCancelBtn,
        CaseBtn,
        Case,
        CTGame,
        CTResult,
        BagBtn,
        EquipBtn,
        AED,
        Adrenaline,
        SuperStypic,
        Expert,
        BloodBag,
    }

    /// <summary>
    /// Records where a highlighted button came from, so it can be returned after it has been moved
    /// onto this panel.
    /// </summary>
    public struct DisplayBtn
    {
        public GameObject btnGo;
        public DisplayBtnType type;
        public Vector3 oriLocalPos;
        public GameObject oriParent;

        /// <summary>
        /// The button must have a parent when it is registered, because the parent's GameObject is
        /// read here.
        /// </summary>
        public DisplayBtn(GameObject btn, DisplayBtnType btnType)
        {
            btnGo = btn;
            type = btnType;
            oriLocalPos = btn.transform.localPosition;
            oriParent = btn.transform.parent.gameObject;
        }
    }

    /// <summary>
    /// Moves the first registered button of the given type onto this panel, shows the back button
    /// and sets btnBase. The gesture type decides which one-shot handler is attached. If the list
    /// was never created, it returns without doing anything.
    /// </summary>
    public void ShowHighLightBtn(DisplayBtnType type, GestureType gestureType = GestureType.Click)
    {
        if (displayBtnList == null)
        {
            return;
        }

        backBtn.active = true;

        for (int i = 0; i < displayBtnList.Count; ++i)
        {
            if (displayBtnList[i].type == type)
            {
                btnBase = displayBtnList[i].btnGo.GetComponent<ButtonBase>();
                SetBtnHighLight(displayBtnList[i].btnGo);
				if(type == DisplayBtnType.TutorialLevel_1)
                {
                    // The first tutorial level's "Lock" child is hidden while the button is
                    // highlighted.
                    displayBtnList[i].btnGo.transform.Find("Lock").gameObject.SetActiveRecursively(false);
                }
                if (gestureType == GestureType.Click)
                {
                    SetClickGesture(Vector3.zero, displayBtnList[i].btnGo);
                    if (btnBase != null)
                    {
                        btnBase.OnClick += OnOtherBtnClick;
                    }

                }
                else
                {
                    if (gestureType == GestureType.RightDrag)
                    {
                        SetRightDragGesture(Vector3.zero, Vector3.right, displayBtnList[i].btnGo);
                        if (btnBase != null)
                        {
                            btnBase.OnPress += OnOtherBtnPressed;
                        }
                    }
                }
                break;
            }
        }

    }

    /// <summary>
    /// Keeps the button's world position while changing its parent, by converting that position
    /// into this panel's local space. The off/on toggle re-runs the object's disable and enable
    /// callbacks under the new parent.
    /// </summary>
    private void SetBtnHighLight(GameObject btnGo)
    {
        Vector3 point = btnGo.transform.position;
        btnGo.transform.parent = transform;
        btnGo.transform.localPosition = transform.InverseTransformPoint(point);
        btnGo.SetActiveRecursively(false);
        btnGo.SetActiveRecursively(true);
    }

    /// <summary>
    /// Returns every registered button and empties the list, so any later highlight needs new
    /// SetDisplayBtn calls.
    /// </summary>
    private void GiveAllBtnBack()
    {
        for (int i = 0; i < displayBtnList.Count; ++i)
        {
            GiveBtnBackToOriParent(displayBtnList[i]);
        }
        displayBtnList.Clear();
    }

    /// <summary>
    /// A button whose original parent no longer exists is destroyed instead of being returned.
    /// </summary>
    private void GiveBtnBackToOriParent(DisplayBtn displayBtn)
    {
        if (displayBtn.oriParent == null)
        {
            Destroy(displayBtn.btnGo);
            return;
        }
        displayBtn.btnGo.transform.parent = displayBtn.oriParent.transform;
        displayBtn.btnGo.transform.localPosition = displayBtn.oriLocalPos;
        displayBtn.btnGo.SetActiveRecursively(false);
        displayBtn.btnGo.SetActiveRecursively(true);
    }

    /// <summary>
    /// Returns and unregisters only the first entry of the type; breaking right after RemoveAt
    /// keeps the loop from running over the shifted list.
    /// </summary>
    private void GiveBtnBack(DisplayBtnType type)
    {
        for (int i = 0; i < displayBtnList.Count; ++i)
        {
            if (displayBtnList[i].type == type)
            {
                GiveBtnBackToOriParent(displayBtnList[i]);
                displayBtnList.RemoveAt(i);
                break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Creates the list on first use. Adding the same button twice makes two entries.
    /// </summary>
    public void SetDisplayBtn(GameObject btn, DisplayBtnType type)
    {
        if (displayBtnList == null)
        {
            displayBtnList = new List<DisplayBtn>();
        }
        displayBtnList.Add(new DisplayBtn(btn, type));
    }

    /// <summary>
    /// Picks the text by (int)type - 1, so Welcom = 1 reads entry 0. The back is sized 40 units
    /// taller than the label, and the label is moved down by half the back height: a 60-unit label
    /// gives a 100-unit back and a label at (-123, -50, 0).
    /// </summary>
    public void SetTutorialLabel(LabelTextType type)
    {
        tutorialText.text = tutorialLabelText[(int)type - 1];
        textBack.height = tutorialText.height + 40;

        int offset = textBack.height >> 1;
        tutorialText.transform.localPosition = Vector3.right * (-123) - Vector3.up * offset;
    }

    #region 手势相关
    public void SetClickGesture(Vector3 pos, Color col, GameObject go = null)
    {
        SetClickGesture(pos, go);
    }

    /// <summary>
    /// Hides the other gestures, then puts the click hand's parent at the target's position in this
    /// panel's space plus pos, or at pos alone when there is no target. It plays one 0.3 s scale
    /// pulse from 0.8 to 1.
    /// </summary>
    public void SetClickGesture(Vector3 pos, GameObject go = null)
    {
        HideGesture();
        clickGesture.gameObject.active = true;
        if (go != null)
        {
            clickGesture.transform.parent.localPosition = transform.InverseTransformPoint(go.transform.position) + pos;
        }
        else
        {
            clickGesture.transform.parent.localPosition = pos;
        }
        if(clickGestureSprite == null)
        {
            clickGestureSprite = clickGesture.gameObject.GetComponent<UISprite>();
        }

        clickGesture.from = Vector3.one * 0.8f;
        clickGesture.to = Vector3.one;
        clickGesture.duration = 0.3f;
        clickGesture.ResetToBeginning();
        clickGesture.PlayForward();
    }

    /// <summary>
    /// Loops the drag hand from its start to dis units along dir. With pos zero, dir right and the
    /// default 80, it moves from the target to 80 units right of it each second.
    /// </summary>
    public void SetRightDragGesture(Vector3 pos, Vector3 dir, GameObject go = null, int dis = 80)
    {
        HideGesture();
        rightDragGesture.gameObject.SetActiveRecursively(true);
        if (go != null)
        {
            rightDragGesture.transform.localPosition = transform.InverseTransformPoint(go.transform.position) + pos;
        }
        else
        {
            rightDragGesture.transform.localPosition = pos;
        }
        rightDragGesture.style = UITweener.Style.Loop;
        rightDragGesture.from = rightDragGesture.transform.localPosition;
        rightDragGesture.to = rightDragGesture.transform.localPosition + dis * dir.normalized;
        rightDragGesture.duration = 1;
        rightDragGesture.ResetToBeginning();
        rightDragGesture.PlayForward();
    }

    /// <summary>
    /// Two hands start 26 units from pos on opposite sides and move outward to dis units. With dir
    /// (1, 1, 0) and dis 80, the right hand loops from about +18.4 to +56.6 on each axis, and the
    /// left hand mirrors it.
    /// </summary>
    public void SetLeftAndRightDragGesture(Vector3 pos, Vector3 dir, int dis = 80)
    {
        HideGesture();
        dir = dir.normalized;
        rightDragGesture.gameObject.SetActiveRecursively(true);
        leftDragGesture.gameObject.SetActiveRecursively(true);
        rightDragGesture.transform.localPosition = pos;
        leftDragGesture.transform.localPosition = pos;
        
        rightDragGesture.style = UITweener.Style.Loop;
        rightDragGesture.from = rightDragGesture.transform.localPosition + 26 * dir;
        rightDragGesture.to = rightDragGesture.transform.localPosition + dis * dir;
        rightDragGesture.duration = 1;
        rightDragGesture.ResetToBeginning();
        rightDragGesture.PlayForward();

        leftDragGesture.style = UITweener.Style.Loop;
        leftDragGesture.from = leftDragGesture.transform.localPosition - 26 * dir;
        leftDragGesture.to = leftDragGesture.transform.localPosition - dis * dir;
        leftDragGesture.duration = 1;
        leftDragGesture.ResetToBeginning();
        leftDragGesture.PlayForward();  
    }

    /// <summary>
    /// Turns the sprite so its right axis points along dir, then ping-pongs it from the start to
    /// dis units along dir, taking 1 s each way.
    /// </summary>
    private void SetLeftAndRightGesture(Vector3 pos, Vector3 dir, GameObject go = null, int dis = 100)
    {
        HideGesture();
        rightAndLeftGesture.gameObject.SetActiveRecursively(true);
        if (go != null)
        {
            rightAndLeftGesture.transform.localPosition = transform.InverseTransformPoint(go.transform.position) + pos;
        }
        else
        {
            rightAndLeftGesture.transform.localPosition = pos;
        }

        rightAndLeftGesture.transform.right = dir;
        rightAndLeftGesture.style = UITweener.Style.PingPong;
        rightAndLeftGesture.from = rightAndLeftGesture.transform.localPosition;
        rightAndLeftGesture.to = rightAndLeftGesture.transform.localPosition + dis * dir.normalized;
        rightAndLeftGesture.duration = 1;
        rightAndLeftGesture.ResetToBeginning();
        rightAndLeftGesture.PlayForward();
    }

    /// <summary>
    /// Hides all six gesture objects; for the move-around gesture, its parent is hidden.
    /// </summary>
    public void HideGesture()
    {
        clickGesture.gameObject.active = false;
        rightDragGesture.gameObject.SetActiveRecursively(false);
        rightAndLeftGesture.gameObject.SetActiveRecursively(false);
        movAroundGesture.transform.parent.gameObject.SetActiveRecursively(false);
        movStraightGesture.gameObject.SetActiveRecursively(false);
        leftDragGesture.gameObject.SetActiveRecursively(false);
    }

    public void SetMovAroundGesture(Vector3 pos, Color col)
    {
        SetMovAroundGesture(pos);
    }

    /// <summary>
    /// pos is in screen pixels. It is turned into world space through the UI camera and then into
    /// this panel's local space, with z flattened to 0. The "MovAroundGesture" clip is set to loop
    /// before it plays.
    /// </summary>
    public void SetMovAroundGesture(Vector3 pos)
    {
        HideGesture();
        movAroundGesture.transform.parent.gameObject.SetActiveRecursively(true);
        Vector3 point = transform.InverseTransformPoint(UICamera.currentCamera.ScreenToWorldPoint(pos));
        point.z = 0;
        movAroundGesture.transform.parent.localPosition = point;
        movAroundGesture.animation["MovAroundGesture"].wrapMode = WrapMode.Loop;
        movAroundGesture.animation.Play("MovAroundGesture");
        if(moveAroundGestreuSprite == null)
        {
            moveAroundGestreuSprite = movAroundGesture.gameObject.GetComponent<UISprite>();
        }
    }

    /// <summary>
    /// Both ends are screen positions converted into this panel's local space through the UI
    /// camera; each pass of the tween takes 1 s in the given style.
    /// </summary>
    public void SetMovStraightGesture(Vector3 startPos, Vector3 endPos, UITweener.Style style = UITweener.Style.Loop)
    {
        HideGesture();
        movStraightGesture.gameObject.SetActiveRecursively(true);
        Vector3 start = transform.InverseTransformPoint(UICamera.currentCamera.ScreenToWorldPoint(startPos));
        Vector3 end = transform.InverseTransformPoint(UICamera.currentCamera.ScreenToWorldPoint(endPos));
        movStraightGesture.from = start;
        movStraightGesture.to = end;
        movStraightGesture.duration = 1;
        movStraightGesture.style = style;
        movStraightGesture.ResetToBeginning();
        movStraightGesture.PlayForward();
    }
    #endregion

    #region 缝合提示
    /// <summary>
    /// Builds an inactive strip of quads that marks stitch positions along the wound. The wound
    /// mesh is read as groups of three vertices, and every 30 groups give one quad built from the
    /// middle group of that run. For example, 540 vertices make 180 groups, so 6 quads, 24 vertices
    /// and 36 triangle indices; leftover groups short of 30 are dropped.
    /// </summary>
    private void GenerateSurturePromptArea(MeshFilter woundMesh)
    {
        GameObject surturePromptObj = new GameObject("SurturePrompt");
        surturePromptObj.transform.parent = SelectTool.Instance.surturePromptContainer.transform;
        surturePromptObj.transform.position = woundMesh.transform.position;
        surturePromptObj.transform.rotation = woundMesh.transform.rotation;
        surturePromptObj.layer = 9;
        MeshFilter promptMeshFilter = surturePromptObj.AddComponent<MeshFilter>();
        surturePromptObj.AddComponent<MeshRenderer>();
        promptMeshFilter.renderer.material = Resources.Load("SurturePrompt") as Material;

        int segment = 30;
        int vertexCount = woundMesh.mesh.vertices.Length / 3 / segment;
        vertexCount *= 4;
        Vector3[] surtureVert = new Vector3[vertexCount];
        Vector3[] surtureNorm = new Vector3[vertexCount];
        Vector2[] surtureUV = new Vector2[vertexCount];
        int[] surtureTriangle = new int[vertexCount / 4 * 6];
        float width = 0.025f;
        // step points from the first vertex to the first vertex of the last group, and every quad
        // is 0.025 units wide along it.
        Vector3 step = woundMesh.mesh.vertices[woundMesh.mesh.vertices.Length - 3] - woundMesh.mesh.vertices[0];
        step = step.normalized;
        for (int i = 0, iMax = vertexCount / 4; i < iMax; ++i)
        {
            // For quad i the middle group is group i * 30 + 15, so quad 0 reads vertices 45 to 47
            // and quad 1 reads vertices 135 to 137.
            int offset = (i * segment + segment / 2) * 3;
            int uOffset = i * 4;
            Vector3 dir = woundMesh.mesh.vertices[offset + 1] - woundMesh.mesh.vertices[offset];
            // The two base corners are the group's second and third vertices, moved by plus and
            // minus dir, where dir is the offset between the group's first two vertices.
            surtureVert[uOffset] = woundMesh.mesh.vertices[offset + 1] + dir;
            surtureVert[uOffset + 1] = woundMesh.mesh.vertices[offset + 2] - dir;
            surtureVert[uOffset + 2] = surtureVert[uOffset] + step * width;
            surtureVert[uOffset + 3] = surtureVert[uOffset + 1] + step * width;

            surtureNorm[uOffset] = woundMesh.mesh.normals[offset + 1];
            surtureNorm[uOffset + 1] = woundMesh.mesh.normals[offset + 2];
            surtureNorm[uOffset + 2] = surtureNorm[uOffset];
            surtureNorm[uOffset + 3] = surtureNorm[uOffset + 1];

            surtureUV[uOffset] = new Vector2(1, 1);
            surtureUV[uOffset + 1] = new Vector2(0, 1);
            surtureUV[uOffset + 2] = new Vector2(1, 0);
            surtureUV[uOffset + 3] = new Vector2(0, 0);
        }
        // Each quad uses triangles (0, 2, 1) and (1, 2, 3), counted from its first vertex.
        for (int i = 0, iMax = surtureTriangle.Length; i < iMax; i += 6)
        {
            int offset = i / 6 * 4;
            surtureTriangle[i] = offset;
            surtureTriangle[i + 1] = offset + 2;
            surtureTriangle[i + 2] = offset + 1;
            surtureTriangle[i + 3] = offset + 1;
            surtureTriangle[i + 4] = offset + 2;
            surtureTriangle[i + 5] = offset + 3;
        }
        promptMeshFilter.mesh.vertices = surtureVert;
        promptMeshFilter.mesh.normals = surtureNorm;
        promptMeshFilter.mesh.uv = surtureUV;
        promptMeshFilter.mesh.triangles = surtureTriangle;
        surturePromptObj.active = false;
    }
    #endregion
    /// <summary>
    /// Step values start at 1. ShowAdrenalExiseTutorial compares them as a range, so ChuChanStart
    /// through ChuChanFail must stay adjacent.
    /// </summary>
    public enum TutorialStep
    {
        Welcome = 1,
        ShowSelect,
        SelectLevel,
        CutBegin,
        OpenBoxTweezers,
        CameraMov,
        SelectTweezers,
        SelectSyrine,
        SelectKnife,
        SelectRetractor,
        DragWound,
        GetInFinish,
        OpenBoxHammer,
        SelectHammer,
        SelectLazer,
        SelectSpray,
        SelectHeart,
        SelectNeedle,
        SelectBandage,
        RemoveHammer,
        RemoveBone,
        RemoveBoneLabel,
        CutHeart,
        SurtureFinish,
        SignName,
        CTBegin,
        PushBed,
        CTStart,
        CTRule,
        CTResult,
        CTAnylasis,
        ChuChanStart,
        ChuChanFinish,
        SelectChuChan,
        ChuChanRule,
        ChuChanFail,
        AdrenalineStart,
        SelectAdrenaline,
        AdrenalineEnd,
        AdrenalExise,
        ClickBagBtn,
        ClickEquip,
        SuperStypicStart,
        SuperStypicSelect,
        SuperStypicEnd,
        ExpertStart,
        ExpertEnd,
        BloodBagStart,
        BloodBagEnd,
        Null,
    }

    /// <summary>
    /// Values start at 1 and each one maps to tutorialLabelText[value - 1], so a new value needs a
    /// matching entry at the same position.
    /// </summary>
    public enum LabelTextType
    {
        Welcom = 1,
        StartButton,
        CTBegin,
        CTStart,
        CTRule,
        CTResult,
        CTResultAnalysis,
        HpBar,
        CameraMov,
        SelectBox,
        SelectInvasive,
        SelectKnife,
        OpenCut,
        GetIn,
        FinishGetIn,
        SelectHammer,
        RemoveHammer,
        RemoveBones,
        CutHeart,
        StopBleeding,
        ChooseHeart,
        GetOut,
        Suture,
        DressWound,
        Finish,
        CTFail,
        ChuChanStart,
        ChuChanRule,
        ChuChanFinish,
        ChuChanFail,
        AdrenalineStart,
        AdrenalineEnd,
        AdrenalExise,
        SuperStypic,
        Expert,
    }
}

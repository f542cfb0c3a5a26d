/*
 * Drives an in-surgery tutorial overlay: a nurse sprite and a text bubble slide in to show one
 * advice string at a time, chosen by the current level and advanced by the shared counter
 * curIndex. Init must run first; it looks up the child objects, wires the buttons and picks the
 * string list and tool-step table for the level. ShowAdvice shows the string at curIndex and
 * applies that step's side effects: a red highlight box, finger hints, a single clickable button,
 * or a highlighted tool scrolled into view. It also pauses the play timer and advances curIndex.
 * HideAdvice reverses the slide, restores saved tool states, restarts the timer and, for a few
 * early steps, chains into the next advice after the tween duration. Advice is dismissed through
 * the back button, the gesture touch handling in Update, or any ended touch once no blocker is
 * visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UISBTutorial : UIPanelFunc {
    private GameObject backBtn;
    public GameObject clickFinger;
    private UISprite nurse;

    private TweenPosition nurseTweenPos;
    private TweenPosition labelTweenPos;

    private UILabel label;

    /// <summary>
    /// Advice strings for the current level, indexed by curIndex; Init leaves it empty for levels
    /// with no list, so ShowAdvice returns at once for them.
    /// </summary>
    string[] curLabelList;

    /// <summary>
    /// Level 0 steps; ShowAdvice keys its side effects on these positions, so inserting or removing
    /// a string shifts the red area, button or tool highlight of every later step.
    /// </summary>
    private string[] tutorial1 = new string[] { 
        "As a doctor, you must learn to read patient profile.",
        "The red part in the CT image shows the problematic organ of the patient.You can see this patient has a heart problem.", 
        "The pathologist also gives a treatment advice listed here.It can help you confirm what kind of surgery you need to opearate.", 
        "Now let's begin.",
        "As the patient has a heart problem, you had better enlarge the chest place for easily control.",
        "Never forget the first step, select the forceps to do disinfection.", 
        "Select narcotic to make the patient narcosis to avoid painful.", 
        "Important step is coming, pick up your scalpel.", 
        "Open cut now, be quick!",
        "Tap thoracoscope to get into the patient's body.",
        "Good, you can see the problematic heart now. Pick up a hammar to break his ribs.",
        "The most important step, user laser to cut the heart down.", 
        "Put down the laser machine and move the pieces left in the chest away.", 
        "The vessels are bleeding terribly! Use styptic to stop bleeding.",
        "Choose a new heart and put it into the patient's chest.",
        "Good! You can get out of the patient's chest now.", 
        "It's time to suture the wound and stop bleeding.",
        "Fine, the last step, dress the wound.",
        "If you think you have done all right, you can sign your signature to claim accomplishment."};



    /// <summary>
    /// Level 1 steps; positions 1, 6, 11 and 14 carry special actions in ShowAdvice, and 2-5, 7-10
    /// and 12-13 highlight tools through toolStep2.
    /// </summary>
    private string[] tutorial2 = new string[]{
        "A good doctor need to work in any possible places to help patients.", 
        "Do not forget read the patient profile first and check what happened.",
        "Never forget the first step, select the forceps to do disinfection.", 
        "Select narcotic to make the patient narcosis to avoid painful.", 
        "Important step is coming, pick up your scalpel.", 
        "Open cut now, be quick!",
        "Tap thoracoscope to get into the patient's body.",
        "Pick up your scalpel.",
        "Use forceps with plate to remove the foreign bodies.",
        "Suture the wound now.",
        "Use styptic to stop bleeding.",
        "Good! You can get out of the patient's chest now.",
        "It's time to suture the wound and stop bleeding.",
        "Fine, the last step, dress the wound.",
        "If you think you have done all right, you can sign your signature to claim accomplishment."};

    /// <summary>
    /// Level 2 steps; position 1 reveals the case result area.
    /// </summary>
    private string[] tutorial3 = new string[]{
        "I hope you can do it well without too many advices.",        
        "If you think you have done all right, you can sign your signature to claim accomplishment."};

    /// <summary>
    /// Used by Init for level 4.
    /// </summary>
    private string[] tutorial4 = new string[]{
        "If you don't know what to do next, just call the expert doctor to help you."
    };
    /// <summary>
    /// Used by Init for level 3.
    /// </summary>
    private string[] tutorial5 = new string[] {
        "In the emergency mode, you have limited time to finish the surgery. Please be hurry!"
    };




    // number 0-10 is the indexes of all the tools
    private int[] toolStep1 = new int[] { 1, 2, 3, 4, 9, 8, 7, 0, 5, 6 };
    /// <summary>
    /// Level 1 table, read by the same SetToolHighLight(int) lookup; entries may repeat, so one
    /// tool can be highlighted at several steps (tool 2 at positions 2 and 4, tool 4 at positions 6
    /// and 8).
    /// </summary>
    private int[] toolStep2 = new int[] { 0, 1, 2, 3, 2, 9, 4, 6, 4, 5 };

    private GameObject camBtn;
    private GameObject caseBtn;
    private GameObject cancelBtn;
    private GameObject profileCrossBtn;


    // the buttons will be forbinden, so we disabled their collision box
    private BoxCollider camBoxCollider;
    private BoxCollider caseBoxCollider;
    private BoxCollider cancelBoxCollider;
    private BoxCollider profileBoxClollider;


    /// <summary>
    /// Two-finger hint shown at level 0 step 4; OnBtnClick and Update swap it for oneFinger before
    /// the advice can close.
    /// </summary>
    private GameObject finger;
    private GameObject oneFinger;

    public GameObject shopBtn;


    /// <summary>
    /// Selects the one collider that EnableBtn turns back on.
    /// </summary>
    private enum ButtonType
    { 
        Cam,
        Case,
        Cancel,
        ProfileCross
    

    }
    public enum AdviceType
    {
        CancelRotation = 4
    }

    /// <summary>
    /// Keeps the first panel that wakes as the shared Instance; later ones leave it unchanged.
    /// </summary>
    protected override void PanelAwake() {
        if (Instance == null) {
            Instance = this;
        }
    }


    /// <summary>
    /// The case, camera and cancel handlers forward the click to UIPlaying and then close the
    /// current advice, which may chain into the next one.
    /// </summary>
    void OnCaseBtnClick(ButtonBase btnBase) {
        UIPlaying.Instance.OnCaseBtnClick(btnBase);
        HideAdvice();
    }

    void OnMovBtnClick(ButtonBase btnBase) {
        UIPlaying.Instance.OnCamMovBtnClick(btnBase);
        HideAdvice();
    }

    void OnCancelBtnClick(ButtonBase btnBase) {
        UIPlaying.Instance.OnToolCancelBtnClick(btnBase);
        HideAdvice();
    }

    /// <summary>
    /// Unlike the other forwarded buttons, this one does not call HideAdvice; it only clears the
    /// red box and sets canShowTwoFinger.
    /// </summary>
    void OnProfileCrossBtnClick(ButtonBase btnBase) {
        UIPlaying.Instance.OnProfileCrossBtnClick(null);


        canShowTwoFinger = true;
        redAreaTweenAlpha.gameObject.active = false;

    }

    /// <summary>
    /// ShowAdvice calls this first, so a step that enables nothing leaves all four buttons
    /// unclickable.
    /// </summary>
    private void DisableAllButtons() {
        camBoxCollider.enabled = false;
        caseBoxCollider.enabled = false;
        profileBoxClollider.enabled = false;
        cancelBoxCollider.enabled = false;
    }

    /// <summary>
    /// Leaves exactly one of the four colliders enabled.
    /// </summary>
    private void EnableBtn(ButtonType type) {
        DisableAllButtons();

        switch (type) {
            case ButtonType.Cam:
                camBoxCollider.enabled = true;
                break;
            case ButtonType.Case:
                caseBoxCollider.enabled = true;
                break;
            case ButtonType.Cancel:
                cancelBoxCollider.enabled = true;
                break;
            case ButtonType.ProfileCross:
                profileBoxClollider.enabled = true;
                break;
        }
    }

    /// <summary>
    /// Opens the shop in place of the tutorial: it closes the profile, slides the nurse and bubble
    /// out and deactivates this whole panel without going through HideAdvice, so curIndex, the
    /// saved tool states and the paused timer are left as they are.
    /// </summary>
    void OnShopBtnClick(ButtonBase btnBase) {
        UIPlaying.Instance.arrowScript.HideToolAuto();

        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Shop);
        UIPlaying.Instance.OnProfileCrossBtnClick(btnBase);
        shopBtn.SetActiveRecursively(false);
        backSprite.color = new Color(0, 0, 0, 0.01f);
        backBtn.active = false;
        nurseTweenPos.PlayReverse();

        labelTweenPos.PlayReverse();
        gameObject.SetActiveRecursively(false);

    }

    void OnBackBtnClick(ButtonBase btnBase) {
        HideAdvice();
    }


    /// <summary>
    /// Set by ShowAdvice and cleared by HideAdvice; ShowNextAdvice sets it before the chained step
    /// appears.
    /// </summary>
    public bool isShown = false;

    /// <summary>
    /// Does nothing when UIPlaying reports that no advice is needed; otherwise Update starts moving
    /// the finger onto the first knife wound every frame.
    /// </summary>
    public void ShowClickFinger() {
        if (!UIPlaying.Instance.needAdvice) {
            return;
        }
        showClick = true;
        clickFinger.SetActiveRecursively(true);
    }

    /// <summary>
    /// Projects the first child of the knife wound container from world to screen with the main
    /// camera, then back to world with the UI camera and into this panel's local space, so the
    /// finger follows the wound as the scene camera moves. With no wound, the finger keeps its last
    /// position.
    /// </summary>
    void _ShowClickFinger() {
        if (SelectTool.Instance.knifeWoundContainer.transform.childCount == 0) {
            return;
        }
        Vector3 pos = SelectTool.Instance.knifeWoundContainer.transform.GetChild(0).position;

        Vector3 screenPos = Camera.mainCamera.WorldToScreenPoint(pos);
        // Depth is dropped so the UI camera unprojects the point at z 0.
        screenPos.z = 0;

        Vector3 worldPos = UICamera.mainCamera.ScreenToWorldPoint(screenPos);

        clickFinger.transform.localPosition = transform.InverseTransformPoint(worldPos);
    }

    public void HideClickFinger() {
        showClick = false;
        clickFinger.SetActiveRecursively(false);
    }
    public static UISBTutorial Instance;

    /// <summary>
    /// Set when the profile close button is clicked.
    /// </summary>
    public bool canShowTwoFinger = false;

    /// <summary>
    /// Must run before ShowAdvice or HideAdvice: it resolves every child reference, wires the
    /// buttons and resets curIndex to 0. shopBtn, clickFinger and ringGesture are not looked up
    /// here and must already be assigned.
    /// </summary>
    public void Init() {
        ringGesture.gameObject.SetActiveRecursively(false);
        clickFinger.SetActiveRecursively(false);

        backBtn = transform.Find("BackBtn").gameObject;

        nurse = transform.Find("Nurse").gameObject.GetComponent<UISprite>();
        labelBack = transform.Find("Sprite").gameObject.GetComponent<UISprite>();
        label = labelBack.transform.GetChild(0).GetComponent<UILabel>();

        nurseTweenPos = nurse.gameObject.GetComponent<TweenPosition>();
        labelTweenPos = labelBack.gameObject.GetComponent<TweenPosition>();
        redAreaTweenAlpha = transform.Find("RedArea").GetComponent<TweenAlpha>();

        //camBtn
        camBtn = transform.Find("CamBtn").gameObject;
        ButtonBase btnBase = UIPanelFunc.InitSingleButton(camBtn);
        btnBase.OnClick = OnMovBtnClick;
        btnBase.Init();
        camBoxCollider = camBtn.GetComponent<BoxCollider>();

        //shopBtn
        btnBase = UIPanelFunc.InitSingleButton(shopBtn);
        btnBase.OnClick = OnShopBtnClick;
        btnBase.Init();
        shopBtn.SetActiveRecursively(false);

        //caseBtn
        caseBtn = transform.Find("CaseBtn").gameObject;
        btnBase = UIPanelFunc.InitSingleButton(caseBtn);
        btnBase.OnClick = OnCaseBtnClick;
        btnBase.Init();
        caseBoxCollider = caseBtn.GetComponent<BoxCollider>();


        //cancelBtn
        cancelBtn = transform.Find("CancelBtn").gameObject;
        btnBase = UIPanelFunc.InitSingleButton(cancelBtn);
        btnBase.OnClick = OnCancelBtnClick;
        btnBase.Init();
        cancelBoxCollider = cancelBtn.GetComponent<BoxCollider>();


        //profileCrossBtn
        profileCrossBtn = transform.Find("ProfileCrossBtn").gameObject;
        btnBase = UIPanelFunc.InitSingleButton(profileCrossBtn);
        btnBase.OnClick = OnProfileCrossBtnClick;
        btnBase.Init();
        profileBoxClollider = profileCrossBtn.GetComponent<BoxCollider>();



        // From level 3 on, the case and profile close buttons are hidden entirely.
        if (DataManager.Instance.curLevelIndex > 2) {
            caseBtn.active = false;
            profileCrossBtn.active = false;
        }

        finger = transform.Find("Finger").gameObject;
        oneFinger = transform.Find("OneFinger").gameObject;

        curIndex = 0;

        redAreaTweenAlpha.gameObject.active = false;
        backBtn.active = false;

        finger.SetActiveRecursively(false);
        oneFinger.active = false;

        btnBase = UIPanelFunc.InitSingleButton(backBtn);
        btnBase.OnClick = OnBtnClick;
        btnBase.Init();

        // Default for levels 5 and above, where no case matches; toolStep is set only for levels 0
        // and 1, the only levels whose steps call SetToolHighLight(int).
        curLabelList = new string[0];

        switch (DataManager.Instance.curLevelIndex) {
            case 0:
                curLabelList = tutorial1;
                toolStep = toolStep1;
                break;
            case 1:
                curLabelList = tutorial2;
                toolStep = toolStep2;

                break;

            case 2:
                curLabelList = tutorial3;
                break;
            case 3:
                curLabelList = tutorial5;
                break;
            case 4:
                curLabelList = tutorial4;
                break;
        }


    }

    private int[] toolStep;

    private bool showClick = false;

    public TweenPosition ringGesture;
    private bool showGesture = false;
    /// <summary>
    /// Places the two-finger hint at a panel-local position and starts its Left and Right tweens
    /// forward.
    /// </summary>
    public void ShowGesture(Vector3 pos) {
        finger.SetActiveRecursively(true);
        finger.transform.localPosition = pos;

        TweenPosition left = finger.transform.Find("Left").GetComponent<TweenPosition>();
        TweenPosition right = finger.transform.Find("Right").GetComponent<TweenPosition>();
        left.PlayForward();
        right.PlayForward();
    }

    //double touch
    void OnBtnClick(ButtonBase btnBase) {
        // Ignored until SetBackBtn has flagged the slide-in as finished. A first tap on the
        // two-finger hint only swaps it for the one-finger hint; a later tap hides that hint and
        // closes the advice.
        if (!btnActive) {
            return;
        }

        if (finger.active) {
            finger.SetActiveRecursively(false);
            oneFinger.active = true;
            return;
        } else if (oneFinger.active) {
            oneFinger.active = false;
        }



        HideAdvice();
    }

    public void HideRingGesture() {
        ringGesture.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Converts two screen positions to this panel's local space and loops the ring hint between
    /// them once per second, restarting from the first point.
    /// </summary>
    public void ShowRingGesture(Vector3 ringScreenPos, Vector3 tuopanScreenPos) {
        Vector3 fromPos = UICamera.mainCamera.ScreenToWorldPoint(ringScreenPos);
        Vector3 toPos = UICamera.mainCamera.ScreenToWorldPoint(tuopanScreenPos);

        Vector3 localFrom = transform.InverseTransformPoint(fromPos);
        Vector3 localTo = transform.InverseTransformPoint(toPos);
        ringGesture.gameObject.SetActiveRecursively(true);

        ringGesture.from = localFrom;
        ringGesture.to = localTo;
        ringGesture.duration = 1f;
        ringGesture.style = UITweener.Style.Loop;
        ringGesture.ResetToBeginning();
    }


    /// <summary>
    /// Shows curLabelList[curIndex] and then advances curIndex, so after a call curIndex names the
    /// next step. height raises the nurse and bubble by that many units, fromBottom false slides
    /// the bubble in from the left instead of from below, and force jumps to index first. Each call
    /// starts with all buttons disabled and ends by re-arming btnActive after the tween.
    /// </summary>
    public void ShowAdvice(int height = 0, bool fromBottom = true, int index = 0, bool force = false) {
        DisableAllButtons();
        if (curIndex >= curLabelList.Length) {
            return;
        }

        if (!UIPlaying.Instance.needAdvice) {
            // With advice switched off, the back button is hidden and curIndex is not advanced.
            backBtn.active = false;
            return;
        }
        backSprite.color = new Color(0, 0, 0, 0.01f);

        isShown = true;
        if (force) {
            curIndex = index;
        }
        if (UIPlaying.Instance != null) {
            // The timer stays paused until HideAdvice finds no open UIManager panels.
            UIPlaying.Instance.PauseTimer();
        }
        backBtn.active = true;
        label.text = curLabelList[curIndex];
        // The bubble is sized to the wrapped text plus a 30-unit margin, and the label is placed
        // half the bubble height down; a 60-unit label gives a 90-unit bubble and a label y of
        // -45, halved as an integer.
        labelBack.height = label.height + 30;
        Vector3 labelPos = label.transform.localPosition;
        labelPos.y = -labelBack.height / 2;
        label.transform.localPosition = labelPos;


        // The nurse slides horizontally in from one width left of its shown x. The bubble rises
        // from y -400 to its own height plus the offset above -400; with height 0 and a 90-unit
        // bubble it moves from (27,-400) to (27,-310).
        Vector3 showNursePos = new Vector3(nurse.width / 2 - 240, nurse.height / 2 + height - 400, 0);
        Vector3 showLabelPos = new Vector3(27, labelBack.height + height - 400, 0);
        Vector3 hideNursePos = new Vector3(-nurse.width / 2 - 240, nurse.height / 2 + height - 400, 0);

        Vector3 hideLabelPos = new Vector3(27, -400, 0);

        if (!fromBottom) {
            hideLabelPos = new Vector3(-labelBack.width / 2 - 240, labelBack.height + height - 400, 0);
        }




        nurseTweenPos.from = hideNursePos;
        nurseTweenPos.to = showNursePos;
        nurseTweenPos.duration = duration;
        labelTweenPos.from = hideLabelPos;
        labelTweenPos.to = showLabelPos;
        labelTweenPos.duration = duration;
        nurseTweenPos.PlayForward();
        labelTweenPos.PlayForward();


        #region level1
        // Level 0 side effects, keyed on the step being shown before curIndex is incremented
        // below. Tool steps 5-8, 10-11, 13-14 and 16-17 map to toolStep1 positions 0-9 by
        // subtracting the number of non-tool steps before them; step 13 minus 7 gives position 6,
        // which is tool 7.
        if (DataManager.Instance.curLevelIndex == 0) {
            if (curIndex == 1) {
                ShowRedArea(Vector3.up * -76, 390, 370);
            }
            else if (curIndex == 2) {
                ShowRedArea(new Vector3(-56, -296, 0), 300, 74);
            }
            else if (curIndex == 3) {
                ShowRedArea(new Vector3(197, 264, 0), 50, 50);
                EnableBtn(ButtonType.ProfileCross);
            }
            else if (curIndex == 4) {
                // Shows the two-finger hint at the panel centre; the touch handling for it in
                // Update starts half a second later.
                ShowGesture(Vector3.zero);

                StartCoroutine(DelayShowGesture());
            }
            else if (curIndex == 9) {
                UIPlaying.Instance.redArea.active = true;
                EnableBtn(ButtonType.Cam);
            }
            else if (curIndex == 12) {
                ShowRedArea(new Vector3(-124, 280, 0), 50, 50);
                EnableBtn(ButtonType.Cancel);
            }
            else if (curIndex == 15) {
                UIPlaying.Instance.redArea.active = true;
                EnableBtn(ButtonType.Cam);
                UIPlaying.Instance.adviceIndex = 8;
            }
            else if (curIndex == 18) {
                // Last step: reveals the case result area and hides the back button, so the
                // ended-touch check in Update closes this bubble instead.
                UIPlaying.Instance.caseResArea.active = true;
                backBtn.active = false;
            }
            else if (curIndex > 4 && curIndex < 9) {
                backBtn.active = false;
                SetToolHighLight(curIndex - 5);
            }
            else if (curIndex > 9 && curIndex < 12) {
                backBtn.active = false;
                SetToolHighLight(curIndex - 6);
            }
            else if (curIndex > 12 && curIndex < 15) {
                backBtn.active = false;
                SetToolHighLight(curIndex - 7);
            }
            else if (curIndex > 15 && curIndex < 18) {
                backBtn.active = false;
                SetToolHighLight(curIndex - 8);
            }



        }
        #endregion


        #region level2
        else if (DataManager.Instance.curLevelIndex == 1) {
            // Level 1: step 1 points at the case button and makes it the only clickable one. Tool
            // steps 2-5, 7-10 and 12-13 map onto toolStep2 positions 0-9; step 12 minus 4 gives
            // position 8, which is tool 4.
            if (curIndex == 1) {
                ShowRedArea(new Vector3(196, 254, 0), 80, 90);
                EnableBtn(ButtonType.Case);
            }
            else if (curIndex == 6) {

                UIPlaying.Instance.redArea.active = true;
                EnableBtn(ButtonType.Cam);
            }
            else if (curIndex == 11) {
                UIPlaying.Instance.redArea.active = true;
                EnableBtn(ButtonType.Cam);
            }
            else if (curIndex == 14) {
                UIPlaying.Instance.caseResArea.active = true;
                backBtn.active = false;
            }
            else if (curIndex > 1 && curIndex < 6) {
                SetToolHighLight(curIndex - 2);
                backBtn.active = false;
            }
            else if (curIndex > 6 && curIndex < 11) {
                SetToolHighLight(curIndex - 3);
                backBtn.active = false;
            }
            else if (curIndex > 11 && curIndex < 14) {
                SetToolHighLight(curIndex - 4);
                backBtn.active = false;
            }

        }

        #endregion

        #region level3
        else if (DataManager.Instance.curLevelIndex == 2) {

            if (curIndex == 1) {
                UIPlaying.Instance.caseResArea.active = true;
                backBtn.active = false;
            }


        }

        #endregion

        // Advances even for steps with no side effect; NeedShowNext and ShowNextAdvice read this
        // incremented value.
        curIndex++;

        StartCoroutine(SetBackBtn());
    }

    private IEnumerator DelayShowGesture() {
        yield return new WaitForSeconds(0.5f);
        showGesture = true;
    }

    void Update() {
        if (showClick) {
            _ShowClickFinger();
        }



        // Once armed, only the first touch in the Ended or Began phase is examined. Ending a touch
        // while the two-finger hint shows swaps it for the one-finger hint and hides the back
        // button; starting a touch while the one-finger hint shows closes the advice.
        if (showGesture) {
            if (Input.touchCount > 0) {
                for (int i = 0; i < Input.touchCount; i++) {
                    if (Input.touches[i].phase == TouchPhase.Ended) {
                        if (finger.active) {
                            finger.SetActiveRecursively(false);
                            oneFinger.SetActiveRecursively(true);
                            backBtn.active = false;
                        }
                        break;
                    }
                    else if (Input.touches[i].phase == TouchPhase.Began) {
                        if (oneFinger.active) {
                            oneFinger.SetActiveRecursively(false);
                            HideAdvice();
                        }

                        break;
                    }
                }
            }



        }

        // Any visible back button or finger hint blocks the generic dismissal; otherwise the end
        // of the first touch closes the advice, which is how steps with a hidden back button are
        // closed.
        if (backBtn.active || finger.active || oneFinger.active) {
            return;
        }

        if (Input.touchCount > 0 &&  Input.touches[0].phase == TouchPhase.Ended) {
            HideAdvice();
        }

    }


    /// <summary>
    /// Highlights the generateList entry whose toolType matches and dims the rest. The loop does
    /// not stop at a match, so with duplicates the last one wins; with no match, index stays 0 and
    /// the list scrolls to the top. Clearing needSaveToolState keeps the first saved state through
    /// further highlights.
    /// </summary>
    public void SetToolHighLight(ToolFunMgr.ToolType type) {

        SaveToolState();

        int index = 0;
        for (int i = 0; i < SelectTool.Instance.generateList.Count; i++) {
            ToolFunMgr.ToolType toolType = SelectTool.Instance.generateList[i].toolType;

            bool isThisTool = type == toolType;
            if (isThisTool) {
                index = i;

            }



            SelectTool.Instance.generateList[i].SetToolState(isThisTool);
        }

        // 滚动到目标点
        Vector3 posOrigin = UIPlaying.Instance.scrollView.transform.localPosition;
        // Entries are 140 units apart; the view moves up by that amount and the clip offset shifts
        // by the opposite amount, so tool 3 gives a y of 420 and a clip offset of -420.
        float offset = 140 * index;
        UIPlaying.Instance.scrollView.transform.localPosition = new Vector3(posOrigin.x, offset, posOrigin.z);

        UIPlaying.Instance.scrollView.panel.clipOffset = new Vector2(0, -offset);
        needSaveToolState = false;
    }

    /// <summary>
    /// Same highlight and scroll, but index is a step position that is looked up in toolStep to
    /// find the generateList entry; toolStep is null outside levels 0 and 1.
    /// </summary>
    public void SetToolHighLight(int index) {

        SaveToolState();

        int indexTool = toolStep[index];
        for (int i = 0; i < SelectTool.Instance.generateList.Count; i++) {
            SelectTool.Instance.generateList[i].SetToolState(i == indexTool);
        }

        // 滚动到目标点
        Vector3 posOrigin = UIPlaying.Instance.scrollView.transform.localPosition;
        float offset = 140 * indexTool;
        UIPlaying.Instance.scrollView.transform.localPosition = new Vector3(posOrigin.x, offset, posOrigin.z);

        UIPlaying.Instance.scrollView.panel.clipOffset = new Vector2(0, -offset);

        needSaveToolState = false;
    }

    /// <summary>
    /// Restores each entry to the state recorded by SaveToolState, pairing by position, so
    /// generateList must keep the same length in between. It then re-arms saving for the next
    /// highlight, and does nothing if nothing was saved.
    /// </summary>
    private void CancelToolHighLight() {
        if (oldToolState == null ||oldToolState.Count == 0) {
            return;
        }
        for (int i = 0; i < SelectTool.Instance.generateList.Count; i++) {
            SelectTool.Instance.generateList[i].SetToolState(oldToolState[i]);
        }

        oldToolState.Clear();
        needSaveToolState = true;
    }

    private List<bool> oldToolState = new List<bool>();
    private bool needSaveToolState = true;
    /// <summary>
    /// Records the IsEnabled of every entry once per highlight cycle; after a highlight clears
    /// needSaveToolState, repeated calls leave the first record untouched until CancelToolHighLight
    /// restores it.
    /// </summary>
    public void SaveToolState() {
       
        if (!needSaveToolState) {
            return;
        }

        if (oldToolState == null) {
            oldToolState = new List<bool>();
        }
        else {
            oldToolState.Clear();
        }

        int length = SelectTool.Instance.generateList.Count;

        for (int i = 0; i < length; i++) {
            oldToolState.Add(SelectTool.Instance.generateList[i].IsEnabled);
        }

   

    }



    /// <summary>
    /// Shared by the slide tweens, the back-button delay and the gap before a chained advice, so
    /// all three stay in step.
    /// </summary>
    private float duration = 0.3f;

    private IEnumerator SetBackBtn() {
        yield return new WaitForSeconds(duration);
        btnActive = true;
    }

    /// <summary>
    /// Resizes and moves the pulsing red box to a panel-local rectangle; HideAdvice and the profile
    /// close button turn it off again.
    /// </summary>
    public void ShowRedArea(Vector3 pos, int width, int height) {
        redAreaTweenAlpha.gameObject.active = true;
        UISprite sprite = redAreaTweenAlpha.gameObject.GetComponent<UISprite>();
        sprite.height = height;
        sprite.width = width;

        sprite.gameObject.transform.localPosition = pos;

        redAreaTweenAlpha.PlayForward();
    }
    /// <summary>
    /// Index of the next string to show; it is public, and ShowAdvice with force overwrites it.
    /// </summary>
    public int curIndex = 0;
    private UISprite labelBack;
    private TweenAlpha redAreaTweenAlpha;
    /// <summary>
    /// Gates OnBtnClick; it is false from HideAdvice until SetBackBtn fires after the next
    /// slide-in.
    /// </summary>
    private bool btnActive = false;
    /// <summary>
    /// Returns when the panel is inactive, as after the shop opens. Otherwise it undoes what
    /// ShowAdvice set up. If NeedShowNext says this step chains, it keeps the back button visible
    /// and schedules the next advice after the slide-out.
    /// </summary>
    public void HideAdvice() {

        if (!gameObject.active) {
            return;
        }

        backSprite.color = new Color(1, 1, 1, 0.001f);

        CancelToolHighLight();
        DisableAllButtons();

        // The timer resumes only when no UIManager panel is open.
        if (UIPlaying.Instance != null && UIManager.Instance.panelList.Count == 0) {
            UIPlaying.Instance.StartTimer();
        }

        btnActive = false;
        backBtn.active = NeedShowNext();

        redAreaTweenAlpha.gameObject.active = false;
        finger.SetActiveRecursively(false);
        oneFinger.active = false;


        nurseTweenPos.PlayReverse();

        labelTweenPos.PlayReverse();
        isShown = false;

        StartCoroutine(ShowNextAdvice(NeedShowNext()));
    }

    /// <summary>
    /// Waits for the slide-out before showing the next step. On level 0 with curIndex 2, string 2
    /// is raised by 200 units and enters from the left.
    /// </summary>
    private IEnumerator ShowNextAdvice(bool needNext) {
        yield return new WaitForSeconds(duration);

        if (needNext) {
            isShown = true;

            if (DataManager.Instance.curLevelIndex == 0 && curIndex == 2) {
                ShowAdvice(200, false);
            }
            else {
                ShowAdvice();
            }
        }
    }

    /// <summary>
    /// Decides whether the step just closed flows straight into the next one. curIndex has already
    /// moved past the shown step, so on level 0 the values 1 to 3 chain steps 0-2 into steps 1-3.
    /// On level 1, only step 0 chains into step 1. Every other case waits for an outside ShowAdvice
    /// call.
    /// </summary>
    private bool NeedShowNext() {
        if (DataManager.Instance.curLevelIndex == 0) {
            if (curIndex >= 1 && curIndex <= 3) {
                return true;
            }
        }
        else if (DataManager.Instance.curLevelIndex == 1) {
            if (curIndex == 1) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tinted an almost transparent black while advice shows or when the shop opens, and an almost
    /// transparent white once HideAdvice runs.
    /// </summary>
    public UISprite backSprite;
}

/*
 * Runs the adrenaline syringe tool. ToolBegin saves the current camera and tool state into
 * UIPlaying, locks touch input, moves the camera over the patient's chest and parks the syringe in
 * front of the tool camera. Each ToolFunction call, also reached through ToolSelfFunction,
 * advances the Medicine property, whose setter drives the plunger and liquid through SetMedicine.
 * When progress passes 1, the setter applies the reward and tool-count change, and ResetPos puts
 * back the saved camera state and re-enables the UI. OnDestroy restores bleeding and camera
 * movement and runs ResetPos again.
 */
using UnityEngine;

public class Adrenaline : ToolInterface
{
    public GameObject operatePos;
    public GameObject medicine;
    /// <summary>
    /// Plunger object; SetMedicine slides its local position between tuijinStartPos and
    /// tuijinTargetPos.
    /// </summary>
    public GameObject tuijinGo;

    Ray ray;
    RaycastHit hit;

    Vector3 tuijinStartPos;
    Vector3 tuijinTargetPos;

    float medicineCeof;

    //标识打完所有的肾上腺素
    bool injectFinish;

    /// <summary>
    /// Set in ToolBegin and cleared when the dose completes; ToolFunction only advances Medicine
    /// while it is true.
    /// </summary>
    bool startInjection;

    //是否已经缩小肾上腺素，并且固定好针筒的位置
    bool hasSetGesture;

    //标识，进来时的触摸点,因为进来前会触摸一下屏幕，所以当触摸结束时设置一下就OK
    Vector3 startTouchPos;

    /// <summary>
    /// Injection progress in 0..1. A write above 1 completes the injection once, because
    /// injectFinish then turns every later write into a no-op until ToolBegin clears it.
    /// </summary>
    float Medicine
    {
        get
        {
            return medicineCeof;
        }
        set
        {
            if (injectFinish)
                return;

            //打针至100%，重置位置
            if (value > 1)
            {
                startInjection = false;

                // Finger locks are released only when the level index is 0 or above.
                if (OperationCamMov.Instance != null && DataManager.Instance.curLevelIndex>=0)
                {
                    OperationCamMov.Instance.UnlockFinger();
                    OperationCamMov.Instance.UnlockTwoFinger();

                }

                if (UIPlaying.Instance != null)
                    UIPlaying.Instance.OnToolCancelBtnClick(null);


                //再打开ControlMov
                transform.GetComponent<ToolMove>().enabled = true;

                medicineCeof = 1;
                value = 1;

                injectFinish = true;

                // Completion reward: 2500 health is added and the adrenaline-used flag is set.
                UIPlaying.Instance.CurHalth += 2500;
                DataManager.Instance.HasUsedAdrenaline = true;

                // SetToolNum gets 1 for NeedleB during the adrenaline tutorial, otherwise -1
                // followed by an aid button refresh.
                if (DataManager.Instance.isShowAdrenalineTutorial) {
                  
                    DataManager.Instance.SetToolNum(DataManager.ShopToolType.NeedleB, 1);
                }
                else
                {
                    DataManager.Instance.SetToolNum(DataManager.ShopToolType.NeedleB, -1);
                    UIPlaying.Instance.UpdateAidBtnState();
                }




                if (UITutorial.Instance != null)
                {
                    UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.AdrenalineEnd;
                    UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.AdrenalineEnd);
                    UITutorial.Instance.backBtn.active = true;
                }
                    

                // After this branch the code below still runs with value 1, so the percent label
                // shows full and the plunger ends at its target.
                ResetPos();

          
            }
            else if (value < 0)
            {
                value = 0;
            }

            // Tiny values, including the 0 written by ToolBegin, leave the percent label
            // untouched.
            if (value > 0.001f)
                UIPlaying.Instance.SetCompletePercentLabel(value);

            medicineCeof = value;

            SetMedicine(medicineCeof);

        }
    }
    //重置位置
    void ResetPos()
    {

        //阻止OperationCamMov修改
        if(OperationCamMov.Instance!=null)
        OperationCamMov.Instance.SetMovBackState(true);


        // Restores the camera position, rotation and inside state saved by ToolBegin; if either
        // singleton is missing, only the move-back state is changed.
        if (UIPlaying.Instance != null && OperationCamMov.Instance != null)
        {
            //提示准备结束，并且能将针筒丢进垃圾堆里面
            UIPlaying.Instance.OnToolCancelBtnClick(null);

            OperationCamMov.Instance.LockFinger();

            OperationCamMov.Instance.isIn = UIPlaying.Instance.oriCamPosState;

            OperationCamMov.Instance.transform.position = UIPlaying.Instance.oriCamPos;
            OperationCamMov.Instance.transform.eulerAngles = UIPlaying.Instance.oriCamEuler;

            UIPlaying.Instance.shopBtn.GetComponent<BoxCollider>().enabled = true;

            // Returning to the inside state re-enables the mask; otherwise finger input is
            // unlocked instead.
            if (UIPlaying.Instance.oriCamPosState)
            {
                OperationCamMov.Instance.SetMaskAvalaible();
            }
            else
                OperationCamMov.Instance.UnlockFinger();

            UIPlaying.Instance.arrowBoxCollider.enabled = true;


            if (OperationCamMov.Instance.isIn)
                UIPlaying.Instance.EnableCamMovBtn();


            if (
                OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.GameScene1
                || OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.BattlefiledHospital)
            {
                // Clears the culling-mask bit that ToolBegin set for these two scenes.
                Camera.mainCamera.cullingMask = Camera.mainCamera.cullingMask & ~0x8000000;
            }

            UIPlaying.Instance.StartTimer();

            UIPlaying.Instance.scrollView.enabled = true;

            UIPlaying.Instance.OnToolCancelBtnClick(null);

            UIPlaying.Instance.UpdateAidBtnState();

        }
    }

    public override void ToolBegin()
    {
        if (OperationCamMov.Instance != null)
        {
            OperationCamMov.Instance.SetMovBackState(false);
        }

        // The plunger travels from local z -1 to -0.2. These points must be set before the
        // Medicine write below, which calls SetMedicine.
        tuijinStartPos = Vector3.forward * -1;
        tuijinTargetPos = Vector3.forward * -0.2f;

        // injectFinish is cleared first, otherwise the setter would ignore this reset to 0.
        injectFinish = false;
        Medicine = 0;

        if (UITutorial.Instance != null)
        {
            if (DataManager.Instance.isShowAdrenalineTutorial) { //是否是第0关
                UIPlaying.Instance.toolCancelBoxCollider.enabled = false;
            }
            UITutorial.Instance.HideGesture();
            UITutorial.Instance.SetClickGesture(Vector3.zero, null);
        }

        UIPlaying.Instance.HideBanner();

        UIPlaying.Instance.SinglePauseBleeding();

        // Saved before the camera moves so that ResetPos can put it back.
        UIPlaying.Instance.oriCamPos = OperationCamMov.Instance.transform.position;
        UIPlaying.Instance.oriCamEuler = OperationCamMov.Instance.transform.eulerAngles;
        UIPlaying.Instance.oriToolIndex = SelectTool.Instance.ToolIndex;
        UIPlaying.Instance.oriCamPosState = OperationCamMov.Instance.isIn;

        UIPlaying.Instance.canMovCam = false;
        OperationCamMov.Instance.LockFinger();

        Vector3 chestPos = SelectTool.Instance.patientBody.transform.TransformPoint(SelectTool.Instance.chuChanLocalPos);

        //病人胸口处
        OperationCamMov.Instance.transform.position = chestPos + Vector3.up * (7.4f);
        OperationCamMov.Instance.transform.eulerAngles = new Vector3(90, 180, 0);


        // The unsigned angle between the camera's up and the patient's up is applied as a roll
        // about the camera's own forward axis.
        float ang = Vector3.Angle(OperationCamMov.Instance.transform.up, SelectTool.Instance.patientBody.transform.up);


        OperationCamMov.Instance.transform.Rotate(Vector3.forward, ang,Space.Self);

        OperationCamMov.Instance.maskGo.active = false;

        //场暗，隐藏所有模型
        if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.GameScene1
       || OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.BattlefiledHospital)
        {
            // ResetPos clears this same bit when the tool finishes.
            Camera.mainCamera.cullingMask = Camera.mainCamera.cullingMask | (0x8000000);
        }

        UIPlaying.Instance.arrowBoxCollider.enabled = false;

        //注射器所在位置坐标计算
        int halfH = Screen.height >> 1;
        // halfH is 87% of half the screen height, so a 1000-pixel-high screen gives 435.
        halfH = (int)(halfH * 0.87f);

        int halfW = Screen.width >> 1;


        float ceof = 8.7f * Screen.width / (halfH * 2);
        Vector3 adrenalinePos = new Vector3(Screen.width / 2, Screen.height / 4, 0);

        // x comes out as 0 because Screen.width / 2 equals halfW. For y at height 1000: (250 -
        // 435) / 435 * 8.7 ≈ -3.7, so the syringe sits at tool camera + (0, -3.7, 10).
        adrenalinePos.x = (adrenalinePos.x - halfW) / halfW * ceof;
        adrenalinePos.y = (adrenalinePos.y - halfH) / halfH * 8.7f;
        adrenalinePos.z = 10;

        transform.position = SelectTool.Instance.toolCam.transform.position + adrenalinePos;

        startInjection = true;

        if (OperationCamMov.Instance != null)
        {
            OperationCamMov.Instance.LockFinger();
            OperationCamMov.Instance.LockTwoFinger();

            transform.GetComponent<ToolMove>().enabled = false;
        }

        hasSetGesture = true;


        if (DataManager.Instance.curLevelIndex < 0 && UITutorial.Instance.curTutorialStep == UITutorial.TutorialStep.SelectSyrine)
        {
            UITutorial.Instance.HideGesture();
        }

        if (UITutorial.Instance != null && DataManager.Instance.isShowAdrenalineTutorial) {
            UITutorial.Instance.HideGesture();
        }

        // ToolMove is disabled even when OperationCamMov is missing; the completion branch of the
        // Medicine setter re-enables it.
        transform.GetComponent<ToolMove>().enabled = false;
    }

    public override void ToolSelfFunction()
    {

        ToolFunction();
    }

    public override void ToolFunction()
    {
        if (startInjection)
        {
            // A third of the frame time per call fills the syringe after about three seconds of
            // per-frame calls.
            Medicine += Time.deltaTime / 3;
        }

    }

    //把肾上腺素工具干掉，干掉前先做的事
    void OnDestroy()
    {

        if (UIPlaying.Instance != null)
        {
            // Undoes the camera lock and bleeding pause from ToolBegin, then runs ResetPos whether
            // or not the injection finished.
            UIPlaying.Instance.canMovCam = true;

            UIPlaying.Instance.SingleStartBleeding();

            UIPlaying.Instance.arrowBoxCollider.enabled = true;


            UIPlaying.Instance.SingleStartBleeding();
        }

      
        ResetPos();
    }

    void SetMedicine(float ceof)
    {
        Vector3 localScale;

        localScale = medicine.transform.localScale;

        // Example at ceof 0.5: the plunger is at z -0.6, so scale y = 0.4 - 0.4 / 2 = 0.2 and the
        // liquid sits at z 0.45. At 1, the scale reaches 0 and the position reaches 0.65.
        tuijinGo.transform.localPosition = Vector3.Lerp(tuijinStartPos, tuijinTargetPos, ceof);

        localScale.y = 0.4f - ((tuijinGo.transform.localPosition.z - tuijinStartPos.z) / 2);

        medicine.transform.localScale = localScale;

        localScale = Vector3.forward * (0.65f - localScale.y);

        medicine.transform.localPosition = localScale;
    }
}

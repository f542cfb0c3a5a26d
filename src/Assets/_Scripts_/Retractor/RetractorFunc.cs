/*
 * Drives a retractor tool that finds a cut on the patient, snaps onto it and spreads it open.
 * ToolBegin resets the two blades and the state flags. ToolFunction runs every third frame while
 * canSearch is set: it picks the wound nearest the touch on layer 12 and snaps the tool there once
 * the touch lands within 0.4 units of the wound centre. After that, ToolSelfFunction turns a
 * two-finger spread, or elapsed time, into retractProgress. It widens the wound's UVs and moves
 * the blades apart. When progress passes 1 it computes where the operation camera should move in,
 * enables the camera button and marks the wound retracted.
 */
using UnityEngine;

public class RetractorFunc : ToolInterface
{
    private Camera mainCam;
    private Camera toolCam;
    private GameObject woundContainer;
    private GameObject patientBody;

    private GameObject comPatientBody;//完美病人身体(org parent)
    public GameObject rightGo;
    public GameObject leftGo;
    public GameObject curWound;
    private GameObject oldWound;
    private Ray ray;
    private RaycastHit hit;
    private ToolMove moveScript;

    private Vector3 rightGoOriPos;
    private Vector3 leftGoOriPos;
    /// <summary>
    /// Index into SelectTool.operatePosList of the point nearest the snapped wound; it is also used
    /// to index comPatientPosList when the wound lies outside the organ rectangle.
    /// </summary>
    public int operatePosIndex;
    Vector3 gestureLocalPos;

    bool isMultiTouchSupported;
    bool canDrag;
    /// <summary>
    /// Reset to 0 on snap and raised by GetFingerRetract; it is capped at 1 the frame it passes 1,
    /// which ends dragging.
    /// </summary>
    float retractProgress;
    /// <summary>
    /// When set, ToolFunction does nothing, ToolSelfFunction approaches the wound by a ray from the
    /// main camera, and progress grows with time alone.
    /// </summary>
    public bool force;
    /// <summary>
    /// Lets the scale reset in ToolSelfFunction run only on the first frame after a snap.
    /// </summary>
    bool doOnece;
    /// <summary>
    /// Pixel distance between the two touches, taken when a touch begins and raised each time the
    /// spread grows.
    /// </summary>
    float startDis;
    /// <summary>
    /// True while looking for a wound; false from the snap on, which switches ToolSelfFunction into
    /// dragging and holding.
    /// </summary>
    bool canSearch;
    float woundWidth;
    bool isHitting;
    Vector3	woundCenter;
    Vector3 woundScreenPos;
    MeshFilter woundMesh;
    /// <summary>
    /// Yaw in degrees from GetWoundInfo, applied by HoldPosition; rot picks the turn direction.
    /// </summary>
    float angle;
    bool rot;
    private void PrepareTutorial()
    {
        // A negative level index marks the tutorial level; the finger hint goes to the wound
        // closest to SelectTool.tutorialPos. If no wound is nearer than 1000 units, minPos stays
        // at the origin.
        if (DataManager.Instance.curLevelIndex < 0)//New
        {
            float minDis = 1000f;
            Vector3 minPos = Vector3.zero;
            for (int i = 0; i < woundContainer.transform.childCount; i++)
            {
                float dis = Vector3.Distance(woundContainer.transform.GetChild(i).position, SelectTool.Instance.tutorialPos);
                if (dis < minDis)
                {
                    minPos = woundContainer.transform.GetChild(i).position;
                    minDis = dis;
                }
            }

            // Maps world to screen through the main camera, then screen to UI world space, then
            // into UITutorial local space; z is zeroed so the hint lies flat on the UI plane.
            Vector3 uiPos = UICamera.currentCamera.ScreenToWorldPoint(Camera.mainCamera.WorldToScreenPoint(minPos));
            gestureLocalPos = UITutorial.Instance.transform.InverseTransformPoint(uiPos);
            gestureLocalPos.z = 0f;
            UITutorial.Instance.SetClickGesture(gestureLocalPos, null);
        }
    }

    void OnDestroy()
    {
        // Hides the click hint so it does not outlive the tool.
        if (UIPlaying.Instance != null)
        {
            if (UIPlaying.Instance.sbTutorial != null)
            {
                UIPlaying.Instance.sbTutorial.HideClickFinger();
            }
        }
    }
    void Start()
    {
        // The click hint is shown only when at least one knife wound exists to tap.
        if (UIPlaying.Instance.sbTutorial != null)
        {
            if (SelectTool.Instance.knifeWoundContainer.transform.childCount > 0)
            {
                UIPlaying.Instance.sbTutorial.ShowClickFinger();
            }
        }

        mainCam = SelectTool.Instance.mainCamera;
        toolCam = SelectTool.Instance.toolCamera;

        patientBody = SelectTool.Instance.patientBody;
        comPatientBody = SelectTool.Instance.comPatientBody;
        
        woundContainer = SelectTool.Instance.knifeWoundContainer;
        // Camera-move callbacks are hooked only when ToolFunMgr is enabled and a camera mover
        // exists.
        if (this.GetComponent<ToolFunMgr>().enabled && OperationCamMov.Instance != null)
        {
            OperationCamMov.Instance.OnMovInFinishListener += OnMoveInFinish;
            OperationCamMov.Instance.OnMovOutFinishListener += OnMoveOutFinish;
        }

        isMultiTouchSupported = Platform.IsMultiTouchSupported();
    }

    void SetDragGesture()
    {
        // Only the tutorial level (negative index) with a live UITutorial gets the left-right drag
        // hint, centred on the point PrepareTutorial stored.
        if (DataManager.Instance.curLevelIndex >= 0 || UITutorial.Instance == null)
        {
            return;
        }
        UITutorial.Instance.SetLeftAndRightDragGesture(gestureLocalPos, Vector3.right, 80);
    }


    void OnDisable()
    {
        if (OperationCamMov.Instance != null)
        {
            OperationCamMov.Instance.OnMovInFinishListener -= OnMoveInFinish;
        }

        // If the camera is not moved in when the tool goes away, its move button is switched off.
        if (OperationCamMov.Instance != null && !OperationCamMov.Instance.isIn)
        {
            if (UIPlaying.Instance != null)
            {
                UIPlaying.Instance.DisableCamMovBtn();
            }
            
        }
        if (OperationCamMov.Instance != null)
        {
            OperationCamMov.Instance.UnlockTwoFinger();
        }

        // Puts every triangle's second and third UVs back to 0.15 and 0.85, the start values of
        // RetractWound's lerp, so the wound looks closed again. Like RetractWound, this expects
        // the vertex count to be a multiple of three.
        if (woundMesh != null)
        {
            Vector2[] uvs = woundMesh.mesh.uv;
            for (int i = 0; i < woundMesh.mesh.vertices.Length; i += 3)
            {
                uvs[i + 1].x = .15f;
                uvs[i + 2].x = .85f;
            }
            woundMesh.mesh.uv = uvs;
        }
    }

    void OnMoveOutFinish()
    {
        if (UIPlaying.Instance != null)
        {
            // Drops the button handlers that ToolSelfFunction adds when retraction finishes.
            UIPlaying.Instance.OnMovInBtnClick -= OperationCamMov.Instance.CanMoveIn;
            UIPlaying.Instance.OnMovOutBtnClick -= OperationCamMov.Instance.CanMoveOut;
        }
    }
    void OnMoveInFinish()
    {
        // Does nothing while the tool has a parent.
        if (transform.parent != null) return;

        // Repeats ToolBegin's blade and orientation reset and turns ToolMove back on so the tool
        // can search again; canDrag is left as it is.
        rightGo.transform.localEulerAngles = Vector3.zero;
        leftGo.transform.localEulerAngles = Vector3.up * 180f;
        rightGo.transform.localPosition = Vector3.forward * -1.026f;
        leftGo.transform.localPosition = Vector3.forward * 1.026f;
        rightGoOriPos = rightGo.transform.localPosition;
        leftGoOriPos = leftGo.transform.localPosition;

        transform.eulerAngles = new Vector3(0f, 311.4f, 88.5f);
        canSearch = true;
        doOnece = true;
        transform.up = -Vector3.forward;

        moveScript.enabled = true;
    }

    public override void ToolBegin()
    {
        // The blades sit 1.026 units either side along local forward, the left one turned 180
        // degrees; these positions are stored because RetractWound offsets from them.
        rightGo.transform.localEulerAngles = Vector3.zero;
        leftGo.transform.localEulerAngles = Vector3.up * 180f;
        rightGo.transform.localPosition = Vector3.forward * -1.026f;
        leftGo.transform.localPosition = Vector3.forward * 1.026f;
        rightGoOriPos = rightGo.transform.localPosition;
        leftGoOriPos = leftGo.transform.localPosition;

        transform.eulerAngles = new Vector3(0f, 311.4f, 88.5f);
        // ToolMove is cached here, so ToolBegin must run before ToolFunction or ToolSelfFunction
        // use moveScript.
        moveScript = this.GetComponent<ToolMove>();
        canSearch = true;
        canDrag = true;
        doOnece = true;
        transform.up = -Vector3.forward;

        PrepareTutorial();
    }

    public override void ToolFunction()
    {
        if (force) return;
        // Searching and snapping run only on every third frame.
        if (Time.frameCount % 3 != 0) return;
        if (canSearch)
        {
            SearchWound();
            if (curWound != null)
            {
                // Mesh data is read again only when the nearest wound changes.
                if (curWound != oldWound)
                {
                    GetWoundInfo(curWound);
                }
                if (Input.touchCount == 1 || force)
                {
                    ray = Camera.mainCamera.ScreenPointToRay(Input.GetTouch(0).position);
                    if (Physics.Raycast(ray, out hit, 100, 1 << 12) || force)
                    {
                        // Copying the hit height into woundCenter keeps the 0.4 check to
                        // horizontal distance, so the height of the mesh vertex does not count.
                        woundCenter.y = hit.point.y;
                        if (Vector3.Distance(hit.point, woundCenter) < .4f || force)
                        {
                            if (UIPlaying.Instance.sbTutorial != null)
                            {
                                UIPlaying.Instance.sbTutorial.HideClickFinger();
                            }
                            // Places the tool at woundScreenPos in tool-camera space and stops
                            // ToolMove from dragging it away. FindOperatePos runs before
                            // CheckOperate so operatePosIndex is already set.
                            transform.position = woundScreenPos;
                            moveScript.enabled = false;
                            retractProgress = 0f;
                            FindOperatePos(woundCenter);
                            CheckOperate();
                            canSearch = false;

                            SetDragGesture();
                        }
                    }
                }
                // Remembering the wound stops GetWoundInfo from rerunning each frame for the same
                // wound.
                oldWound = curWound;
            }
        }
    }

    protected override bool IsRightOperate()
    {
        // Every use of this tool counts as a right operation.
        return true;
    }

    protected override void RightOptPunish()
    {
        // Adds 5 to LoseHealthVal and takes 10 from current health.
        UIPlaying.Instance.LoseHealthVal += 5;
        UIPlaying.Instance.CurHalth -= 10f;
    }
    private void FindOperatePos(Vector3 woundPos)
    {
        // Picks the nearest list point; an empty list, or points all 1000 or more units away,
        // leave the previous index in place.
        float minDis = 1000f;
        for (int i = 0; i < SelectTool.Instance.operatePosList.Count; i++)
        {
            float dis = Vector3.Distance(SelectTool.Instance.operatePosList[i], woundPos);
            if (dis < minDis)
            {
                minDis = dis;
                operatePosIndex = i;
            }
        }
    }

    public override void ToolSelfFunction()
    {
        if (force && canSearch)
        {
            if (curWound != null)
            {
                GetWoundInfo(curWound);

                #region 模拟靠近
                // Forced path: casts from the main camera towards the wound instead of using a
                // touch, then snaps with the same 0.4 rule.
                Vector3 from = Camera.mainCamera.transform.position;
                Vector3 to = curWound.transform.position - from;
                ray = new Ray(from, to);
                if (Physics.Raycast(ray, out hit, 100, 1 << 12))
                {
                    woundCenter.y = hit.point.y;
                    if (Vector3.Distance(hit.point, woundCenter) < .4f)
                    {
                        if (UIPlaying.Instance.sbTutorial != null)
                        {
                            UIPlaying.Instance.sbTutorial.HideClickFinger();
                        }
                        transform.position = woundScreenPos;
                        moveScript.enabled = false;
                        retractProgress = 0f;
                        FindOperatePos(woundCenter);
                        canSearch = false;

                        SetDragGesture();
                    }
                }
                #endregion
            }
        }
        if (!canSearch)
        {
            if (doOnece)
            {
                doOnece = false;
                // The scale is reset once, on the first frame after the snap.
                transform.localScale = Vector3.one;
            }
            
            if (canDrag)
            {
                // Progress over 1 means the wound is fully open: the camera target and angle are
                // computed, the wound is flagged and dragging stops.
                GetFingerRetract();
                if (retractProgress > 1f)
                {
                    retractProgress = 1f;
                    #region//cam mov in operate
                    if (UIPlaying.Instance != null)
                    {
                        if (UIPlaying.Instance.expertScript != null)
                        {
                            UIPlaying.Instance.expertScript.ExpertOptFinish();
                        }

                        Vector3 camTarPos = SelectTool.Instance.operatePosList[operatePosIndex];
                        camTarPos.y += 5f;
                        camTarPos = GetCamMovInTarPos(curWound.transform.position);
                        // Lifts the mapped point 14 units above the wound for the camera to move
                        // to.
                        camTarPos.y += 14f;
                        UIPlaying.Instance.camTarPos = camTarPos;

                        //计算z轴旋转角度
                        Vector3 patientXAxis = woundMesh.mesh.vertices[woundMesh.mesh.vertices.Length - 3] - woundMesh.mesh.vertices[0];
                        // The wound's axis runs from its first vertex to the first vertex of its
                        // last triangle, in mesh space and flattened to the ground plane. The
                        // angles below are each folded into about -90..90, with the sign taken
                        // from the cross product's y. For example, 120 with cross.y below 0 gives
                        // 60, and with cross.y 0 or above gives -60; 30 with cross.y below 0 gives
                        // -30.
                        patientXAxis.y = 0;

                        Vector3 patientYAxis = SelectTool.Instance.patientBody.transform.up;
                        patientYAxis.y = 0;
                        float xAngleX = Vector3.Angle(patientXAxis, SelectTool.Instance.patientBody.transform.up);
                        float yAngleZ = Vector3.Angle(patientYAxis, -Vector3.forward);

                        Vector3 xCrossAxis = Vector3.Cross(patientXAxis, SelectTool.Instance.patientBody.transform.up);
                        Vector3 yCrossAxis = Vector3.Cross(patientYAxis, -Vector3.forward);

                        if (xAngleX > 90f)
                        {
                            if (xCrossAxis.y < 0)
                            {
                                xAngleX = 180f - xAngleX;
                            }
                            else
                            {
                                xAngleX -= 180f;
                            }
                        }
                        else
                        {
                            if (xCrossAxis.y < 0)
                            {
                                xAngleX = -xAngleX;
                            }
                        }

                        if (yAngleZ > 90f)
                        {
                            if (yCrossAxis.y < 0)
                            {
                                yAngleZ = 180f - yAngleZ;
                            }
                            else
                            {
                                yAngleZ -= 180f;
                            }
                        }
                        else
                        {
                            if (yCrossAxis.y < 0)
                            {
                                yAngleZ = -yAngleZ;
                            }
                        }

                        // The two folded angles are summed into the camera's roll for moving in.
                        OperationCamMov.Instance.moveInZAngle = (xAngleX + yAngleZ);

                        UIPlaying.Instance.camMidPos = curWound.transform.position;

                        UIPlaying.Instance.OnMovInBtnClick += OperationCamMov.Instance.CanMoveIn;
                        UIPlaying.Instance.OnMovOutBtnClick += OperationCamMov.Instance.CanMoveOut;
                    }
                    // Clearing canDrag freezes progress at 1; later frames only hold position.
                    canDrag = false;
                    if (UIPlaying.Instance != null)
                    {
                        UIPlaying.Instance.EnableCamMovBtn();
                    }

                    if (curWound != null)
                    {
                        // Flags this wound as retracted on its KnifeWoundMgr.
                        curWound.GetComponent<KnifeWoundMgr>().isRetracted = true;
                    }
                    
                    TutorialOnDragFinish();
                    #endregion
                }
                // Updates the percentage label and the blades every frame while dragging,
                // including the frame that caps progress.
                UIPlaying.Instance.SetCompletePercentLabel(retractProgress);
                RetractWound(retractProgress);
            }
            // Runs every frame after the snap, keeping the tool on the wound centre at the wound's
            // yaw.
            HoldPosition();
        }
    }

     Vector3 GetCamMovInTarPos(Vector3 woundPos)
    {
        // Inside the organ rectangle, the wound is mapped from the patient's body onto the
        // complete body. It takes the offset from patientOrganRect[4] in body space and scales x
        // and y by the ratio of matching edge lengths. For example, a complete width of 4 against
        // a patient width of 2 turns an x offset of 0.5 into 1.
        if (IsPosInRect(SelectTool.Instance.patientOrganRect, woundPos))
        {
            woundPos = patientBody.transform.InverseTransformPoint(woundPos);
            woundPos.z = SelectTool.Instance.patientOrganRect[0].z;

            Vector3 offset = woundPos - SelectTool.Instance.patientOrganRect[4];
            //缩放
            float horizontal = Vector3.Distance(SelectTool.Instance.comOrganRect[2], SelectTool.Instance.comOrganRect[3]) / Vector3.Distance(SelectTool.Instance.patientOrganRect[2], SelectTool.Instance.patientOrganRect[3]);
            float vertical = 0;
            // The vertical scale uses the [4] to [1] edge when the point lies in the quad of
            // corners 4, 1, 2 and 3, and the [4] to [0] edge otherwise.
            if (SelectTool.IsInRect(SelectTool.Instance.patientOrganRect[4], SelectTool.Instance.patientOrganRect[1], SelectTool.Instance.patientOrganRect[2], SelectTool.Instance.patientOrganRect[3], woundPos))
            {
                vertical = Vector3.Distance(SelectTool.Instance.comOrganRect[4], SelectTool.Instance.comOrganRect[1]) / Vector3.Distance(SelectTool.Instance.patientOrganRect[4], SelectTool.Instance.patientOrganRect[1]);
            }
            else
            {
                vertical = Vector3.Distance(SelectTool.Instance.comOrganRect[4], SelectTool.Instance.comOrganRect[0]) / Vector3.Distance(SelectTool.Instance.patientOrganRect[4], SelectTool.Instance.patientOrganRect[0]);
            }
            offset.x *= horizontal;
            offset.y *= vertical;

            return SelectTool.Instance.comPatientBody.transform.TransformPoint(SelectTool.Instance.comOrganRect[4] + offset);
        }
        else
        {
            // Outside the rectangle, the stored complete-body point for the nearest operate
            // position is used.
            return SelectTool.Instance.comPatientPosList[operatePosIndex];
        }
    }
    bool IsPosInRect(Vector3[] rect, Vector3 pos)
    {
        // A downward ray from 5 units above, 10 long on layer 12, that hits BodyLeft or BodyRight
        // counts as inside without checking the corners.
        Ray ray = new Ray(pos + Vector3.up * 5f, -Vector3.up);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 10f, 1 << 12))
        {
            if (hit.transform.name == "BodyLeft" || hit.transform.name == "BodyRight")
            {
                return true;
            }
        }
        // Flattened to the first corner's height, the point counts as inside when any two corner
        // vectors point more than 90 degrees apart. For example, a point halfway between corners 0
        // and 1 gives opposite vectors and a negative dot, while a distant point sees all four
        // corners in nearly one direction. Only corners 0 to 3 are used.
        pos.y = rect[0].y;
        Vector3 v1 = pos - rect[0];
        Vector3 v2 = pos - rect[1];
        Vector3 v3 = pos - rect[2];
        Vector3 v4 = pos - rect[3];
        if (Vector3.Dot(v1, v2) < 0)
        {
            return true;
        }
        if (Vector3.Dot(v1, v3) < 0)
        {
            return true;
        }
        if (Vector3.Dot(v1, v4) < 0)
        {
            return true;
        }
        if (Vector3.Dot(v2, v3) < 0)
        {
            return true;
        }
        if (Vector3.Dot(v2, v4) < 0)
        {
            return true;
        }
        if (Vector3.Dot(v3, v4) < 0)
        {
            return true;
        }

        return false;
    }
    void GetFingerRetract()
    {
        if (force)
        {
            // Forced progress grows by 0.5 per second, so it passes 1 after about two seconds.
            retractProgress += .5f * Time.deltaTime;
            return;
        }
        // Locks the two-finger camera gesture so the spread drives the retractor instead.
        OperationCamMov.Instance.LockTwoFinger();
        if (isMultiTouchSupported)
        {
            if (Input.touchCount == 2)
            {
                if (Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began)
                {
                    
                    
                    startDis = Vector3.Distance(Input.touches[0].position, Input.touches[1].position);
                    
                }
                if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Moved)
                {
                    // Only a widening spread counts, at the increase divided by twice the screen
                    // width. On a 1000-pixel-wide screen, a 200-pixel spread adds 0.1, so about
                    // 2000 pixels in total are needed. Pinching in adds nothing and leaves
                    // startDis at its last peak until a touch begins again.
                    float endDis = Vector3.Distance(Input.touches[0].position, Input.touches[1].position);
                    if (endDis > startDis)
                    {
                        retractProgress += (endDis - startDis) / (Screen.width * 2);
                        
                        startDis = endDis;
                    }
                }
            }
        }
        else
        {
            // Without multitouch, progress runs on time at the forced rate.
            retractProgress += .5f * Time.deltaTime;
        }
    }

    void TutorialOnDragFinish()
    {
        // Levels 0 and 1 show the first advice with different values. Later tutorial levels set
        // the advice index instead, and only the negative tutorial level goes on to disable the
        // arrow and highlight the camera button.
        if (DataManager.Instance.curLevelIndex == 0 && UISBTutorial.Instance != null)
        {
                UISBTutorial.Instance.ShowAdvice(0, true, 9, true);
        }
        else if (DataManager.Instance.curLevelIndex == 1 && UISBTutorial.Instance != null)
        {
            UISBTutorial.Instance.ShowAdvice(0, true, 6, true);
        }

        if (DataManager.Instance.curLevelIndex > 1 && DataManager.Instance.IsTutorialLevel)
        {
            UIPlaying.Instance.adviceIndex = 4;//close to the wound
        }

        if (DataManager.Instance.curLevelIndex >= 0)
        {
            return;
        }
        BoxCollider arrowCollider = UIPlaying.Instance.arrowScript.gameObject.GetComponent<BoxCollider>();
        if (arrowCollider != null)
        {
            arrowCollider.enabled = false;
        }

        UITutorial.Instance.ShowHighLightBtn(UITutorial.DisplayBtnType.CamMovBtn, UITutorial.GestureType.Click);
        UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.GetIn);
    }
    void SearchWound()
    {
        float minDis = 1000f;
        // curWound is cleared on every call, so it is null unless one touch hits layer 12 within 2
        // units of a wound; the closest wound wins.
        curWound = null;
        if (Input.touchCount == 1)
        {
            ray = Camera.mainCamera.ScreenPointToRay(Input.GetTouch(0).position);
            if (!Physics.Raycast(ray, out hit, 100f, 1 << 12))
            {
                isHitting = false;
                return;
            }
            isHitting = true;
            for (int i = 0; i < woundContainer.transform.childCount; i++)
            {
                float distance = Vector3.Distance(hit.point, woundContainer.transform.GetChild(i).position);
                if (distance < 2f)
                {
                    if (distance < minDis)
                    {
                        minDis = distance;
                        curWound = woundContainer.transform.GetChild(i).gameObject;
                    }
                }
            }
        }
        else
        {
            isHitting = false;
        }
    }
    void HoldPosition()
    {
        // World up is set first, so the rotation about local Y that follows is a pure yaw; rot
        // false turns by the negative angle.
        transform.position = woundCenter;
        transform.up = Vector3.up;
        Vector3 rotVector = rot ? Vector3.up : -Vector3.up;
        transform.Rotate(rotVector * angle);
    }
    void GetWoundInfo(GameObject wound)
    {
        woundMesh = wound.GetComponent<MeshFilter>();
        
        
        // The width is the distance between the first two vertices in mesh space. The world points
        // below add the wound's position only, not its rotation or scale.
        woundWidth = Vector3.Distance(woundMesh.mesh.vertices[0], woundMesh.mesh.vertices[1]);

        Vector3 from = woundMesh.mesh.vertices[0] + wound.transform.position;
        Vector3 to = woundMesh.mesh.vertices[woundMesh.mesh.vertices.Length - 3] + wound.transform.position;
		// Integer division picks the first vertex of the middle triangle; with 36 vertices, 36/6*3
		// gives index 18.
		woundCenter = woundMesh.mesh.vertices[woundMesh.mesh.vertices.Length / 6 * 3] + wound.transform.position;

        woundScreenPos = mainCam.WorldToScreenPoint(woundCenter);
        int halfWidth = Screen.width >> 1;
        int halfHeight = Screen.height >> 1;
        // Normalises the screen point to -1..1 and scales it to a span of 10 units vertically and
        // 10 times the aspect ratio horizontally. At 1920x1080 the right edge maps to about 17.78.
        // It is then placed 2 units in front of the tool camera's position.
        float xScale = 10f * Screen.width / Screen.height;
        woundScreenPos.x = ((woundScreenPos.x - halfWidth) / halfWidth) * xScale;
        woundScreenPos.y = ((woundScreenPos.y - halfHeight) / halfHeight) * 10f;
        woundScreenPos.z = 2f;
        woundScreenPos += toolCam.transform.position;

        from.y = 0;
        to.y = 0;
        // Yaw is the flattened wound direction measured from -Z, folded into 0..90 with rot
        // flipped, then turned 90 degrees so the tool lies across the cut. For example, a
        // direction along +X gives 90, rot false and 180; a raw 120 gives 60, rot flipped and 150.
        angle = Vector3.Angle(from - to, -Vector3.forward);
        rot = Vector3.Dot(from - to, Vector3.right) < 0f;
        if (angle > 90f)
        {
            angle = Mathf.Abs(angle - 180);
            rot = !rot;
        }
        angle += 90f;
    }
    void RetractWound(float ceof)
    {

        // Progress is clamped to 0..1. Each triangle's second UV moves from 0.15 to 0.3 and its
        // third from 0.85 to 0.7.
        ceof = Mathf.Clamp01(ceof);
        float near = .3f;

        Vector2[] uvs = woundMesh.mesh.uv;
        for (int i = 0; i < woundMesh.mesh.vertices.Length; i += 3)
        {
            uvs[i + 1].x = Mathf.Lerp(.15f, near, ceof);
            uvs[i + 2].x = Mathf.Lerp(.85f, 1f - near, ceof);
        }
        woundMesh.mesh.uv = uvs;

        // Each blade moves 0.6 times the wound width at full progress. For example, a width of 1
        // at 0.5 moves the left blade from 1.026 to 1.326 and the right one to -1.326.
        float dis = woundWidth * near / .5f * ceof;
        leftGo.transform.localPosition = leftGoOriPos + dis * Vector3.forward;
        rightGo.transform.localPosition = rightGoOriPos - dis * Vector3.forward;
    }
}

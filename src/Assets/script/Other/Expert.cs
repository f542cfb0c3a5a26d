/*
 * Runs the expert assist mode of a level. ToolBegin resets the animation state and updates the UI
 * and tool-count bookkeeping. While the mode is running, Update calls ToolSelfFunction each frame:
 * it fades the back button's alpha in, picks the first unfinished expert step from the level's
 * step list and places the camera, fades the alpha out, and then forwards every frame to that
 * step's Update. ExpertOptFinish ends the step and hides the panel. The remaining helpers build
 * wound meshes, suture prompt strips and ring foreign bodies, and compute the camera positions
 * stored in movInStartPos and movInEndPos.
 */
using System.Collections.Generic;
using UnityEngine;

public class Expert : MonoBehaviour
{
    /// <summary>
    /// The numeric values match the integers stored in the level's step list, which
    /// GenerateExpertStep casts to this enum; a value with no case in GenerateExpertByType yields
    /// null.
    /// </summary>
    private enum ExpertType
    {
        DrawBodyWound = 1,
        Suture = 2,
        Amputation = 3,
        BreakBone = 11,
        CutOrgan = 12,
        ThrowOrgan = 13,
        DropOrgan = 14,
        DrawInsideWound = 15,
        SutureInsideWound = 16,
    }

    //教程关采用的步骤
    private List<int> stepList;

    public GameObject standardWound;

    /// <summary>
    /// Animation timer, advanced by 3 per second: 0 to 1 is the fade-in phase and 1 to 2 the
    /// fade-out phase, so each phase lasts about a third of a second.
    /// </summary>
    private float ceof;

    /// <summary>
    /// Becomes true once ceof reaches 2; from then on ToolSelfFunction forwards each frame to
    /// expertBase.Update.
    /// </summary>
    private bool isEnd;

    /// <summary>
    /// False during the fade-in; set once the expert step has been generated at ceof 1.
    /// </summary>
    private bool step2;

    /// <summary>
    /// Only the alpha of this colour changes before it is assigned to the back button.
    /// </summary>
    private Color col = Color.black;

    private ExpertBase expertBase;

    /// <summary>
    /// Stays false until ToolBegin runs, so Update does nothing before the first use.
    /// </summary>
    private bool isBegin;

    /// <summary>
    /// Set by ExpertOptFinish to stop Update and cleared again by ToolBegin.
    /// </summary>
    public bool isFinish;

    /// <summary>
    /// True when the chosen step is the last entry of stepList; ExpertOptFinish then disables the
    /// expert button.
    /// </summary>
    private bool isLastStep;

    /// <summary>
    /// Selects which vertex GenerateForeignBody uses for the ring and is decremented for each ring
    /// placed, so the first wound uses the value-1 branch and a later wound uses the value-0
    /// branch.
    /// </summary>
    private int foreignBodyNumSingleWound = 1;

    /// <summary>
    /// Set by GetCamMovInTarPos for non-amputation diseases; GetCameraMovPos then passes
    /// movInStartPos on as the move-out target.
    /// </summary>
    private bool isIn;

    // 开始时使用，摄像机运动目标点
    private Vector3 movInStartPos;

    // 切开组织时使用，摄像机运动目标点
    private Vector3 movInEndPos;

    /// <summary>
    /// 点击专家按钮时执行
    /// </summary>
    public void ToolBegin()
    {
        UIPlaying.Instance.expertPanel.SetActiveRecursively(true);
        stepList = DataManager.Instance.expertStepDict[DataManager.Instance.curLevelIndex];
        OperationCamMov.Instance.LockFinger();
        UIPlaying.Instance.isUsingExpert = true;
        if (SelectTool.Instance != null)
        {
            // Destroy only removes objects at the end of the frame, so childCount and the child
            // indices stay stable while this loop runs.
            for (int i = 0; i < SelectTool.Instance.cureWoundContainer.transform.childCount; i++)
            {
                Destroy(SelectTool.Instance.cureWoundContainer.transform.GetChild(i).gameObject);
            }
        }

        // The cancel button's parent is hidden only while that parent hangs directly under the
        // UIPlaying object.
        if (UIPlaying.Instance != null && UIPlaying.Instance.toolCancelBtn.transform.parent.parent == UIPlaying.Instance.transform)
        {
            UIPlaying.Instance.toolCancelBtn.transform.parent.gameObject.SetActiveRecursively(false);
        }
        // Outside the tutorial, one use of the Expert tool is taken off the count; during the
        // tutorial, 1 is passed instead. The aid buttons are refreshed afterwards to reflect the
        // new count.
        if (!DataManager.Instance.isShowExpertTutorial)
        {
            DataManager.Instance.SetToolNum(DataManager.ShopToolType.Expert, -1);
        }
        else
        {
            DataManager.Instance.SetToolNum(DataManager.ShopToolType.Expert, 1);
        }
        UIPlaying.Instance.UpdateAidBtnState();
        // In level index 4 with the tutorial present, pressing the button completes the tutorial:
        // the timer starts, the tutorial is marked as shown and moved to ExpertEnd, and its panel
        // is disabled.
        if (DataManager.Instance.curLevelIndex == 4 && UITutorial.Instance != null)
        {
            UIPlaying.Instance.SingleStartTimer();
            DataManager.Instance.HasShowExpertTutorial = true;
            UITutorial.Instance.HideGesture();
            UITutorial.Instance.backBtn.active = false;

            UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.ExpertEnd;
            UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Tutorial);
        }
        // Cleared so that the next use takes the normal branch that lowers the tool count.
        DataManager.Instance.isShowExpertTutorial = false;

        // Restarting ceof at 0 makes the alpha fade begin again from 0.01, and step2 and isEnd
        // send ToolSelfFunction back into its first phase.
        ceof = 0;
        isEnd = false;
        step2 = false;
        isBegin = true;
        isFinish = false;
    }

    public void ExpertOptFinish()
    {
        // With no active step there is nothing to finish, so a second call returns here.
        if (expertBase == null)
        {
            return;
        }
        // The camera is asked to move back only when it is not pushed in and the level index is 2
        // or lower.
        if (!OperationCamMov.Instance.isIn && DataManager.Instance.curLevelIndex <= 2)
        {
            OperationCamMov.Instance.SetMovBackState(true);
        }

        isFinish = true;
        expertBase.OptFinish();
        UIPlaying.Instance.OnToolCancelBtnClick(null);
        UIPlaying.Instance.SetAidBtnState(UIPlaying.AidType.Null);
        if (isLastStep)
        {
            UIPlaying.Instance.DisableExpertBtn();
        }
        // Clearing the step after OptFinish means a later call returns early; Update already stops
        // because isFinish is set.
        expertBase = null;
        UIPlaying.Instance.expertPanel.SetActiveRecursively(false);
        UIPlaying.Instance.isExpertOperate = false;
    }

    /// <summary>
    /// 控制文字的跳动方式
    /// </summary>
    private void Update()
    {
        // A finished run takes priority, so the text animation stops even though isBegin stays
        // true.
        if (isFinish)
        {
            return;
        }
        if (isBegin)
        {
            ToolSelfFunction();
        }
    }

    /// <summary>
    /// 用控制文字Update代码来调用的函数，给予提示文字的键值计时
    /// </summary>
    private void ToolSelfFunction()
    {
        // Worked example: at 60 fps deltaTime is about 0.0167, so ceof grows by about 0.05 per
        // frame and each phase takes about 20 frames.
        ceof += Time.deltaTime * 3;
        if (!step2)
        {
            // Crossing 1 happens only once per run, so the step is generated and the camera is
            // placed exactly once, just as the fade-in completes.
            if (ceof > 1)
            {
                ceof = 1;
                step2 = true;
                expertBase = GenerateExpertStep();
                expertBase.SetCameraPos();
            }
            // The alpha goes from 0.01 to 1; for example, ceof 0.5 gives 0.505.
            col.a = Mathf.Lerp(0.01f, 1, ceof);
            UIPlaying.Instance.backButton.color = col;
        }
        else
        {
            if (ceof > 2)
            {
                ceof = 2;
                isEnd = true;
            }
            // Subtracting 1 maps the 1 to 2 range onto 0 to 1, so the alpha falls from 1 back to
            // 0.01; for example, ceof 1.5 gives 0.505.
            col.a = Mathf.Lerp(1, 0.01f, ceof - 1);
            UIPlaying.Instance.backButton.color = col;
        }
        if (isEnd)
        {
            expertBase.Update();
        }
    }

    /// <summary>
    /// 根据需要练习的步骤生成专家步骤
    /// </summary>
    private ExpertBase GenerateExpertStep()
    {
        //循环枚举该关专家列表，选择一个需要展示的专家
        ExpertBase expert = null;
        // Steps are tried in list order, and each one is built just to read IsDone. Example: for
        // the list [1, 2, 3] with step 1 done, the suture step is returned and isLastStep is
        // false. If every step is done, or the list is empty, the method returns null.
        bool allDone = true;
        for (int i = 0; i < stepList.Count; i++)
        {
            expert = GenerateExpertByType((ExpertType)stepList[i]);
            // 如果是第一个未执行的专家，那么就不再考虑后续的专家
            if (!expert.IsDone)
            {
                allDone = false;
                isLastStep = i == stepList.Count - 1;
                break;
            }
        }
        if (!allDone)
        {
            // Only the chosen step is started; the done steps built earlier in the loop are
            // dropped.
            expert.Start();
            return expert;
        }
        return null;
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// 由枚举类型生成相应的专家
    /// </summary>
    private ExpertBase GenerateExpertByType(ExpertType type)
    {
        // Maps each enum value to its concrete ExpertBase subclass, passing this component in;
        // BreakBone is handled by FlyBone.
        switch (type)
        {
            case ExpertType.DrawBodyWound:
                return new DrawBodyWound(this);
            case ExpertType.BreakBone:
                return new FlyBone(this);
            case ExpertType.CutOrgan:
                return new CutOrgan(this);
            case ExpertType.DropOrgan:
                return new DropOrgan(this);
            case ExpertType.Suture:
                return new SutureWound(this);
            case ExpertType.DrawInsideWound:
                return new DrawInsideWound(this);
            case ExpertType.SutureInsideWound:
                return new SutureInsideWound(this);
            case ExpertType.Amputation:
                return new Amputation(this);
            case ExpertType.ThrowOrgan:
                return new ThrowOrgan(this);
            default:
                return null;
        }
    }

    /// <summary>
    /// 根据当前疾病确定一些运动状态变量
    /// </summary>
    private void GetCameraMovPos()
    {
        // For the four amputation diseases, the start and end positions are both the camera point
        // above the matching blood child of the patient body. Every other disease gets an expert
        // knife wound, and the two foreign-body diseases also get an extra wound with a ring.
        switch (DiseaseMgr.Instance.curDiseaseType)
        {
            case DiseaseMgr.DiseaseType.ArmLeft_Amputation:
                {
                    // The patient body needs a child with this name, because the result of Find is
                    // dereferenced directly.
                    GameObject blood = SelectTool.Instance.patientBody.transform.Find("ArmLeftBlood").gameObject;
                    movInStartPos = GetMovInStartPos(blood.transform.position);
                    movInEndPos = movInStartPos;
                    break;
                }
            case DiseaseMgr.DiseaseType.ArmRight_Amputation:
                {
                    GameObject blood = SelectTool.Instance.patientBody.transform.Find("ArmRightBlood").gameObject;
                    movInStartPos = GetMovInStartPos(blood.transform.position);
                    movInEndPos = movInStartPos;
                    break;
                }
            case DiseaseMgr.DiseaseType.LegLeft_Amputation:
                {
                    GameObject blood = SelectTool.Instance.patientBody.transform.Find("LegLeftBlood").gameObject;
                    movInStartPos = GetMovInStartPos(blood.transform.position);
                    movInEndPos = movInStartPos;
                    break;
                }
            case DiseaseMgr.DiseaseType.LegRight_Amputation:
                {
                    GameObject blood = SelectTool.Instance.patientBody.transform.Find("LegRightBlood").gameObject;
                    movInStartPos = GetMovInStartPos(blood.transform.position);
                    movInEndPos = movInStartPos;
                    break;
                }
            default:
                {
                    // DrawExpertKnifeWound fills movInStartPos and movInEndPos and may set isIn,
                    // so it has to run before the isIn check below.
                    DrawExpertKnifeWound();
                    // 开始动作时的值设置为切口的值。
                    if (isIn)
                    {
                        OperationCamMov.Instance.SetTarMovOutPos(movInStartPos, true);
                    }
                    if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.ForeignBody)
                    {
                        DrawStomachTarArea();
                    }
                    else if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.Dachang_ForeignBody)
                    {
                        DrawIntestineTarArea();
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// 根据需要摄像机需要推进的目标点(切口处)，获取摄像机推进时的目标点
    /// </summary>
    private Vector3 GetCamMovInTarPos(Vector3 woundPos)
    {
        // For amputations the woundPos argument is ignored and the target comes from the blood
        // marker instead.
        if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.ArmLeft_Amputation)
        {
            GameObject blood = SelectTool.Instance.patientBody.transform.Find("ArmLeftBlood").gameObject;
            return GetMovInStartPos(blood.transform.position);
        }
        else if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.ArmRight_Amputation)
        {
            GameObject blood = SelectTool.Instance.patientBody.transform.Find("ArmRightBlood").gameObject;
            return GetMovInStartPos(blood.transform.position);
        }
        else if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LegLeft_Amputation)
        {
            GameObject blood = SelectTool.Instance.patientBody.transform.Find("LegLeftBlood").gameObject;
            return GetMovInStartPos(blood.transform.position);
        }
        else if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LegRight_Amputation)
        {
            GameObject blood = SelectTool.Instance.patientBody.transform.Find("LegRightBlood").gameObject;
            return GetMovInStartPos(blood.transform.position);
        }
        else
        {
            // Records that the camera pushes in toward a knife wound; GetCameraMovPos reads this
            // flag.
            isIn = true;
            // The wound is moved into the patient body's local space and flattened onto the z of
            // corner 0, so its offset from corner 4 can be compared with the rectangle.
            woundPos = SelectTool.Instance.patientBody.transform.InverseTransformPoint(woundPos);
            woundPos.z = SelectTool.Instance.patientOrganRect[0].z;

            // woundSize: 切口大小(XZ)
            Vector3 woundSize = woundPos - SelectTool.Instance.patientOrganRect[4];
            // offsetCeof: 患者身体尺寸和伤口大小比值
            float offsetCeofX = Vector3.Distance(SelectTool.Instance.comOrganRect[2], SelectTool.Instance.comOrganRect[3]) / Vector3.Distance(SelectTool.Instance.patientOrganRect[2], SelectTool.Instance.patientOrganRect[3]);
            // The patient-to-com scale along the second axis depends on which half the wound lies
            // in: the 4 to 1 edge when it is inside the rect (4, 1, 2, 3), otherwise the 4 to 0
            // edge. Example: a com edge of 10 and a patient edge of 5 give a ratio of 2.
            float offsetCeofZ = 0;
            if (SelectTool.IsInRect(SelectTool.Instance.patientOrganRect[4], SelectTool.Instance.patientOrganRect[1], SelectTool.Instance.patientOrganRect[2], SelectTool.Instance.patientOrganRect[3], woundPos))
            {
                offsetCeofZ = Vector3.Distance(SelectTool.Instance.comOrganRect[4], SelectTool.Instance.comOrganRect[1])
                                / Vector3.Distance(SelectTool.Instance.patientOrganRect[4], SelectTool.Instance.patientOrganRect[1]);
            }
            else
            {
                offsetCeofZ = Vector3.Distance(SelectTool.Instance.comOrganRect[4], SelectTool.Instance.comOrganRect[0]) /
                              Vector3.Distance(SelectTool.Instance.patientOrganRect[4], SelectTool.Instance.patientOrganRect[0]);
            }
            // The offset from corner 4 is scaled into the com body's proportions, using the X
            // ratio on x and the second ratio on y.
            woundSize.x = woundSize.x * offsetCeofX;
            woundSize.y = woundSize.y * offsetCeofZ;
            // The scaled offset is re-applied from the com rectangle's corner 4 and converted to
            // world space through comPatientBody, then raised 14 units.
            return SelectTool.Instance.comPatientBody.transform.TransformPoint(SelectTool.Instance.comOrganRect[4] + woundSize) + Vector3.up * 14;
        }
    }

    /// <summary>
    /// 胃异物画切口
    /// </summary>
    private void DrawStomachTarArea()
    {
        // These points are in the stomach's local space and are converted to world space when the
        // stomach exists; otherwise fixed world points are used.
        Vector3 startPos = new Vector3(-0.6013f, -0.4917f, 1.22f);
        Vector3 endPos = new Vector3(-1.177f, 0.33558f, 1.2f);
        if (Stomach.Instance != null)
        {
            startPos = Stomach.Instance.transform.TransformPoint(startPos);
            endPos = Stomach.Instance.transform.TransformPoint(endPos);
        }
        else
        {
            startPos = new Vector3(-87.133f, 6.945f, -22.4f);
            endPos = new Vector3(-86.314f, 6.945f, -21.22f);
        }
        DrawForeignBodyTarArea(startPos, endPos);
    }

    /// <summary>
    /// 大肠异物画切口
    /// </summary>
    private void DrawIntestineTarArea()
    {
        // Same scheme as the stomach version, using the intestine's local space or fixed world
        // points.
        Vector3 startPos = new Vector3(3.7255f, 1.3135f, 1.03f);
        Vector3 endPos = new Vector3(3.733f, 2.9468f, 0.857792f);
        if (Intestine.Instance != null)
        {
            startPos = Intestine.Instance.transform.TransformPoint(startPos);
            endPos = Intestine.Instance.transform.TransformPoint(endPos);
        }
        else
        {
            startPos = new Vector3(-81.17f, 6.18f, -15f);
            endPos = new Vector3(-81.17f, 6.18f, -13.46f);
        }
        DrawForeignBodyTarArea(startPos, endPos);
    }

    private void DrawForeignBodyTarArea(Vector3 startPos, Vector3 endPos)
    {
        GameObject curWound = (GameObject)Instantiate(Resources.Load("Assistant/Wound"));
        curWound.transform.parent = SelectTool.Instance.knifeWoundContainer.transform;
        MeshFilter meshFilter = curWound.GetComponent<MeshFilter>();
        // The object is centred between the endpoints before DrawMesh builds the mesh, and it is
        // lowered by 0.1 only afterwards.
        curWound.transform.position = (startPos + endPos) / 2;

        meshFilter.mesh = UIPlaying.DrawMesh(meshFilter, startPos, endPos, 0.2f, true, 2228224);

        curWound.transform.position -= Vector3.up * 0.1f;
        KnifeWoundMgr woundMgr = curWound.GetComponent<KnifeWoundMgr>();
        // The wound manager is enabled before its target area is generated.
        woundMgr.enabled = true;
        woundMgr.GenerateTargetArea();

        GenerateSurturePromptArea(curWound.GetComponent<MeshFilter>());

        // The ring is placed by reading vertices of the mesh that was just built, so it has to
        // come after DrawMesh.
        GenerateForeignBody(meshFilter.mesh, curWound);
    }

    /// <summary>
    /// 根据TarPos计算movInStartPos
    /// </summary>
    private Vector3 GetMovInStartPos(Vector3 targetPos)
    {
        // The camera's current angles are stored as the start angle for the push-in.
        OperationCamMov.Instance.SetStartMovInAngle(SelectTool.Instance.mainCamera.transform.eulerAngles);
        Vector3 forward = -SelectTool.Instance.mainCamera.transform.forward;
        Vector3 target = targetPos;
        float y = OperationCamMov.Instance.transform.position.y;
        // Moves from the target back along the camera's view ray until the ray reaches the camera
        // rig's height. Example: with the rig at y 10, a target at the origin and a 45-degree
        // downward view toward +z, the result is (0, 10, -10). forward.y must be non-zero.
        float x = target.x + forward.x / forward.y * (y - target.y);
        float z = target.z + forward.z / forward.y * (y - target.y);

        return new Vector3(x, y, z);
    }

    /// <summary>
    /// 根据专家需求生成切口
    /// </summary>
    public void DrawExpertKnifeWound()
    {
        Vector3 startPos, endPos;
        // 根据患者身体和目标范围计算专家目标范围
        SelectTool.Instance.GetTarAreaStartEndPos(out startPos, out endPos);
        GameObject curWound = (GameObject)Instantiate(Resources.Load("Assistant/Wound"));
        curWound.transform.parent = SelectTool.Instance.knifeWoundContainer.transform;
        MeshFilter meshFilter = curWound.GetComponent<MeshFilter>();
        curWound.transform.position = (startPos + endPos) / 2;

        // Built the same way as DrawForeignBodyTarArea's wound, but the endpoints come from
        // SelectTool and a different last argument is passed to DrawMesh.
        meshFilter.mesh = UIPlaying.DrawMesh(meshFilter, startPos, endPos, 0.2f, true, 536875008);

        curWound.transform.position -= Vector3.up * 0.1f;
        KnifeWoundMgr woundMgr = curWound.GetComponent<KnifeWoundMgr>();
        woundMgr.enabled = true;
        woundMgr.GenerateTargetArea();

        // Both camera positions use the wound's position after it was lowered by 0.1;
        // GetCamMovInTarPos also sets isIn for non-amputation diseases.
        movInStartPos = GetMovInStartPos(curWound.transform.position);
        movInEndPos = GetCamMovInTarPos(curWound.transform.position);
        GenerateSurturePromptArea(curWound.GetComponent<MeshFilter>());
    }

    /// <summary>
    /// 根据wound生成异物
    /// </summary>
    private void GenerateForeignBody(Mesh mesh, GameObject curWound)
    {
        // Measures the wound from its first vertex to the first vertex of its last triple, and a
        // ring is placed only when this length is over 0.75.
        float length = Vector3.Distance(mesh.vertices[0], mesh.vertices[mesh.vertices.Length - 3]);
        KnifeWoundMgr woundMgrScript = curWound.GetComponent<KnifeWoundMgr>();
        if (length > 0.75f && foreignBodyNumSingleWound == 2)
        {
            // Worked example with 90 vertices: value 2 gives (20 + 30) / 2 * 3 = 75, value 1 gives
            // (20 + 10) / 2 * 3 = 45, and value 0 gives 10 * 3 = 30. Any other value places no
            // ring.
            int index = ((mesh.vertices.Length / 9 * 2 + mesh.vertices.Length / 3) / 2) * 3;
            // The vertex is added to the wound's world position, so the wound's rotation and scale
            // are not applied.
            Vector3 pos = mesh.vertices[index] + curWound.transform.position;
            GenerateForeignBody(pos, woundMgrScript);
        }
        else if (length > 0.75f && foreignBodyNumSingleWound == 1)
        {
            int index = ((mesh.vertices.Length / 9 * 2 + mesh.vertices.Length / 9) / 2) * 3;
            Vector3 pos = mesh.vertices[index] + curWound.transform.position;
            GenerateForeignBody(pos, woundMgrScript);
        }
        else if (length > 0.75f && foreignBodyNumSingleWound == 0)
        {
            int index = (mesh.vertices.Length / 9 * 3);
            Vector3 pos = mesh.vertices[index] + curWound.transform.position;
            GenerateForeignBody(pos, woundMgrScript);
        }
    }

    private void GenerateForeignBody(Vector3 pos, KnifeWoundMgr woundMgrScript)
    {
        GameObject ringPrefab = Resources.Load("ForeignBody/ring") as GameObject;
        GameObject foreignBody = (GameObject)Instantiate(ringPrefab);
        foreignBody.transform.position = pos;
        // The integer overload of Random.Range gives a whole-degree yaw from 0 to 179.
        foreignBody.transform.localEulerAngles = Vector3.up * Random.Range(0, 180);
        // The object is parented after its world position is set, so it keeps that world position.
        foreignBody.transform.parent = woundMgrScript.transform;
        // Lowering the per-wound counter changes which branch the next wound takes, and the wound
        // and disease counters record the new ring.
        foreignBodyNumSingleWound--;
        woundMgrScript.forignBodyNum++;
        DiseaseMgr.Instance.foreignBodyAppear++;
    }

    private void GenerateSurturePromptArea(MeshFilter woundMesh)
    {
        GameObject go = new GameObject("SurturePrompt");
        go.transform.parent = SelectTool.Instance.surturePromptContainer.transform;
        go.transform.position = woundMesh.transform.position;
        go.transform.rotation = woundMesh.transform.rotation;
        go.layer = 9;

        MeshFilter promptMesh = go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>();
        Material material = Resources.Load("SurturePrompt") as Material;
        promptMesh.renderer.material = material;

        // One prompt quad is made for every 30 vertex triples of the wound. Example: 900 vertices
        // give 900 / 3 / 30 = 10 quads, which means 40 vertices and 60 indices. Fewer than 90
        // vertices gives an empty mesh.
        int split = 30;
        int promptVertexNum = woundMesh.mesh.vertices.Length / 3 / split;
        promptVertexNum *= 4;
        Vector3[] vertices = new Vector3[promptVertexNum];
        Vector3[] normals = new Vector3[promptVertexNum];
        Vector2[] UVs = new Vector2[promptVertexNum];
        int[] tris = new int[promptVertexNum / 4 * 6];

        float surturePromptThickness = 0.025f;
        // The quads get their thickness along the wound's length, from the first vertex toward the
        // first vertex of the last triple.
        Vector3 offsetDir = (woundMesh.mesh.vertices[woundMesh.mesh.vertices.Length - 3] - woundMesh.mesh.vertices[0]).normalized;
        int count = promptVertexNum / 4;
        for (int i = 0; i < count; i++)
        {
            // Each quad samples the middle triple of its block of 30; for example, i 0 uses triple
            // 15, starting at vertex 45.
            int woundVertexIndex = (i * split + split / 2) * 3;
            int promptVertexIndex = i * 4;
            // vPos is the step from vertex 0 to vertex 1 of the triple, and the outer corners are
            // pushed out by it on both sides.
            Vector3 vPos = woundMesh.mesh.vertices[woundVertexIndex + 1] - woundMesh.mesh.vertices[woundVertexIndex];
            vertices[promptVertexIndex] = woundMesh.mesh.vertices[woundVertexIndex + 1] + vPos;
            vertices[promptVertexIndex + 1] = woundMesh.mesh.vertices[woundVertexIndex + 2] - vPos;
            vertices[promptVertexIndex + 2] = vertices[promptVertexIndex] + offsetDir * surturePromptThickness;
            vertices[promptVertexIndex + 3] = vertices[promptVertexIndex + 1] + offsetDir * surturePromptThickness;
            normals[promptVertexIndex] = woundMesh.mesh.normals[woundVertexIndex + 1];
            normals[promptVertexIndex + 1] = woundMesh.mesh.normals[woundVertexIndex + 2];
            normals[promptVertexIndex + 2] = normals[promptVertexIndex];
            normals[promptVertexIndex + 3] = normals[promptVertexIndex + 1];
            UVs[promptVertexIndex] = new Vector2(1, 1);
            UVs[promptVertexIndex + 1] = new Vector2(0, 1);
            UVs[promptVertexIndex + 2] = new Vector2(1, 0);
            UVs[promptVertexIndex + 3] = new Vector2(0, 0);
        }
        // Each quad is split into the two triangles (0, 2, 1) and (1, 2, 3) from its four corners.
        for (int i = 0; i < tris.Length; i += 6)
        {
            int j = i / 6 * 4;
            tris[i] = j;
            tris[i + 1] = j + 2;
            tris[i + 2] = j + 1;

            tris[i + 3] = j + 1;
            tris[i + 4] = j + 2;
            tris[i + 5] = j + 3;
        }
        // Vertices are assigned before triangles because Unity checks triangle indices against the
        // current vertex count.
        promptMesh.mesh.vertices = vertices;
        promptMesh.mesh.normals = normals;
        promptMesh.mesh.uv = UVs;
        promptMesh.mesh.triangles = tris;
        // The prompt object is created inactive.
        go.active = false;
    }
}

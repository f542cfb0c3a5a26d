/*
 * Turns a one-finger drag into a cut on the patient surface. ToolBegin loads the wound prefab and
 * resets per-use state, and ToolFunction then runs each frame; on every touched frame,
 * DrawWoundMesh rebuilds the cut as a raycast-sampled strip mesh that replaces the previous one.
 * When the touch ends, a cut with more than 12 vertices gets a target area, suture prompt quads,
 * tutorial and level-counter checks and a possible hook animation, and it is scored through
 * CheckOperate. The overrides IsRightOperate, IsBadOperate, WrongOptPunish and RightOptPunish
 * judge the cut, subtract health and bleeding, and record the same amounts as undo data. The
 * current wound object, its mesh filter and its KnifeWoundMgr carry state between frames; they are
 * set on touch Began and cleared on touch Ended.
 */
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// 手术刀的功能类；
/// 该类中包含对应工具的属性（比如该工具对应着哪个位置的mesh或者物体）以及该工具的一些重要方法；
/// </summary>
public class KnifeFunc : ToolInterface
{
    private GameObject wound;//对应表示做手术后伤口的物体；    
    private GameObject cureWoundContainer;//这个用来存储平台都还没出来时的切口;

    public GameObject bleedingParticle;
    
    private Vector3 woundScreenStartPos = new Vector3();//伤口的屏幕起始坐标；
    private Vector3 woundScreenEndPos = new Vector3();

    //声明伤口mesh的play物体对应的mesh过滤器；
    private MeshFilter woundMeshFilter;  

    private OperationCamMov camMovScript;

    /// <summary>
    /// Each wound sample adds three vertices (centre, left, right), so 90 vertices means 30
    /// samples; longer cuts trigger KnifeTutorialFinish.
    /// </summary>
    private const int MaxTutorialVerticesLength = 90;
    private GameObject knifeWoundContainer;

    /// <summary>
    /// Static, so every knife instance shares one target area object; it is created once on first
    /// use and only toggled active afterwards.
    /// </summary>
    private static GameObject tarArea;
    private Ray ray;
    private RaycastHit hit;
    private GameObject curWound;
    private bool isTouching;
    /// <summary>
    /// Screen-pixel spacing of the first sampling pass in DrawWoundMesh, scaled by screen area in
    /// ToolBegin.
    /// </summary>
    private float rayStep;
    private int cnt;
    private KnifeWoundMgr woundMgrScript;
    /// <summary>
    /// Counts foreign-body tips already placed on the current cut (0 to 3); it selects which
    /// placement case runs next.
    /// </summary>
    private int foreignBodyNumSingleWound;
    private GameObject foreignBodyGo;
    private Material surturePromtMat;
    /// <summary>
    /// True when the shop Knife is not equipped; it raises the blood and health costs in both
    /// punish methods.
    /// </summary>
    private bool isLowTool;
    /// <summary>
    /// Captured from UIPlaying.CanToolUsed when the touch begins; CheckOperate runs at release only
    /// if this was true.
    /// </summary>
    private bool canLoseBlood;
    /// <summary>
    /// Bleeding amount of the last scored cut, copied into the wound manager at the next release.
    /// </summary>
    private int knifeBleeding;
    private float woundLen;
    /// <summary>
    /// Centre points and normals of the current cut, refilled on every DrawWoundMesh call;
    /// OnDisable nulls them and ToolBegin recreates them.
    /// </summary>
    private List<Vector3> woundPos;
    private List<Vector3> woundNor;
    /// <summary>
    /// Side points found by casting toward offsets left and right of each centre point; the two
    /// lists can differ in length.
    /// </summary>
    private List<Vector3> leftWoundPos;
    private List<Vector3> rightWoundPos;
    /// <summary>
    /// Once set, the cut keeps the direction stored in woundDir and the knife stops following the
    /// finger's hit point.
    /// </summary>
    private bool lockWoundDir;
    private Vector3 woundDir;
    /// <summary>
    /// Longest projection of the drag onto the cut direction seen so far in this touch; it only
    /// grows, so dragging back does not shorten the first sampling pass.
    /// </summary>
    private float maxWoundLen;
    /// <summary>
    /// Only ever set to true here, so each knife instance raises adviceIndex at most once.
    /// </summary>
    private bool hasAddIndex;

    public override void ToolBegin()//开始使用手术刀的操作；
    {
        // The pre-cut bleeding and health are saved only while the camera is not in the isIn
        // state.
        if (!OperationCamMov.Instance.isIn)
        {
            //保存切前的大出血值用于计算出血；
            DataManager.Instance.oldBleeding = UIPlaying.Instance.LoseHealthVal;
            //保存切前的健康值；
            DataManager.Instance.oldHealth = UIPlaying.Instance.CurHalth;
        }

        // Equipping the shop Knife shows the LowKnife model and clears isLowTool; without it, the
        // Knife model is shown and the costlier isLowTool path is used.
        if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Knife))
        {
            transform.GetChild(0).Find("Knife").gameObject.active = false;
            transform.GetChild(0).Find("LowKnife").gameObject.active = true;
            isLowTool = false;
        }
        else
        {
            transform.GetChild(0).Find("Knife").gameObject.active = true;
            transform.GetChild(0).Find("LowKnife").gameObject.active = false;
            isLowTool = true;
        }

        // Draw the shared target area only once, then re-show it on every later ToolBegin.
        if (tarArea == null)
        {
            tarArea = SelectTool.Instance.DrawKnifeTarArea();
        }
        if (tarArea != null)
        {  
            tarArea.active = true;
        }

        wound = Resources.Load("Assistant/Wound") as GameObject;
        surturePromtMat = Resources.Load("SurturePrompt") as Material;

        woundMeshFilter = wound.GetComponent<MeshFilter>();
        cureWoundContainer = SelectTool.Instance.cureWoundContainer;
        camMovScript = SelectTool.Instance.camMovScript;
        knifeWoundContainer = SelectTool.Instance.knifeWoundContainer;

        // Per-use buffers are recreated here because OnDisable sets them to null.
        woundLen = 0;
        woundNor = new List<Vector3>();
        woundPos = new List<Vector3>();
        leftWoundPos = new List<Vector3>();
        rightWoundPos = new List<Vector3>();

        cnt = 0;
        // Keeps sampling density proportional to screen area: at 960x400 the step is 4 pixels, and
        // at 1920x800 (four times the area) it is 16 pixels.
        rayStep = 4f * (Screen.height * Screen.width) / (960f * 400f);
        maxWoundLen = 0;

        foreignBodyNumSingleWound = 0;
        foreignBodyGo = Resources.Load("ForeignBody/ring") as GameObject;

        // A negative level index is the tutorial; it shows a looping straight gesture from 40
        // pixels above the tutorial point to 40 pixels below it.
        if (DataManager.Instance.curLevelIndex < 0)
        {
            int offsetVal = 40;
            Vector3 start = (SelectTool.Instance.TutorialScreenPos) + Vector3.up * offsetVal;
            Vector3 end = start - Vector3.up * offsetVal * 2;
            UITutorial.Instance.SetMovStraightGesture(start, end, UITweener.Style.Loop);

        }

        AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Knife);        

    }
    public override void ToolFunction()//手术刀的功能；
    {
        // Frames continue only with exactly one touch that either just began or belongs to a cut
        // still in progress (woundMgrScript set); everything else goes to the idle branch.
        if (Input.touchCount == 1 && (Input.touches[0].phase == TouchPhase.Began || woundMgrScript != null))
        {           
            isTouching = true;
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                // A new touch starts a new wound: a fresh instance of the prefab under the knife
                // wound container, with its own mesh filter and manager, an unlocked direction and
                // zeroed counters.
                woundScreenStartPos = Input.GetTouch(0).position;
                woundScreenEndPos = woundScreenStartPos;


                curWound = Instantiate(wound) as GameObject;
               
                curWound.transform.parent = knifeWoundContainer.transform;
                woundMeshFilter = curWound.GetComponent<MeshFilter>();
                woundMgrScript = curWound.GetComponent<KnifeWoundMgr>();
                woundMgrScript.enabled = true;
                woundMgrScript.cureWoundContainer = cureWoundContainer;
                lockWoundDir = false;
                maxWoundLen = 0;
                foreignBodyNumSingleWound = 0;
                canLoseBlood = UIPlaying.Instance.CanToolUsed;

            }
            else
            {
                // During a drag only the end point moves; the start stays fixed, so the wound is
                // always rebuilt from the touch origin.
                woundScreenEndPos = Input.GetTouch(0).position;
            }

            // This ray is used below to place the knife on the surface under the finger.
            ray = Camera.mainCamera.ScreenPointToRay(woundScreenEndPos);
            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                if (curWound != null && woundMgrScript != null)
                {
                    // More than 12 vertices means at least five samples; shorter strokes produce
                    // no target area, prompts or counters.
                    if (woundMeshFilter.mesh.vertices.Length > 12)
                    {
                        woundMgrScript.GenerateTargetArea();
                        woundMgrScript.knifeBleeding = knifeBleeding;

                        //伤口运镜前，进行生成手术包缝合提示物体以及提示区域的验证；
                        GenerateSurturePromptArea(woundMeshFilter);
                        KnifeTutorialFinish();

                        //设置手术刀是否有效；
                        if (DataManager.Instance.knifeTimesValid == true
                            && (DataManager.Instance.curLevelIndex >= 0 && DataManager.Instance.curLevelIndex < 3))
                        {
                            DataManager.Instance.knifeTimes++;

                            if(DataManager.Instance.curLevelIndex == 1 && DataManager.Instance.knifeTimes > 2)
                            {
                                DataManager.Instance.knifeTimesValid = false;

                                Platform.Flurry_SpecialKnife(DataManager.Instance.curLevelIndex);
                            }
                            else if (DataManager.Instance.curLevelIndex != 1 && DataManager.Instance.knifeTimes > 1)
                            {
                                DataManager.Instance.knifeTimesValid = false;

                                Platform.Flurry_SpecialKnife(DataManager.Instance.curLevelIndex);
                            }
                        }                      
                    }
                }

                // The hook animation plays only outside the isIn state, for a real cut whose
                // centre lies within 0.8 units of the shared target area, at that centre's screen
                // position with z flattened.
                if ((!OperationCamMov.Instance.isIn && tarArea != null) && 
                    (curWound != null && woundMeshFilter.mesh.vertices.Length > 12 && 
                    Vector3.Distance(curWound.transform.position, tarArea.transform.position) < 0.8f))
                {
                    Vector3 screenPos = SelectTool.Instance.mainCamera.WorldToScreenPoint(curWound.transform.position);
                    screenPos.z = 0f;
                    UIPlaying.Instance.PlayHookAnimation(screenPos);
                }

                // Parks the knife at the fixed point (100,100,100) once the finger lifts.
                transform.position = Vector3.one * 100f;              
                AudioManager.Instance.StopSound(AudioManager.AudioType.S_Open);
                // CheckTutorialOperate must run before woundMeshFilter is nulled below, because it
                // reads the finished mesh's vertex count.
                CheckTutorialOperate();
                if (canLoseBlood)
                {
                    CheckOperate();
                }
                // Clearing woundMgrScript and isTouching ends this cut; the return further down
                // then skips redrawing, and the next frame needs a new Began touch.
                canLoseBlood = false;
                foreignBodyNumSingleWound = 0;
                isTouching = false;
                woundMgrScript = null;
                woundMeshFilter = null;
            }

            // Raycast on layers 12, 17, 21 and 29; until the direction locks, the knife sits on
            // the hit point with its up axis pointing into the surface.
            if (Physics.Raycast(ray, out hit, 100f, (1 << 12) | (1 << 17) | (1 << 21) | (1 << 29)))
            {
                if (!lockWoundDir)
                {
                    transform.position = hit.point;
                    transform.up = -hit.normal;
                }
                if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Open);
                }
                // Bleeding particles emit only while the finger is over one of those layers.
                bleedingParticle.transform.particleSystem.enableEmission = true;
            }
            else
            {
                AudioManager.Instance.StopSound(AudioManager.AudioType.S_Open);
                transform.position = Vector3.one * 100f;
                bleedingParticle.transform.particleSystem.enableEmission = false;
            }

            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                AudioManager.Instance.StopSound(AudioManager.AudioType.S_Open);
            }
        }
        else
        {         
            AudioManager.Instance.StopSound(AudioManager.AudioType.S_Open);
            transform.position = Vector3.one * 100f;
            isTouching = false;
            bleedingParticle.transform.particleSystem.enableEmission = false;
        }

        // Without an active touch there is no mesh to rebuild.
        if (!isTouching)//如果不是开始点击状态就跳出；
        {
            AudioManager.Instance.StopSound(AudioManager.AudioType.S_Open);
            return;
        }

        //让手术刀拉出的模型伤口 在触摸期间不断地随手指移动而改变图形；
        Mesh oldMesh = woundMeshFilter.mesh;
        woundMeshFilter.mesh = DrawWoundMesh(woundScreenStartPos, woundScreenEndPos);
        if (oldMesh != woundMeshFilter.mesh)
        {
            Destroy(oldMesh);
        }
    }

    public override void ToolSelfFunction()
    {
        // Keeps the knife parked whenever no finger is down.
        if (Input.touchCount == 0)
        {
            transform.position = Vector3.one * 100f;
        }
    }

    private void KnifeTutorialFinish()
    {
        // Runs only in the tutorial, for a cut whose centre is within 1 unit of the tutorial point
        // and which has at least 90 vertices (30 samples); it then advances the tutorial to the
        // retractor step, scores the cut and cancels the tool.
        if (DataManager.Instance.curLevelIndex >= 0)
        {
            return;
        }

        if (Vector3.Distance(curWound.transform.position, SelectTool.Instance.tutorialPos) > 1.0f)
        {
            return;
        }

        if (woundMeshFilter.mesh.vertices.Length < MaxTutorialVerticesLength)
        {
            return;
        }

        UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.OpenCut);
        UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.SelectRetractor;            
        CheckOperate();
        UIPlaying.Instance.OnToolCancelBtnClick(null);
        
    }

    /// <summary>
    /// 生成手术包缝合提示物体以及提示区域的函数；
    /// </summary>
    /// <param name="woundMesh"></param>
    private void GenerateSurturePromptArea(MeshFilter woundMesh)
    {
        // Builds one quad for every 30 wound samples on layer 9 and leaves the object inactive.
        GameObject surturePromptArea = new GameObject("SurturePrompt");
        surturePromptArea.transform.parent = SelectTool.Instance.surturePromptContainer.transform;
        surturePromptArea.transform.position = woundMesh.transform.position;
        surturePromptArea.transform.rotation = woundMesh.transform.rotation;
        surturePromptArea.layer = 9;

        MeshFilter surturePromptAreaMeshFilter = surturePromptArea.AddComponent<MeshFilter>();
        surturePromptArea.AddComponent<MeshRenderer>();
        surturePromptAreaMeshFilter.renderer.material = surturePromtMat;

        int segmentsPerPrompt = 30;
        // Vertex count / 3 gives the sample count, and / 30 the quad count; for example, 285
        // vertices give 95 samples and 3 quads, so 12 vertices and 18 triangle indices. Fewer than
        // 30 samples give an empty mesh.
        int surturePromptVerticesNum = woundMesh.mesh.vertices.Length/3/segmentsPerPrompt;
        surturePromptVerticesNum *= 4;
        Vector3[] surturePromptAreaVertices = new Vector3[surturePromptVerticesNum];
        Vector3[] surturePromptAreaNormals = new Vector3[surturePromptVerticesNum];
        Vector2[] surturePromptAreaUvs = new Vector2[surturePromptVerticesNum];
        int[] surturePromptAreaTriangles = new int[(surturePromptVerticesNum / 4) * 6];

        float extend = 0.025f;
        // Runs from the first centre vertex (index 0) to the last centre vertex (Length - 3).
        Vector3 direction = (woundMesh.mesh.vertices[woundMesh.mesh.vertices.Length - 3] - woundMesh.mesh.vertices[0]).normalized;

        for (int k = surturePromptVerticesNum / 4, i = 0; i < k; i++)
        {
            // Each quad is anchored at the centre of the middle sample of its 30-sample block, so
            // quad i uses sample i*30+15 and its vertex index is three times that.
            int vertexIndex = (i * segmentsPerPrompt + segmentsPerPrompt/2) * 3;
            int promptIndex = i * 4;

            // offsetPos is the centre-to-left vector; adding it to the left point and subtracting
            // it from the right point pushes both edges outward, so the quad is wider than the
            // wound.
            Vector3 offsetPos = woundMesh.mesh.vertices[vertexIndex + 1] - woundMesh.mesh.vertices[vertexIndex];
            surturePromptAreaVertices[promptIndex] = woundMesh.mesh.vertices[vertexIndex + 1] + offsetPos;
            surturePromptAreaVertices[promptIndex + 1] = woundMesh.mesh.vertices[vertexIndex + 2] - offsetPos;
            // The far edge of each quad is the near edge shifted 0.025 units along the wound
            // direction.
            surturePromptAreaVertices[promptIndex + 2] = surturePromptAreaVertices[promptIndex] + direction * extend;
            surturePromptAreaVertices[promptIndex + 3] = surturePromptAreaVertices[promptIndex + 1] + direction * extend;

            surturePromptAreaNormals[promptIndex] = woundMesh.mesh.normals[vertexIndex + 1];
            surturePromptAreaNormals[promptIndex + 1] = woundMesh.mesh.normals[vertexIndex + 2];
            surturePromptAreaNormals[promptIndex + 2] = surturePromptAreaNormals[promptIndex];
            surturePromptAreaNormals[promptIndex + 3] = surturePromptAreaNormals[promptIndex + 1];

            surturePromptAreaUvs[promptIndex] = new Vector2(1, 1);
            surturePromptAreaUvs[promptIndex + 1] = new Vector2(0, 1);
            surturePromptAreaUvs[promptIndex + 2] = new Vector2(1, 0);
            surturePromptAreaUvs[promptIndex + 3] = new Vector2(0, 0);

        }

        // Two triangles per quad: (p, p+2, p+1) and (p+1, p+2, p+3), with p the first vertex of
        // that quad.
        for(int i = 0 ; i < surturePromptAreaTriangles.Length ; i += 6)
        {
            int p = i / 6 * 4;
            surturePromptAreaTriangles[i] = p;
            surturePromptAreaTriangles[i + 1] = p+2;
            surturePromptAreaTriangles[i + 2] = p+1;
            surturePromptAreaTriangles[i + 3] = p+1;
            surturePromptAreaTriangles[i + 4] = p+2;
            surturePromptAreaTriangles[i + 5] = p+3;
        }

        surturePromptAreaMeshFilter.mesh.vertices = surturePromptAreaVertices;
        surturePromptAreaMeshFilter.mesh.normals = surturePromptAreaNormals;
        surturePromptAreaMeshFilter.mesh.uv = surturePromptAreaUvs;
        surturePromptAreaMeshFilter.mesh.triangles = surturePromptAreaTriangles;
        
        surturePromptArea.active = false;
       
    }

    /// <summary>
    /// 生成伤口形状的函数；
    /// </summary>
    /// <param name="screenStart">拉出的伤口的屏幕起始坐标</param>
    /// <param name="screenEnd">拉出的伤口的屏幕终止坐标</param>
    private Mesh DrawWoundMesh(Vector3 screenStart, Vector3 screenEnd)
    {
        Mesh woundMesh = new Mesh();

        // While the camera moves, an empty mesh is returned, and ToolFunction assigns it in place
        // of the current shape.
        if (OperationCamMov.Instance.isMoving)
        {
            return woundMesh;
        }

        int layerPara = (1 << 12) | (1 << 16) | (1 << 20) | (1 << 29);

        // Layer 17 counts as a cuttable surface only for the two foreign-body disease types.
        if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.ForeignBody || DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.Dachang_ForeignBody)
        {
            layerPara |= 1 << 17;
        }

        //每次画图都需要清空；
        woundPos.Clear();
        woundNor.Clear();
        leftWoundPos.Clear();
        rightWoundPos.Clear();

        float requireLookLen = 0.2f;
        Vector3 curWoundDir = Vector3.zero;

        //判断是否已经锁定了伤口的方向；
        if (!lockWoundDir)
        {
            // Until the direction locks, the cut follows the current drag direction; after that
            // the drag is projected onto the locked direction.
            curWoundDir = (screenEnd - screenStart).normalized;
        }
        else //已经锁定了就使用锁定的方向；
        {
            curWoundDir = woundDir;
        }

        maxWoundLen = Mathf.Max(Vector3.Dot(screenEnd - screenStart, curWoundDir), maxWoundLen);
        int rayCnt = (int)(maxWoundLen / rayStep);
        bool findWound = false;

        // The direction locks once more than 3 samples fit; with rayStep 4, a projected drag of 16
        // pixels gives rayCnt 4 and locks it.
        if (rayCnt > 3 && !lockWoundDir)//如果锁定方向的角标不为0并且锁定状态为false;    
        {
            lockWoundDir = true;//设置锁定状态为true;
            woundDir = curWoundDir;//确定方向；
        }

        // First pass in screen space: rays step along the drag, and after the first hit on layer
        // 12, 17 or 29, the run stops at the first miss or other-layer hit, so only one continuous
        // stretch is kept.
        for (int i = 0; i < rayCnt; i++)
        { 
            ray = Camera.mainCamera.ScreenPointToRay(screenStart + i * rayStep * curWoundDir);

            if (Physics.Raycast(ray, out hit, 100f, layerPara))
            {
                if (hit.transform.gameObject.layer == 12 || hit.transform.gameObject.layer == 17 || hit.transform.gameObject.layer == 29)//找到了伤口末尾
                {
                    woundPos.Add(hit.point);
                    findWound = true;
                }               
                else if (findWound)//没找到伤口末尾结束；
                {
                    break;
                }
            }
            else if (findWound)
            {
                break;
            }
        }

        // Fewer than three surface hits is not a cut; the filter is moved to the origin and an
        // empty mesh returned.
        if (woundPos.Count < 3)
        {
            woundMeshFilter.transform.position = Vector3.zero;
            return woundMesh;
        }
       
      
        Vector3 woundLookDir = (woundPos[woundPos.Count - 1] - woundPos[0]).normalized;
        // The first pass only fixes the cut's world start point, direction and length; the centre
        // line is then resampled.
        woundLen = Vector3.Distance(woundPos[0], woundPos[woundPos.Count - 1]);

        float requireLen = 0.2f;
        if (OperationCamMov.Instance.isIn)
        {
            requireLen = 0.4f;
        }

        //表示，就求射线 长度的 几分之一；
        requireLookLen = Mathf.Min(requireLen, woundLen * 0.1f);

        //让射线稍微延长一些；
        Vector3 startPos = woundPos[0];
        float rayLen = 0.015f;

        woundPos.Clear();
        // Second pass in world space: rays from the camera toward points 0.015 units apart on the
        // straight line, so a 0.3-unit cut gives 20 rays, and only hits on layers 12, 17 and 29
        // are kept with their normals.
        rayCnt = (int)(woundLen / rayLen);
        for (int i = 0; i < rayCnt; i++)
        {
            ray.origin = Camera.mainCamera.transform.position;
            ray.direction = startPos + woundLookDir * rayLen * i - ray.origin;

            if (Physics.Raycast(ray, out hit, 100f, layerPara))
            {
                if (hit.transform.gameObject.layer == 12 || hit.transform.gameObject.layer == 17 || hit.transform.gameObject.layer == 29)
                {
                    woundPos.Add(hit.point);
                    woundNor.Add(hit.normal);
                }
            }
        }


        //射线求左右两边顶点；
        Vector3 curNormal = Vector3.zero;
        for (int i = 0; i < woundPos.Count; ++i)
        {
            // Running mean of the normals (the first i+1 samples), which smooths the strip's
            // sideways direction; the smoothed value is written back for use as the vertex normal.
            curNormal = (curNormal * i + woundNor[i]) / (i + 1);
            woundNor[i] = curNormal;

            // The sideways axis is perpendicular to both the averaged normal and the cut
            // direction.
            Vector3 dir = Vector3.Cross(curNormal, woundLookDir);

            Vector3 leftVec = woundPos[i] - dir * requireLookLen;
            Vector3 rightVec = woundPos[i] + dir * requireLookLen;

            ray.origin = Camera.mainCamera.transform.position;
            ray.direction = leftVec - ray.origin;

            // A total miss on either side ends the side sampling; a hit on another layer only
            // skips that point, which is why the two side lists can differ in count.
            if (Physics.Raycast(ray, out hit, 100f, layerPara))
            {
                if (hit.transform.gameObject.layer == 12 || hit.transform.gameObject.layer == 17 || hit.transform.gameObject.layer == 29)
                {
                    leftWoundPos.Add(hit.point);
                }
            }
            else
            {
                break;
            }

            ray.origin = Camera.mainCamera.transform.position;
            ray.direction = rightVec - ray.origin;
            
            if (Physics.Raycast(ray, out hit, 100f, layerPara))
            {
                if (hit.transform.gameObject.layer == 12 || hit.transform.gameObject.layer == 17 || hit.transform.gameObject.layer == 29)
                {
                    rightWoundPos.Add(hit.point);
                }
            }
            else//同上，如果未找到碰撞点，直接退出； 
            {
                break;
            }
        }      

        //求左右值的交集，确保进行下述循环时没问题；
        int interCnt = Mathf.Min(rightWoundPos.Count, leftWoundPos.Count);
        // Only as many samples as both side lists cover are used, and at least three are needed.
        if (interCnt < 3)
        {
            woundMeshFilter.transform.position = Vector3.zero;
            return woundMesh;
        }

        Vector3[] verts = new Vector3[interCnt * 3];
        Vector3[] normals = new Vector3[interCnt * 3];
        Vector2[] uvs = new Vector2[interCnt * 3];
        int[] triangles = new int[(interCnt - 1) * 12];

        //从射线的两端求得的碰撞点，会发现它们数量是不相等的（小范围不等，大半径会是2倍数量），采取这样的取左右值的计算
        //方案会画不出图像，所以应当要确定，左右值取几个值，然后坐标系的原点也要定下来；

        //新增一个记录原点的变量；
        Vector3 mainPos = (woundPos[0] + woundPos[woundPos.Count - 1]) / 2;
        woundMeshFilter.transform.position = mainPos;

        // Each sample i yields vertices 3i (centre), 3i+1 (left) and 3i+2 (right), all sharing the
        // sample's smoothed normal.
        for (int i = 0; i < interCnt * 3; i += 3)
        {
            verts[i] = woundPos[i / 3] - mainPos;

            verts[i + 1] = leftWoundPos[i / 3] - mainPos;

            verts[i + 2] = rightWoundPos[i / 3] - mainPos;

            normals[i] = woundNor[i / 3];
            normals[i + 1] = normals[i];
            normals[i + 2] = normals[i];

            // V runs from 1 at the first sample to 0 at the last; with five samples it is 1, 0.75,
            // 0.5, 0.25 and 0. U is 0.5 in the centre and stretched past 0 and 1 at the edges.
            float curDist = 1 - (float)(i / 3) / (interCnt - 1);

            uvs[i] = new Vector2(0.5f, curDist);
            uvs[i + 1] = new Vector2(-0.8f, curDist);
            uvs[i + 2] = new Vector2(1.8f, curDist);

        }

        // Each segment between samples k and k+1 has base b = 3k and four triangles: two between
        // the centre and left rows (b, b+4, b+3 and b, b+1, b+4) and two between the centre and
        // right rows (b, b+5, b+2 and b, b+3, b+5).
        for (int i = 0; i < (interCnt - 1) * 12; i += 12)
        {
            triangles[i] = i / 4;//记录第一个顶点对应的角标是哪一个顶点
            triangles[i + 1] = triangles[i] + 4;
            triangles[i + 2] = triangles[i] + 3;

            triangles[i + 3] = triangles[i];
            triangles[i + 4] = triangles[i] + 1;
            triangles[i + 5] = triangles[i] + 4;

            triangles[i + 6] = triangles[i];
            triangles[i + 7] = triangles[i] + 5;
            triangles[i + 8] = triangles[i] + 2;

            triangles[i + 9] = triangles[i];
            triangles[i + 10] = triangles[i] + 3;
            triangles[i + 11] = triangles[i] + 5;
        }        

        woundMesh.vertices = verts;
        woundMesh.normals = normals;
        woundMesh.uv = uvs;
        woundMesh.triangles = triangles;

        //得到本次的切口方向
        if (lockWoundDir)
        {
            // After locking, the knife sits on the centre vertex of the second-to-last sample
            // (Length - 6); adding curWound's position undoes the midpoint offset, because the
            // filter is curWound's own component.
            transform.position = verts[verts.Length - 6] + curWound.transform.position;
            transform.right = -woundLookDir;

        }

        //最后再过滤一遍，为了解决   把切口剪开，手指不松直接反方向 的bug
        if ((woundMeshFilter.mesh != null)
            && (woundMesh.vertices.Length < (int)(woundMeshFilter.mesh.vertices.Length * 0.8f)))
        {
            Destroy(woundMesh);
            woundMesh = null;
            return woundMeshFilter.mesh;
        }

        //判断是否是达昌异物教程，生成异物；
        if (DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.Dachang_ForeignBody
            && Vector3.Distance(SelectTool.Instance.foreignBodyPos, curWound.transform.position) < 1f)
        {
            GenerateForeignBody(woundMesh);
        }

        if ( DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.ForeignBody )
        {
            GenerateForeignBody(woundMesh);
        }

        //教学中do opt的判断 与 关卡右下角嘴炮建议; 
        if (verts.Length > MaxTutorialVerticesLength)
        {
            KnifeTutorialFinish();
        }

        return woundMesh;
    }

    protected override bool IsRightOperate()
    {
        // The cut is right when a ray from the camera to the wound centre hits layer 12 or 17 and
        // the mesh has more than 12 vertices.
        if (curWound == null)
        {
            return false;
        }

        ray.origin = Camera.mainCamera.transform.position;
        ray.direction = curWound.transform.position - ray.origin;

        int layerPara = (1 << 12) | (1 << 17);
        return (Physics.Raycast(ray, 100f, layerPara) && woundMeshFilter != null && woundMeshFilter.mesh.vertices.Length > 12);       
    }

    protected override bool IsBadOperate()
    {
        // The cut is bad when the ray under the current touch hits layer 21; this reads
        // Input.touches[0], so it needs an active touch.
        ray = Camera.mainCamera.ScreenPointToRay(Input.touches[0].position);
        
        //这里屏蔽掉之前的碰撞  当手术包拉起时 割到手术包上体验不好   所以监听手术包的碰撞体 （以前是拉起后 chest皮肤上的碰撞体打开）
        int layerPara = (1 << 21);
        return Physics.Raycast(ray, 100f, layerPara);
    }

    /// <summary>
    /// 教学阶段用来判断操作是否正确以及对应的提示显示；
    /// </summary>
    private void CheckTutorialOperate()
    {
        bool isRightOpt = false;
     

        // Advice logic runs only when UIPlaying asks for it and, for the right-cut test, only in
        // levels 0 to 2 with a real cut.
        if (!UIPlaying.Instance.needAdvice)
        {
            return;
        }

        if (DataManager.Instance.curLevelIndex >= 0 && DataManager.Instance.curLevelIndex < 3)
        {
            if (tarArea != null && curWound != null && woundMeshFilter != null && woundMeshFilter.mesh.vertices.Length > 12)
            {
                if (!OperationCamMov.Instance.isIn)
                {
                    // knifeTimes has already been incremented on release, so outside isIn a second
                    // counted cut, or any cut farther than 0.8 from the target area, counts as
                    // right; inside isIn the limits are 2 cuts and 1.5 units from the stomach
                    // target area.
                    if (DataManager.Instance.knifeTimes > 1 ||
                        Vector3.Distance(tarArea.transform.position, curWound.transform.position) > 0.8f)
                    {
                        isRightOpt = true;
                    }
                }
                else if (UIPlaying.Instance.stomachTarArea != null)
                {
                    if (DataManager.Instance.knifeTimes > 2 ||
                        Vector3.Distance(curWound.transform.position, UIPlaying.Instance.stomachTarArea.transform.position) > 1.5f)
                    {
                        isRightOpt = true;
                    }
                }
            }
        }



        if (woundMeshFilter != null && woundMeshFilter.mesh.vertices.Length > 12 &&
            UIPlaying.Instance.needAdvice)
        {
            // A right cut opens the SBConfirm panel; otherwise inside isIn the advice index moves
            // forward once, and outside it jumps to 3.
            if (isRightOpt)
            {
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.SBConfirm);
            }
            else if (OperationCamMov.Instance.isIn)
            {
                if (!hasAddIndex)
                {
                    hasAddIndex = true;
                    UIPlaying.Instance.adviceIndex++;
                }
            }
            else
            {
                UIPlaying.Instance.adviceIndex = 3;
            }
        }
    }    
    protected override void WrongOptPunish()//手术刀的错误惩罚；
    {
        // Penalties apply only inside isIn; the factor drops by 0.5 near any anesthesia position
        // and by 0.25 near any disinfection position (within 1 unit, at most once each).
        if (!OperationCamMov.Instance.isIn)
        {
            return;
        }

        float factor = 1f;
        for (int i = 0; i < SelectTool.Instance.anesthesiaPosList.Count; ++i)
        {
            if (Vector3.Distance(curWound.transform.position, SelectTool.Instance.anesthesiaPosList[i]) < 1f)
            {
                factor -= 0.5f;
                break;
            }
        }
        for (int i = 0; i < SelectTool.Instance.disinfectionPosList.Count; ++i)
        {
            if (Vector3.Distance(curWound.transform.position, SelectTool.Instance.disinfectionPosList[i]) < 1f)
            {
                factor -= 0.25f;
                break;
            }
        }

        // With both reductions the factor is 0.25, so health drops 75 (300 × 0.25) with the shop
        // knife or 125 with isLowTool, and bleeding rises by 20 or 25.
        int bloodLoss = 20;
        if (isLowTool)
        {
            bloodLoss = 25;
        }

        if (woundMgrScript != null)
        {
            woundMgrScript.loseVal = bloodLoss;
        }
        // Bad cuts place the blood marker by stepping along the screen stroke.
        GenerateWrongBlood(bloodLoss, woundScreenStartPos, woundScreenEndPos, true);
        UIPlaying.Instance.CurHalth -= (isLowTool ? 500 : 300) * factor;
        UIPlaying.Instance.LoseHealthVal += bloodLoss;

        knifeBleeding = bloodLoss;

        //保存撤销信息;

        DataManager.Instance.undoBleeding = bloodLoss;
        // Undo values match what was subtracted, truncated to int, and the undo wound is this cut.
        DataManager.Instance.undoHealth = (int)((isLowTool ? 500 : 300) * factor);
        DataManager.Instance.undoWound = curWound;

    }
    protected override void RightOptPunish()
    {
        if (curWound == null)
        {
            return;
        }

        // Outside isIn, a cut within 5 units of a disinfection position lowers the factor by 0.25
        // with Tweezers equipped (0.2 without), and near an anesthesia position by 0.5 with
        // NeedleA equipped (0.4 without); with both and both items, 100 × 0.25 = 25 health.
        float factor = 1f;
        float nearDistance = 5f;
        bool hasAnesthesia = false;
        bool hasDis = false;

        if (!OperationCamMov.Instance.isIn)
        {
            for (int i = 0; i < SelectTool.Instance.disinfectionPosList.Count; ++i)
            {
                if (Vector3.Distance(curWound.transform.position, SelectTool.Instance.disinfectionPosList[i]) < nearDistance)
                {
                    if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Tweezers))
                    {
                        factor -= 0.25f;
                    }
                    else
                    {
                        factor -= 0.2f;
                    }
                    hasDis = true;
                    break;
                }
            }
            for (int i = 0; i < SelectTool.Instance.anesthesiaPosList.Count; ++i)
            {
                if (Vector3.Distance(curWound.transform.position, SelectTool.Instance.anesthesiaPosList[i]) < nearDistance)
                {
                    if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.NeedleA))
                    {
                        factor -= 0.5f;
                    }
                    else
                    {
                        factor -= 0.4f;
                    }
                    hasAnesthesia = true;
                    break;
                }
            }
        }

        int okVal = 15;
        int wrongVal = hasDis && hasAnesthesia ? 100 : 100;//不做正确操作的失血值；
        if (isLowTool)
        {
            okVal = 20;
            wrongVal = hasDis && hasAnesthesia ? 200 : 200;//不做正确操作的失血值；
        }

        //在伤口出血粒子中也同样记录出血值(伤口出血值随是否做正确操作而增加)
        if (woundMgrScript != null)
        {
            woundMgrScript.loseVal = okVal;
        }

        // Right cuts place the blood marker at the middle of the mesh; the marker is skipped
        // outside isIn.
        GenerateWrongBlood(okVal, woundScreenStartPos, woundScreenEndPos, false);

        // Outside isIn the health cost is scaled by the factor; inside it is a flat 100, or 200
        // with isLowTool.
        if (!OperationCamMov.Instance.isIn)
        {
            UIPlaying.Instance.CurHalth -= wrongVal * factor;
            DataManager.Instance.undoHealth = (int)(wrongVal * factor);
            UIPlaying.Instance.LoseHealthVal += okVal;
            knifeBleeding = okVal;
        }
        else
        {
            UIPlaying.Instance.CurHalth -= isLowTool ? 200 : 100;
            DataManager.Instance.undoHealth = isLowTool ? 200 : 100;
            UIPlaying.Instance.LoseHealthVal += okVal;
            knifeBleeding = okVal;
           
        }

        DataManager.Instance.undoBleeding = okVal;
        DataManager.Instance.undoWound = curWound;
    }

    //生成异物tip物体；
    private void GenerateForeignBody(Mesh mesh)
    {
        // Tips are placed only inside isIn, while the scene's appeared count is below its limit
        // and a cut is active, and only for cuts whose first-to-last centre distance exceeds 0.75.
        if (!OperationCamMov.Instance.isIn)
        {
            return;
        }
        if (DiseaseMgr.Instance.foreignBodyAppear >= DiseaseMgr.Instance.foreignBodyNum)
        {
            return;
        }

        if (woundMgrScript == null)
        {
            return;
        }

        // The case is chosen by how many tips this wound already has, so the first, second and
        // third tips go to different points as the drag continues.
        float woundLen = Vector3.Distance(mesh.vertices[0], mesh.vertices[mesh.vertices.Length - 3]);
        //大于某个值表示，这是一个长伤口，就生成2个异物，需要按照角标的1/9和1/3生成；
        if (woundLen > 0.75f && foreignBodyNumSingleWound == 2)
        {
            // With 90 vertices (30 samples), the third tip uses index ((20+30)/2)×3 = 75 (sample
            // 25), the second ((20+10)/2)×3 = 45 (sample 15), and the first 90/9×3 = 30 (sample
            // 10).
            int vertexIndex = ((mesh.vertices.Length / 9 * 2 + mesh.vertices.Length / 3) / 2 )* 3;
            // Mesh vertices are relative to the wound object, so its position is added back.
            Vector3 pos = mesh.vertices[vertexIndex] + curWound.transform.position;
            GenerateForeignBody(pos);
        }
        else if (woundLen > 0.75f && foreignBodyNumSingleWound == 1)
        {
            int vertexIndex = ((mesh.vertices.Length / 9 * 2 + mesh.vertices.Length / 9) / 2) *3;
            Vector3 pos = mesh.vertices[vertexIndex] + curWound.transform.position;
            GenerateForeignBody(pos);
        }
        else if (woundLen > 0.75f && foreignBodyNumSingleWound == 0)//长伤口则取1/3角标生成；
        {
            int vertexIndex = ((mesh.vertices.Length / 9 * 3));
            Vector3 pos = mesh.vertices[vertexIndex] + curWound.transform.position;
            GenerateForeignBody(pos);
           
        }
    }
    private void GenerateForeignBody(Vector3 pos)
    {
        // The tip is parented to the wound manager, so it moves and is removed with the cut; three
        // counters go up: per wound, the manager's and the scene's.
        GameObject fbTip = Object.Instantiate(foreignBodyGo) as GameObject;
        fbTip.transform.position = pos;
        // The integer overload of Random.Range excludes the upper bound, so the yaw is 0 to 179
        // degrees.
        fbTip.transform.localEulerAngles = Vector3.up * Random.Range(0, 180);
        fbTip.transform.parent = woundMgrScript.transform;
        foreignBodyNumSingleWound++;
        woundMgrScript.forignBodyNum++;
        DiseaseMgr.Instance.foreignBodyAppear++;

    }
    
    
    //生成错误操作指示物体的方法；
    private void GenerateWrongBlood(float bloodLoss, Vector3 screenStart, Vector3 screenEnd, bool isBadOpt)
    {
        // The marker exists only inside isIn; on low-performance devices its particles are slowed
        // to 2 per second.
        if (!OperationCamMov.Instance.isIn)
        {
            return;
        }
        GameObject go = Instantiate(SelectTool.Instance.wrongOptBloodPrb) as GameObject;
        
        if (DataManager.Instance.IsLowPerformance)
        {
            go.transform.particleSystem.emissionRate = 2.0f;
        }

        go.transform.parent = SelectTool.Instance.wrongOptBloodContainer.transform;

        // MarkNum carries the blood amount shown by the marker; it is added if the prefab lacks
        // it.
        MarkNum markNum = go.GetComponent<MarkNum>();
        if (markNum != null)
        {
            markNum.num = bloodLoss;
            markNum.isHammer = false;
        }
        else
        {
            markNum = go.AddComponent<MarkNum>();
            markNum.num = bloodLoss;
            markNum.isHammer = false;
        }
       
        
        if (!isBadOpt)
        {
            if (woundMeshFilter != null && woundMeshFilter.mesh.vertices.Length > 12)
            {
                // Length/6×3 is the centre vertex of the middle sample: 60 vertices give index 30
                // (sample 10 of 20). The normal there becomes the marker's facing.
                go.transform.position = woundMeshFilter.mesh.vertices[woundMeshFilter.mesh.vertices.Length / 6 * 3] + woundMeshFilter.transform.position;
                go.transform.forward = woundMeshFilter.mesh.normals[woundMeshFilter.mesh.vertices.Length / 6 * 3];
            }
            else//做手术时点了颈动脉，但没有拉出伤口；    
            {
                // Without a real cut, the marker goes to the layer 17 point under the touch start,
                // if one is hit; otherwise it keeps its spawn position.
                ray = Camera.mainCamera.ScreenPointToRay(screenStart);


                if (Physics.Raycast(ray, out hit, 100f, (1 << 17) | (1 << 20)))
                {
                    if (hit.transform.gameObject.layer == 17)
                    {
                        go.transform.position = hit.point;
                        go.transform.forward = hit.normal;
                        return;
                    }
                }                
            }
        }
        else//优化用法，用来生成伤口中的出血物体的生成 
        {
            // Bad cuts step 5 pixels along the stroke, with at least one ray even for a tap, and
            // use the first hit on layer 21 or 17.
            int rayLen = 5;//每次移动的长度；
            Vector3 curDir = (screenEnd - screenStart).normalized;
            int rayCnt = Mathf.Max(1, (int)(Vector3.Distance(screenEnd, screenStart) / rayLen));

            for (int i = 0; i < rayCnt; ++i)
            {
                ray = Camera.mainCamera.ScreenPointToRay(screenStart + curDir * (rayLen * i));
                if (Physics.Raycast(ray, out hit, 100f, (1 << 17) | (1 << 20) | (1 << 21)))
                {
                    if (hit.transform.gameObject.layer == 21 || hit.transform.gameObject.layer == 17)
                    {
                        go.transform.position = hit.point;
                        go.transform.forward = hit.normal;
                        return;
                    }
                }
            }     
        }
        

    }

    private void OnDisable()
    {
        if (DataManager.Instance != null)
        {
            // oldBleeding is reset to -1; the list buffers are released, and ToolBegin recreates
            // them.
            DataManager.Instance.oldBleeding = -1;
        
        }
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.StopSound(AudioManager.AudioType.S_Open);
        
        }
        woundPos = null;
        woundNor = null;
        leftWoundPos = null;
        rightWoundPos = null;

        // Hides the shared target area so it does not stay visible after the knife is put away.
        if (tarArea != null)
        {
            tarArea.active = false;
        }
    }
}

/*
 * Drives a laser tool that, while one finger touches the screen, casts a ray from a point left of
 * the finger and draws a beam from beside the camera to the hit point. It leaves black scorch
 * marks that are merged into a shared mesh, and adds time to any cut point the beam rests on.
 * ToolBegin must run first: it sets the touch offset, loads the mark prefab, picks the shared
 * container and, on low-performance devices, creates a simple line renderer that GenerateLazerLine
 * and HideLazerLine then use instead of the full beam. ToolSelfFunction fires at a given cut point
 * without touch when forced. Camera zoom events rescale the beam, and OnDisable merges pending
 * marks and unsubscribes.
 */
using UnityEngine;

public class LazerFunc : ToolInterface {

	public GameObject tail;

	public TrailRenderer trailRenderer;

	public GameObject lazerLine;

	public GameObject lazerLine1;

	public GameObject lazerEffect;
	

	public GameObject smoke;
	
	Ray ray;
	RaycastHit hit;

	/// <summary>
	/// At most one light effect is spawned per 0.1 seconds; curTime holds the time of the last
	/// spawn.
	/// </summary>
	const float effectTimeInterval = 0.1f;
	float curTime;

    private Vector3 startPos;
    private Vector3 endPos;

    GameObject lazerBlack;
    float posOffset;

    bool findTarget;

    /// <summary>
    /// Position of the last scorch mark, starting far away at (100,100,100) so the first hit is
    /// normally far enough to place a mark.
    /// </summary>
    Vector3 lastPos;

    float curCutTime;
    LineRenderer lowEffectLineRenderer;


    public Material blackLineMat;

    CombineMesh combineScript;

    /// <summary>
    /// When force is set, ToolSelfFunction fires at forceCutPoint every call without touch input,
    /// so forceCutPoint must be assigned before force is turned on.
    /// </summary>
    public bool force = false;

    public CutPoint forceCutPoint = null;

    /// <summary>
    /// hitObj and cutPointScript remember the last cut point the beam touched, so its timer can
    /// continue or be reset when the beam moves on.
    /// </summary>
    GameObject hitObj;
    CutPoint cutPointScript;
    /// <summary>
    /// Organ object last seen by IsChangeOrgan.
    /// </summary>
    GameObject oldOrgan;
	
	// Use this for initialization
    /// <summary>
    /// 激光启用的时候，由其操作根对象启用的回调方法
    /// </summary>
	public override void ToolBegin()
	{
		curTime = 0;

        // Horizontal touch offset scales with screen width: 50 px at 480 px wide, 100 px at 960 px
        // wide.
        posOffset = 50 * (Screen.width / 480f);

        // The handler is removed again in OnDisable.
        if (OperationCamMov.Instance != null)
            OperationCamMov.Instance.OnScaleChange += OnCamScaleChange;

        // Parks the tool far outside the visible area.
        transform.position = Vector3.one * 100f;

        lazerBlack = Resources.Load("LazerBlack") as GameObject;
        // The material is set on the loaded prefab itself, so every mark instantiated from it uses
        // blackLineMat, which is then forced to black.
        lazerBlack.transform.GetChild(0).GetComponent<MeshRenderer>().material = blackLineMat;
        blackLineMat.SetColor("_MainColor", Color.black);
        lastPos = Vector3.one * 100;

        findTarget = false;

        if (DataManager.Instance.IsLowPerformance)
        {
            lowEffectLineRenderer = (Instantiate(Resources.Load("LowEffectLazer")) as GameObject).GetComponent<LineRenderer>();
            lowEffectLineRenderer.SetVertexCount(2);
            lowEffectLineRenderer.SetWidth(0.2f, 0.2f);
        }
		
		// The container and its CombineMesh are shared through a static field, so whichever tool
		// starts first creates them and later tools reuse the same component.
		if(TweezersCutton.medicineContainer == null)
		{
			TweezersCutton.medicineContainer = new GameObject("MedcineContainer");
			combineScript = TweezersCutton.medicineContainer.AddComponent<CombineMesh>();
		}
		else
		{
			combineScript = TweezersCutton.medicineContainer.GetComponent<CombineMesh> ();
		}

        // For a negative level index, a tutorial ping-pong swipe runs from the heart's screen
        // position to one fifth of the screen width to its right.
        if (DataManager.Instance.curLevelIndex < 0)
        {
            Vector3 movingPos = Camera.mainCamera.WorldToScreenPoint(SelectTool.Instance.heartTutorialGo.transform.position);
            movingPos.z = 0;
            UITutorial.Instance.SetMovStraightGesture(movingPos, movingPos + Vector3.right * Screen.width / 5, UITweener.Style.PingPong);
        }
      
	}

    /// <summary>
    /// 激光不需要任何触控操作，其前后左右的操作都不执行，所以设计了这个床函数保证
    /// 每个激光都能执行的方法（适用于激光）
    /// </summary>
	public override  void ToolSelfFunction()
    {
        // Forced mode aims from 5 units left of the camera to the forced cut point, and adds the
        // frame time to its CutTime on every call.
        if (force)
        { 
            startPos = Camera.mainCamera.transform.position - Camera.mainCamera.transform.right * 5f;
            endPos = forceCutPoint.transform.position;

			
			GenerateLazerLine(startPos, endPos);
			GenerateLazerBlackLine(lastPos,endPos);

			AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Lazer);
			
            if (Time.time - curTime > effectTimeInterval)
            {
                curTime = Time.time;
                GenerateLazerEffect();
            }

            if (forceCutPoint != null)
            {
                forceCutPoint.CutTime += Time.deltaTime;
            }
   		}
    }

    /// <summary>
    /// 激光工具的主要功能写在这个方法中
    /// </summary>
	public override void ToolFunction()
	{
		// Only a single touch drives the laser; zero or several touches stop the sound and hide
		// the beam.
		if(Input.touchCount == 1)
        {
            Vector3 touchPos = Input.GetTouch(0).position;
            // The ray is cast posOffset pixels left of the finger, so the beam lands left of the
            // touch point.
            touchPos.x -= posOffset;
		    ray = Camera.mainCamera.ScreenPointToRay(touchPos);
		
		    if(Physics.Raycast(ray,out hit))
			{
                startPos = Camera.mainCamera.transform.position - Camera.mainCamera.transform.right * 5f;
                endPos = hit.point;


				
		    	GenerateLazerLine(startPos, endPos);
		        // Marks are laid from the previous mark toward the hit; GenerateLazerBlackLine
		        // skips hits closer than 0.05 units to lastPos.
		        GenerateLazerBlackLine(lastPos, hit.point);

                AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Lazer);
				
	            //如果击中的是切割点
                if (hit.transform.gameObject.layer == 22)
	            {
                    //切换物体的时候吧cutpoint中计时器设0
                    if (hit.transform.gameObject != hitObj)
	                {
	                    CutPoint hitCutPoint = hit.transform.gameObject.GetComponent<CutPoint>();

                        if (hitCutPoint != null && cutPointScript != null && hitCutPoint.organBaseScript != cutPointScript.organBaseScript)
	                    {
	                        cutPointScript.CutTime = 0;
	                    }
	                    hitObj = hit.transform.gameObject;
	                    cutPointScript = hitObj.GetComponent<CutPoint>();
	                }
                    if (cutPointScript != null)
	                {
	                    // Frame time accumulates only while the beam stays on a cut point with a
	                    // CutPoint component.
	                    cutPointScript.CutTime += Time.deltaTime;
	                }
	            }

                if (Time.time - curTime > effectTimeInterval)
                {

                    curTime = Time.time;
                    GenerateLazerEffect();
                }
			}
            else
            {
                // Missing every collider stops the sound and hides the beam, but the touch-phase
                // handling below still runs.
                AudioManager.Instance.StopSound(AudioManager.AudioType.S_Lazer);
                HideLazerLine();
                findTarget = false;
            }

		    // Lifting the finger merges the pending marks with the final flag true; a new touch
		    // hands over to CheckOperate from the base class.
		    if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                HideLazerLine();

                AudioManager.Instance.StopSound(AudioManager.AudioType.S_Lazer);

                findTarget = false;
                combineScript.CombineChildMesh(blackLineMat, true);
            }
             else if(Input.touches[0].phase == TouchPhase.Began)
            {
                CheckOperate();
            }

            // Moving the beam onto a different organ costs 200 health from level 3 on.
            if (IsChangeOrgan())
            {
                RightOptPunish();
            }
        }
        else
        {
            AudioManager.Instance.StopSound(AudioManager.AudioType.S_Lazer);
            HideLazerLine();
        }
	}

    /// <summary>
    /// 激活激光线条
    /// </summary>
    /// <param name="_startPos">射线起点</param>
    /// <param name="_endPos">射线终点</param>
    void GenerateLazerLine(Vector3 _startPos, Vector3 _endPos)
    {
        // In low-performance mode only the two endpoints of the simple renderer are set.
        if (DataManager.Instance.IsLowPerformance)
        {
            lowEffectLineRenderer.SetVertexCount(2);
            lowEffectLineRenderer.SetPosition(0,_startPos);
            lowEffectLineRenderer.SetPosition(1,_endPos);
        }
        else
        {
            // Smoke sits 0.4 units beneath the surface, along the reverse of hit.normal from the
            // latest raycast.
            smoke.transform.position = _endPos - hit.normal * 0.4f;
            smoke.transform.forward = Camera.mainCamera.transform.up;

            lazerLine.transform.position = _endPos;
            // The beam object sits at the end point with its up axis pointing back to the start
            // and its y scale set to the length; for example, a 6-unit beam gets a y scale of 6.
            lazerLine.transform.up = _startPos - _endPos;
            Vector3 lineScale = lazerLine.transform.localScale;
            lineScale.y = Vector3.Distance(_startPos, _endPos);
            lazerLine.transform.localScale = lineScale;

            tail.transform.position = _endPos;
        }
    }

    /// <summary>
    /// 生成激光光照特效
    /// </summary>
    void GenerateLazerEffect()
    {
        if(DataManager.Instance.IsLowPerformance)
        {
            return;
        }

        // Each effect is parented to the beam one local unit up its axis, which the beam's y scale
        // stretches, so the effect follows the beam as it moves.
        GameObject effect = Instantiate(lazerEffect) as GameObject;
        effect.transform.parent = lazerLine.transform;
        effect.transform.localPosition = Vector3.up;
        
    }

    /// <summary>
    /// 移开时候隐藏激光
    /// </summary>
    void HideLazerLine()
    {
        if(DataManager.Instance.IsLowPerformance)
        {
            lowEffectLineRenderer.SetPosition(0, Vector3.zero);
            lowEffectLineRenderer.SetPosition(1, Vector3.zero);
            return;
        }
        // Full mode hides the beam by parking the line and smoke at (100,100,100) and undoing the
        // length stretch.
        lazerLine.transform.position = Vector3.one * 100f;
        lazerLine.transform.localScale = Vector3.one;
        smoke.transform.position = Vector3.one * 100f;
    }
	

    /// <summary>
    /// 激光检查错误操作
    /// </summary>
    protected override bool IsBadOperate()
    {
        int operateMask = (1 << 12);

        ray = Camera.mainCamera.ScreenPointToRay(Input.touches[0].position);

        // The operation is bad when OperationCamMov.isIn is false, tools are usable, and the ray
        // hits layer 12 within 100 units; this uses the raw touch position without posOffset.
        return !OperationCamMov.Instance.isIn && UIPlaying.Instance.CanToolUsed && Physics.Raycast(ray, 100f, operateMask);
    }
    
    /// <summary>
    /// 检查激光是否切换了器官
    /// </summary>
    bool IsChangeOrgan()
    {
        // Levels below 3 never report an organ change.
        if (DataManager.Instance.curLevelIndex < 3)
        {
            return false;
        }
        // The raycast returns the nearest collider across layers 12, 20 and 21, and only a nearest
        // hit on layer 21 counts, so a closer collider on layer 12 or 20 hides the organ.
        int operateMask = (1 << 12) | (1 << 20) | (1 << 21);

        ray = Camera.mainCamera.ScreenPointToRay(Input.touches[0].position);

        RaycastHit organHit;
        if (Physics.Raycast(ray, out organHit, 100f, operateMask))
        {

            if (organHit.transform.gameObject.layer == 21)
            {
                // The first organ seen is only recorded. For example, organ A then A gives false,
                // and a later hit on B gives true and makes B the reference.
                if (oldOrgan == null)
                {
                    oldOrgan = organHit.transform.gameObject;
                }
                else if (oldOrgan != organHit.transform.gameObject)
                {
                    oldOrgan = organHit.transform.gameObject;
                    return true;
                }
            }

        }
        return false;
    }
    protected override void WrongOptPunish()
    {
        // Uses the same level gate and penalty as RightOptPunish: 200 health off and LoseHealthVal
        // raised by 5.
        if (DataManager.Instance.curLevelIndex < 3)
        {
            return ;
        }

        UIPlaying.Instance.CurHalth -= 200f;//惩罚操作
        UIPlaying.Instance.LoseHealthVal += 5;
    }

    /// <summary>
    /// 激光检查正确的操作。
    /// </summary>
    protected override bool IsRightOperate()
    {
        int operateMask = (1 << 21) | (1 << 22);

        ray = Camera.mainCamera.ScreenPointToRay(Input.touches[0].position);

        // The operation is right when isIn is true, tools are usable, and the ray hits layer 21 or
        // 22 within 100 units.
        return OperationCamMov.Instance.isIn && UIPlaying.Instance.CanToolUsed && Physics.Raycast(ray, 100f, operateMask);
    }

    /// <summary>
    /// 激光工具右惩罚操作
    /// </summary>
    protected override void RightOptPunish()
    {
        if (DataManager.Instance.curLevelIndex < 3)
        {
            return ;
        }

        UIPlaying.Instance.CurHalth -= 200f;//惩罚操作
        UIPlaying.Instance.LoseHealthVal += 5;
    }

    void OnDisable()
    {
        // Merges any marks still pending before the tool goes inactive.
        if (combineScript != null)
        {
            combineScript.CombineChildMesh(blackLineMat, true);
        }
        AudioManager.Instance.StopSound(AudioManager.AudioType.S_Lazer);
        if (OperationCamMov.Instance != null)
            OperationCamMov.Instance.OnScaleChange -= OnCamScaleChange;

        lazerBlack = null;
    }

    void OnDestroy()
    {
        // The low-performance renderer was instantiated as its own object in ToolBegin, so it is
        // destroyed here together with the tool.
        if (lowEffectLineRenderer != null)
        {
            Destroy(lowEffectLineRenderer.gameObject);
        }
    }

    //当缩放摄像机的时候调用
    void OnCamScaleChange(float ceof)
    {
        // The beam's x scale runs from 0.1 at ceof 0 to 0.4 at ceof 1, with ceof 0.5 giving 0.25,
        // and its current length is kept.
        Vector3 startScale = lazerLine.transform.localScale;
        Vector3 endScale = startScale;
        startScale.x = 0.4f;
        endScale.x = 0.1f;
        lazerLine.transform.localScale = Vector3.Lerp(endScale, startScale, ceof);


        // The second beam gets y fixed at 1 and x from 0.1 to 0.2, and the smoke is scaled
        // uniformly from 0.5 to 1.
        startScale.y = 1f;
        endScale.y = 1f;
        startScale.x = 0.2f;
        endScale.x = 0.1f;
        lazerLine1.transform.localScale = Vector3.Lerp(endScale, startScale, ceof);

        smoke.transform.localScale = Vector3.Lerp(Vector3.one * 0.5f, Vector3.one, ceof);
    }

	void GenerateLazerBlackLine(Vector3 sPos, Vector3 ePos)
	{
		// Marks are spaced at least 0.05 units apart, so a move of 0.03 from lastPos adds nothing.
		float dis = Vector3.Distance(sPos, ePos);
		if(dis < 0.05f)
		{
			return;
		}

        // No marks are made in forced mode. Each mark is placed at hit.point facing the surface
        // normal, its child mesh is moved into the shared container, the wrapper is destroyed, and
        // the container is merged with the final flag false.
        if (lazerBlack != null && !force)
		{
			GameObject blackLine = (GameObject)Instantiate(lazerBlack,hit.point, Quaternion.identity);
			blackLine.transform.forward = hit.normal;
			blackLine.transform.GetChild(0).parent = TweezersCutton.medicineContainer.transform;
			Destroy(blackLine);
			
			combineScript.CombineChildMesh(blackLineMat, false);
			blackLine.transform.forward = hit.normal;
			lastPos = hit.point;
		}
	}
}

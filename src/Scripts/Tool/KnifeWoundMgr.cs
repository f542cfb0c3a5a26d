/*
 * Manages one incision wound mesh from placing suture targets to marking it closed.
 * GenerateTargetArea places collider targets in pairs along the wound's two edges; even indices go
 * on layer 23 and odd ones on layer 24. OnSurture accepts a drag only between an even and an odd
 * target. It first calls SutureWound, which closes part of the wound by rewriting the mesh UVs and
 * updates surturePercent, and then calls DrawSurturedLine, which projects a stitch strip onto the
 * body and shows that percent. Once closure passes 0.9, OnWoundIsSurtured runs a single time. The
 * wound mesh is read as groups of three vertices per segment: a center vertex followed by two edge
 * vertices.
 */
using UnityEngine;
using System.Collections.Generic;

public class KnifeWoundMgr : MonoBehaviour
{
	/// <summary>
	/// Subtracted from UIPlaying.LoseHealthVal in OnWoundIsSurtured, once per wound.
	/// </summary>
	public int loseVal = 2;	// 缝合一次 所损坏 的 活力

	public bool isSutured;	// 伤口是否已经缝合完成
	public  bool isRetracted = false;	// 用Retractor手术拉钩拉开

	public bool changed;
	public GameObject cureWoundContainer;

	public int sutureInt = 0;	// 当前item包含的 Target 个数
	public Material cureWoundMat;
	MeshFilter meshFilter;

	public Material sutureLineMat;

	float startTime;

	/// <summary>
	/// Number of UV segments on each side of the stitch point that SutureWound pulls closed; the
	/// falloff reaches its end value at distance sutureRange-1.
	/// </summary>
	int sutureRange = 50;
	
	/// <summary>
	/// Filled by GenerateTargetArea in pairs, so even indices lie on one edge and odd indices on
	/// the other; OnSurture relies on this parity. Set to null once the wound is sutured.
	/// </summary>
	public List<GameObject> hitAreaList; // 缝合目标区域
	public int forignBodyNum = 0;	// 异物个数
	public int knifeBleeding;	// 移开器械后的血量
	public int retractorBleeding;	// 使用 Retractor 的出血

	/// <summary>
	/// Set once Update has checked that the mesh has at least 9 vertices (three segments); after
	/// that Update does nothing.
	/// </summary>
	bool isCorrectWound = false; // 伤口网格是否有效

	public List<GameObject> surtureLineList; // 缝合的线标记

	float surturePercent;	// 缝合的百分比

	// 这个函数用来初始化当前item的属性
	void Start()
	{
		// In the tutorial (negative level index) this returns before resetting anything, so the
		// fields keep their inspector values and ManualStart does the setup instead.
		if(DataManager.Instance.curLevelIndex < 0)
			return;

		if(!UIPlaying.Instance.isUsingExpert)
			forignBodyNum = 0;
		
		isSutured = false;	// 初始化为 未被缝合
		isRetracted = false;
		sutureInt = 0;
		changed = false;
		meshFilter = transform.GetComponent<MeshFilter>();
		startTime = Time.time;

		sutureRange = 50;
		surtureLineList = new List<GameObject>();
		isCorrectWound = false;

		if(hitAreaList == null)
			hitAreaList = new List<GameObject>();
	}

	/// <summary>
	/// Same reset as Start, but it always clears forignBodyNum, always creates a fresh target list,
	/// and takes the cured-wound container from SelectTool.
	/// </summary>
	public void ManualStart()
	{
		forignBodyNum = 0;
		isSutured = false;
		isRetracted = false;
		sutureInt = 0;
		changed = false;
		meshFilter = transform.GetComponent<MeshFilter>();
		startTime = Time.time;
		
		sutureRange = 50;
		hitAreaList = new List<GameObject>();
		surtureLineList = new List<GameObject>();
		isCorrectWound = false;
		cureWoundContainer = SelectTool.Instance.cureWoundContainer;
	}

	void Update()
	{
		if(isCorrectWound || DataManager.Instance.curLevelIndex < 0)
			return;

		// The check waits until no finger is on screen, so a wound mesh that may still be growing
		// under a drag is not judged early; it runs every 100th frame.
		if(Time.frameCount % 100 == 0 && Input.touchCount == 0)	// 每100帧 且 触碰点为0
		{
			// Fewer than 9 vertices means fewer than three segments, which is too short to place
			// targets or suture, so the wound object is discarded.
			if(meshFilter.mesh.vertices.Length < 9)
			{
				Destroy(this.gameObject);
			}
			else
			{
				isCorrectWound = true;
			}
		}
	}

	// 这个函数表示拖动缝合针操作，表示缝合针从一个缝合点丝滑到另外一个缝合点，只有成功的进行两个非缝合点直接拽拉的过程中才会调用该函数
	public void OnSurture(Vector3 lineS, Vector3 lineE, GameObject sGo, GameObject eGo)	// 形参是 需缝合线 的起、终点
	{
		// Stitching is blocked while any foreign body is still in the wound.
		if (forignBodyNum != 0)
		{
			return;
		}
		int start = 0;
		int end = 0;
		int count = 0;
		if (hitAreaList == null || hitAreaList.Count < 2)
		{
			return;
		}
		// An object that is not found in the list leaves its index at 0; the loop stops once both
		// objects have been matched.
		for (int i = 0;i < hitAreaList.Count;i++)
		{
			if (hitAreaList[i] == sGo)
			{
				start = i;
				count ++;
			}
			else if (hitAreaList[i] == eGo)
			{
				end = i;
				count ++;
			}
			if (count == 2)
				break;
		}
		// An even sum means both ends are on the same edge (both even or both odd indices), so no
		// stitch is made.
		if ((start + end) % 2 == 0)
		{
			return;
		}
		
		// The shift binds after the addition, so this is ((start+end)>>2)/(Count>>1) + 1/Count.
		// For example, with 8 targets, start 2 and end 3: 5>>2 is 1, so 1/4 + 1/8 = 0.375 is the
		// stitch position along the wound.
		SutureWound((start+end>>2)*1f/(hitAreaList.Count>>1)+1.0f/hitAreaList.Count);

		// SutureWound runs first because DrawSurturedLine displays the surturePercent that it has
		// just updated.
		DrawSurturedLine(lineS, lineE);
		 AudioManager.Instance.PlaySound(AudioManager.AudioType.S_DropMeat);

		if(DataManager.Instance.curLevelIndex < 0)
			UITutorial.Instance.HideGesture();
	}

	// 两个点之间的缝线绘制
	void DrawSurturedLine(Vector3 startPos, Vector3 endPos)
	{
		// The new strip is added to the list before the length checks, so OnDisable destroys it
		// even if no mesh is built.
		GameObject go = (GameObject)Instantiate(Resources.Load("SurtureLine"));
		surtureLineList.Add(go);
		int layerMask = 537006080;	// 只检测第12、17、29层

		MeshFilter mf = go.GetComponent<MeshFilter>();
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> verticesLeft = new List<Vector3>();
		List<Vector3> verticesRight = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();

		float margin = 0.05f;
		bool foundSurface = false;
		float dis = Vector3.Distance(startPos, endPos);
		// Samples are taken every 0.05 units along the line; a 0.5-unit drag gives 10 samples, and
		// fewer than 3 samples aborts.
		int pointCnt = (int)(dis / margin);
		if(pointCnt < 3)	
			return;

		Vector3 dir = (endPos - startPos).normalized;

		Ray ray = new Ray();
		ray.origin = Camera.mainCamera.transform.position;

		RaycastHit hit;
		for(int i = 0; i < pointCnt; i++)
		{
			// Each ray goes from the camera through a sample point, so the strip lands on whatever
			// surface in the mask is visible there.
			ray.direction = startPos + dir * margin * i - ray.origin;
			if(Physics.Raycast(ray, out hit, 100, layerMask))
			{
				foundSurface = true;
				vertices.Add(hit.point);
				normals.Add(hit.normal);
			}
			else
			{
				// Only the first unbroken run of hits is kept; once the surface has been found,
				// the first miss ends the strip.
				if(foundSurface)
					break;
			}
		}

		// Each edge point is offset 0.01 sideways, perpendicular to the drag and to world up, and
		// is re-projected. A miss drops that point, so the edge lists can be shorter than the
		// center list.
		Vector3 side = Vector3.Cross(dir,Vector3.up).normalized;
		float marginTemp = 0.01f;
		float trans = Mathf.Min(0.8f, vertices.Count * 0.2f);
		
		for(int i = 0; i < vertices.Count; i++)
		{
			ray.direction = vertices[i] - side * marginTemp - ray.origin;
			if(Physics.Raycast(ray, out hit, 100, layerMask))
			{
				verticesLeft.Add(hit.point);
			}
		}
		for(int i = 0; i < vertices.Count; i++)
		{
			ray.direction = vertices[i] + side * marginTemp - ray.origin;
			if(Physics.Raycast(ray, out hit, 100, layerMask))
			{
				verticesRight.Add(hit.point);
			}
		}
		
		
		// Points are paired by index, so the usable length is the shortest of the three lists.
		pointCnt = Mathf.Min(Mathf.Min(verticesLeft.Count, verticesRight.Count), vertices.Count);
		if(pointCnt < 3)	
			return;
		
		Vector3 normal = Vector3.zero;
		
		// Each point becomes three vertices (center, offset −side, offset +side), which gives
		// three vertices per point.
		Vector3[] vs = new Vector3[pointCnt * 3];
		Vector3[] ns = new Vector3[pointCnt * 3];
		Vector2[] uvs = new Vector2[pointCnt * 3];
		int[] triangles = new int[(pointCnt - 1) * (3 * 4)];

        for(int i = 0; i < pointCnt * 3; i += 3)
		{
			int pointIndex = i / 3;
			vs[i + 0] = vertices[pointIndex];
			vs[i + 1] = verticesLeft[pointIndex];
			vs[i + 2] = verticesRight[pointIndex];
			normal += normals[pointIndex];
			// Each point's normal is the running average of all hit normals so far, not that
			// point's own normal.
			Vector3 avgNormal = normal / (pointIndex + 1);
			ns[i + 0] = avgNormal;
			ns[i + 1] = avgNormal;
			ns[i + 2] = avgNormal;
			
			float segment = 1f - pointIndex * 1f / (pointCnt - 1);
			// U runs 0, 0.1, 0.4 … 0.4, 0.9, 1 along the strip, so the texture ends stay at the
			// strip ends whatever its length. V is 0.5 at the center and 0 or 1 at the edges.
			if(i == 0)	// uv是 0-1范围  一个面片
			{
				uvs[i + 0] = new Vector2(0f, 0.5f);
				uvs[i + 1] = new Vector2(0f, 0f);
				uvs[i + 2] = new Vector2(0f, 1f);
			}
			else if(i == (pointCnt - 1) * 3)
			{
				uvs[i + 0] = new Vector2(1f, 0.5f);
				uvs[i + 1] = new Vector2(1f, 0f);
				uvs[i + 2] = new Vector2(1f, 1f);
			}
			else if(i == 3)
			{
				uvs[i + 0] = new Vector2(0.1f, 0.5f);
				uvs[i + 1] = new Vector2(0.1f, 0f);
				uvs[i + 2] = new Vector2(0.1f, 1f);
			}
			else if(i == (pointCnt - 2) * 3)
			{
				uvs[i + 0] = new Vector2(0.9f, 0.5f);
				uvs[i + 1] = new Vector2(0.9f, 0f);
				uvs[i + 2] = new Vector2(0.9f, 1f);
			}
			else
			{
				uvs[i + 0] = new Vector2(0.4f, 0.5f);
				uvs[i + 1] = new Vector2(0.4f, 0f);
				uvs[i + 2] = new Vector2(0.4f, 1f);
			}
		}

		// Each segment adds four triangles (12 indices). The base vertex is i/4, so i=12k gives
		// 3k. The four triangles are (b,b+3,b+4) and (b,b+4,b+1) on one side, and (b,b+2,b+5) and
		// (b,b+5,b+3) on the other.
		for(int i = 0; i < (pointCnt - 1) * (3 * 4); i += 12)
		{
			triangles[i + 0] = i / 4;
			triangles[i + 1] = triangles[i + 0] + 3;
			triangles[i + 2] = triangles[i + 0] + 4;
			
			triangles[i + 3] = triangles[i + 0];
			triangles[i + 4] = triangles[i + 0] + 4;
			triangles[i + 5] = triangles[i + 0] + 1;
			
			triangles[i + 6] = triangles[i + 0];
			triangles[i + 7] = triangles[i + 0] + 2;
			triangles[i + 8] = triangles[i + 0] + 5;
			
			triangles[i + 9] = triangles[i + 0];
			triangles[i + 10] = triangles[i + 0] + 5;
			triangles[i + 11] = triangles[i + 0] + 3;
		}
		mf.mesh.vertices = vs;
		mf.mesh.normals = ns;
		mf.mesh.uv = uvs;
		mf.mesh.triangles = triangles;

		Vector3 mid = (startPos + endPos) / 2;
		// The percent label is placed at the drag midpoint, converted to viewport coordinates.
		mid = Camera.mainCamera.WorldToViewportPoint(mid);
		UIPlaying.Instance.SetCompletePercentLabel(mid, surturePercent,true);
	}

    void SutureWound(float ceof)
	{
		// The clamp to 0.1–0.9 keeps the center of closure off the very ends.
		ceof = Mathf.Clamp01(ceof);
		ceof = Mathf.Clamp(ceof, 0.1f, 0.9f);

		Vector2[] uvs = meshFilter.mesh.uv;
		// cur is the segment index of the stitch; for example, with 40 segments and ceof 0.375 it
		// is 15.
		int cur = (int)(uvs.Length/3 * ceof);

		int total = uvs.Length/3;
		int count = 0;
		Vector2 defaultP = new Vector2(-1f, 0.15f);
		Vector2 ceilP = new Vector2(2f, 0.85f);
		// Segments count as still open while their first edge UV x is above -0.425, or above 0
		// when the camera is inside. This is computed before the retractor changes defaultP.y.
		float standard = (defaultP.x + defaultP.y)/2;
		if(OperationCamMov.Instance.isIn)
			standard = 0;
		if(isRetracted)
		{
			defaultP.y = 0.3f;
			ceilP.y = 0.7f;
		}
		int total2 = uvs.Length/3;
		// A stitch in the first or last third also fully closes the outer quarter of that end.
		bool leftAssit = (cur < total2/3);
		bool rightAssit = (cur > total2-total2/3);
		for(int i = 0; i < uvs.Length; i += 3)
		{
			int segment = i/3;
			int distance = Mathf.Abs(segment-cur);

			if(leftAssit && segment < total2/4)
			{
				uvs[i+1].x = defaultP.x;
				uvs[i+2].x = ceilP.x;
			}
			if(rightAssit && segment > total2-total2/4)
			{
				uvs[i+1].x = defaultP.x;
				uvs[i+2].x = ceilP.x;
			}

			// sin(1.57·t) eases from the fully closed values (-1 and 2) at the stitch to 0.15 and
			// 0.85 (0.3 and 0.7 when retracted) at distance 49. Min and max make sure earlier
			// stitches are never undone.
			if(distance < sutureRange)
			{
				float tCof = distance * 1f/(sutureRange-1);
				tCof = Mathf.Sin(1.57f * tCof);
				uvs[i+1].x = Mathf.Min(uvs[i+1].x, Mathf.Lerp(defaultP.x, defaultP.y,tCof));
				uvs[i+2].x = Mathf.Max(uvs[i+2].x, Mathf.Lerp(ceilP.x, ceilP.y,tCof));
			}
			
			if(uvs[i+1].x > standard)
				count ++;
		}

		meshFilter.mesh.uv = uvs;

		int limit = hitAreaList.Count/4;
		limit = (int) (total * 0.8f);
		// Closure is the fraction of segments whose first edge UV x is no longer above standard. A
		// value below 0.01 is raised to 0.02 so the label never shows zero.
		surturePercent = 1f-(count * 1.0f)/total;
		if(surturePercent < 0.01f)
			surturePercent = 0.02f;
		
		// A wound with only two targets is complete after its single stitch.
		if (surturePercent >0.9f || hitAreaList.Count == 2)
		{
			surturePercent = 1f;
			
			if(DataManager.Instance.curLevelIndex == 0)
				UIPlaying.Instance.adviceIndex = 9;
			else if(DataManager.Instance.curLevelIndex == 1 || DataManager.Instance.curLevelIndex == 6)
			{
				if(OperationCamMov.Instance.isIn)
				{
					UIPlaying.Instance.adviceIndex = 7;
				}
				else 
				{
					UIPlaying.Instance.adviceIndex = 9;
				}
			}
			else if(DataManager.Instance.curLevelIndex == 2)
			{
				UIPlaying.Instance.adviceIndex = 7;
			}
			OnWoundIsSurtured();
		}
	}
	
	void OnWoundIsSurtured()
	{
		// Prevents health from being charged twice and the prompt from being removed twice when
		// later stitches still reach this point.
		if(isSutured)	// 如果被缝合了，就直接返回吧
			return;

		if(UIPlaying.Instance.expertScript != null)
		{
			UIPlaying.Instance.expertScript.ExpertOptFinish();
		}
		
		if(!OperationCamMov.Instance.isIn)	// 如果 没有切入人体 他会进入这里
			UIPlaying.Instance.adviceIndex = UIPlaying.Instance.toolAdviceList.Count - 1;
		
		// The children are the suture targets; destroying them also disables further stitching on
		// this wound.
		for(int i = 0; i < transform.childCount; i++)	// 把每个子节点 都删除
			Destroy(transform.GetChild(i).gameObject);
		
		UIPlaying.Instance.LoseHealthVal -= loseVal;
		UIPlaying.Instance.CurHalth -= 50f;
		
		isSutured = true;
		hitAreaList.Clear();
		hitAreaList = null;
		
		if(cureWoundContainer == null)	//  刚开始是 NULL
			cureWoundContainer = SelectTool.Instance.cureWoundContainer;

		transform.parent = cureWoundContainer.transform;

		GameObject nearestPrompt = null;
		float minDis = 1000f;
		// Only the surture prompt closest to this wound (within 1000 units) is removed.
		if(SelectTool.Instance != null)
		{
			for(int i = 0;i < SelectTool.Instance.surturePromptContainer.transform.childCount;i++)
			{
				float dis = Vector3.Distance(SelectTool.Instance.surturePromptContainer.transform.GetChild(i).position, 
				                             transform.position);
				if(dis < minDis)
				{
					minDis = dis;
					nearestPrompt = SelectTool.Instance.surturePromptContainer.transform.GetChild(i).gameObject;
				}
			}
			if(nearestPrompt != null)
			{
				Destroy(nearestPrompt);
			}
		}
		
		// 当护士成功生成 缝合区域标记区域后  要移除导向提示 
		if(DataManager.Instance.curLevelIndex < 0 && UITutorial.Instance.curTutorialStep == UITutorial.TutorialStep.SelectNeedle)
		{
			UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.DressWound);
			UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.SelectBandage;
			// 当缝合完成时 将 工具箱滚动到纱布
			UITutorial.Instance.ScrollToTool(ToolFunMgr.ToolType.Bandage);
		}
	}
	
	/// <summary>
	/// Switches the wound to cureWoundMat and overlays a child on layer 9 that copies the wound
	/// geometry. Its UVs cycle left half, middle, right half, middle per vertex triple, so stitch
	/// marks alternate across segments.
	/// </summary>
	void DrawSuturedLine()
	{
		meshFilter.renderer.material = cureWoundMat;
		GameObject suture = new GameObject("SutureLine");
		suture.transform.parent = transform;
		suture.transform.localPosition = Vector3.zero;
		suture.transform.localRotation = Quaternion.identity;
		suture.layer = 9;
		MeshFilter sutureFilter = suture.AddComponent<MeshFilter>();
		MeshRenderer sutureRenderer = suture.AddComponent<MeshRenderer>();
		
		Vector3[] vertices = (Vector3[])meshFilter.mesh.vertices.Clone();
		Vector3[] normals= (Vector3[])meshFilter.mesh.normals.Clone();
		int[] triangles = (int[])meshFilter.mesh.triangles.Clone();
		Vector2[] uvs = new Vector2[meshFilter.mesh.uv.Length];
		
		bool swap = true;
		bool swapItem = false;
		Vector2 uvLeftDown = Vector2.zero;
		Vector2 uvLeftHalfLine = new Vector2(0.5f,0);
		Vector2 uvLeftUp = new Vector2(1,0);
		Vector2 uvLeftHalfHen = new Vector2(0,0.5f);
		Vector2 uvHalf = Vector2.one * 0.5f;
		Vector2 uvRightHalfHen = new Vector2(1,0.5f);
		Vector2 uvRightDown = new Vector2(0,1);
		Vector2 uvRightHalfLine = new Vector2(0.5f,1);
		Vector2 uvRightUp = Vector2.one;
		for(int i = 0; i < uvs.Length; i +=3)
		{
			if(swapItem)
			{
				swapItem = false;
				
				uvs[i+0] = uvHalf;
				uvs[i+1] = uvLeftHalfHen;
				uvs[i+2] = uvRightHalfHen;
			}
			else
			{
				if(swap)
				{
					uvs[i+0] = uvLeftHalfLine;
					uvs[i+1] = uvLeftDown;
					uvs[i+2] = uvLeftUp;
				}
				else
				{
					uvs[i+0] = uvRightHalfLine;
					uvs[i+1] = uvRightDown;
					uvs[i+2] = uvRightUp;
				}
				swap = !swap;
				
				swapItem = true;
			}
		}
		sutureFilter.mesh.vertices = vertices;
		sutureFilter.mesh.normals = normals;
		sutureFilter.mesh.triangles = triangles;
		sutureFilter.mesh.uv= uvs;
		
		(sutureFilter).renderer.material = sutureLineMat;
	}
	
	
	// 生成缝合区域
	public void GenerateTargetArea()
	{
		// Runs only while the wound has no children beyond its foreign bodies, so repeated calls
		// do not add a second set of targets.
		if(transform.childCount > forignBodyNum)	// forignBodyNum：初始化为0
			return;
		if(hitAreaList == null)
			hitAreaList = new List<GameObject>();
		
		Mesh woundMesh = transform.GetComponent<MeshFilter>().mesh;

		Mesh targetMesh = new Mesh();
		
		// Each target is a flat quad, 2 units long (4 when the camera is inside) and 0.3 wide,
		// lying in the local XZ plane with its normal pointing up.
		float length = 2.0f; // 生成目标区域的长度
		if(OperationCamMov.Instance.isIn)
			length = 4f;
		float width = 0.3f;
		Vector3[] mVertices = new Vector3[4];
		Vector3[] mNormals = new Vector3[4];
		int[] mTriangles = new int[6];
		
		for (int i = 0; i < 4; i++)
			mNormals[i] = Vector3.up;
		mTriangles[0] = 0;
		mTriangles[1] = 1;
		mTriangles[2] = 2;
		mTriangles[3] = 1;
		mTriangles[4] = 3;
		mTriangles[5] = 2;		//  6个三角形下标

		mVertices [0] = new Vector3(-length / 2f, 0, width / 2f);
		mVertices [1] = new Vector3(length / 2f, 0, width / 2f);
		mVertices [2] = new Vector3(-length / 2f, 0, -width / 2f);
		mVertices [3] = new Vector3(length / 2f, 0, -width / 2f);

		targetMesh.vertices = mVertices;
		targetMesh.triangles = mTriangles;
		targetMesh.normals = mNormals;	// 指定了 法线

		// The length is measured from vertex 0 to the center vertex of the last segment.
		float sutureLength = Vector3.Distance(woundMesh.vertices[woundMesh.vertices.Length-3], woundMesh.vertices[0]);	// 缝合线的长度

		// Four targets are placed per 0.3 units of wound; a length of 1.0 gives 3·4 = 12.
		int total = (int)(sutureLength/width) * 4;	// 缝合区域的总个数

		Vector3 dirSuture = woundMesh.vertices[woundMesh.vertices.Length-3] - woundMesh.vertices[0];

		if(total < 8)
		{
			// For a short wound, both targets sit at vertex (Length/6)·3, near the middle; with 30
			// vertices that is vertex 15, in segment 5 of 10.
			int sutureObjDis = woundMesh.vertices.Length / 6;	// 缝合Obj之间的间距
			for (int i=0;i<2;i++)
			{
				GameObject goTarget = new GameObject();
				goTarget.AddComponent<MeshFilter>().mesh = targetMesh;	// 添加mesh
				goTarget.AddComponent<MeshCollider>().sharedMesh=targetMesh;	// 添加碰撞器
				int index = i % 2 == 0 ? 1 : 2;
				// Each target is pushed half its length outward from the center vertex, toward
				// edge vertex +1 (even i) or +2 (odd i).
				Vector3 offset = (woundMesh.vertices[sutureObjDis * 3 + index] - woundMesh.vertices[sutureObjDis * 3]).normalized * length / 2f;
				goTarget.transform.position = transform.position +  woundMesh.vertices[sutureObjDis  * 3] + offset;
				goTarget.transform.up = woundMesh.normals[sutureObjDis  * 3 + index];	// 当前mesh网格的normals
				goTarget.transform.parent = transform;
				goTarget.layer = i % 2 == 0 ? 23 : 24;
				goTarget.transform.forward = dirSuture;
				hitAreaList.Add(goTarget);
			}
		}
		else
        {
            // Each pair of targets shares the segment (i/2·2+1)·sutureObjDis. For example, with
            // 120 vertices and total 12, sutureObjDis is 3, so pairs use segments 3, 9, … 33, and
            // the last pair reads vertex 99.
            int sutureObjDis = woundMesh.vertices.Length / (3 * total);
			for(int i = 0; i < total; i++)
			{
				GameObject goTarget = new GameObject(i.ToString());
				goTarget.AddComponent<MeshFilter>().mesh=targetMesh;
				goTarget.AddComponent<MeshCollider>().sharedMesh=targetMesh;
				int index = i % 2 == 0 ? 1 : 2;
				Vector3 offset = (woundMesh.vertices[sutureObjDis*3*(i / 2 * 2 + 1) + index] - 
				                  woundMesh.vertices[sutureObjDis*3*(i / 2 *2 + 1)]).normalized * length / 2f;
				goTarget.transform.position = transform.position + woundMesh.vertices[sutureObjDis*3*(i / 2 * 2 + 1)] + offset;
				goTarget.transform.up=woundMesh.normals[sutureObjDis*3*(i / 2 * 2 + 1) + index];
				goTarget.transform.parent = transform;
				goTarget.layer = i % 2 == 0 ? 23 : 24;
				goTarget.transform.forward = dirSuture;
				hitAreaList.Add(goTarget);
			}
		}
		
		// Renaming by list index makes the name match the index that OnSurture's parity check
		// uses.
		for (int i=0;i<hitAreaList.Count;i++)	// 缝合 目标区域
		{
			hitAreaList[i].name = i.ToString();
		}
		
		// Counts foreign-body children as well as the new targets.
		sutureInt = transform.childCount;
	}

	// 当 Destroy(Gameobject)时，会调用的函数
	void OnDisable()
	{
		// Removes this wound's foreign bodies from the scene-wide count so that destroying the
		// wound does not leave them counted.
		if(DiseaseMgr.Instance != null)
			DiseaseMgr.Instance.foreignBodyAppear -= forignBodyNum;
		
		if(surtureLineList == null)
		{
			Debug.Log("The Kinfe wound Is Disable");
			return;
		}
		for(int i = 0; i < surtureLineList.Count; i++)
		{
			Destroy(surtureLineList[i]);
		}
	}
}

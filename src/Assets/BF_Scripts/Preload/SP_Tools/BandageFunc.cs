/*
 * Lets a one-finger drag lay a bandage strip along the surface under it, and heals a wound when
 * the strip covers that wound. ToolBegin loads a template bandage object and sets up the tool. On
 * each touch, ToolFunction clones the template when the touch begins, rebuilds the strip mesh
 * through DrawWoundMesh from the start and current touch points, and when the touch ends drops
 * empty strips and calls CheckCureWound. CheckCureWound tests the strip against each wound mesh
 * under cureWoundContainer, then lowers LoseHealthVal, destroys the strip clones and the wound,
 * and drives tutorial steps. woundMeshFilter is the strip being drawn: it is set when a touch
 * begins and cleared when it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 绷带功能实现
/// </summary>
public class BandageFunc : ToolInterface
{

	/// <summary>
	/// Screen positions of where the drag began and where the finger is now; the strip is rebuilt
	/// between them every frame.
	/// </summary>
	private Vector3 touchStartPos;
	private Vector3 touchEndPos;

	private Quaternion startRotation;
	/// <summary>
	/// World distance between the first and last hit of the coarse pass; it sets how many 0.05-unit
	/// samples the fine pass takes.
	/// </summary>
	private float woundLen;//整个伤口的长度
	/// <summary>
	/// Centre points and normals of the fine pass, kept index-paired; the normals are overwritten
	/// in place with running averages.
	/// </summary>
	private List<Vector3> woundPos;
	private List<Vector3> woundNor;
	/// <summary>
	/// One edge point per centre point on each side, filled until a side ray fails for some centre
	/// point.
	/// </summary>
	private List<Vector3> leftWoundPos;
	private List<Vector3> rightWoundPos;
	private Vector3 woundDir;
	/// <summary>
	/// Length of the drag in screen pixels.
	/// </summary>
	private float maxWoundLen;
	private Ray ray;
	private RaycastHit hit;
	private MeshFilter woundMeshFilter;
	/// <summary>
	/// Pixel spacing between the coarse screen rays.
	/// </summary>
	private float rayStep;
    private GameObject bandageMesh;//绷带对象
    private GameObject cureWoundContainer;
    /// <summary>
    /// Used only in low-performance mode, where a line stands in for the hidden strip mesh.
    /// </summary>
    private LineRenderer bandageLineRenderer;
    public Material highMeshMat;
    /// <summary>
    /// Set when the bandage shop tool is not equipped; it lowers the amount healed in
    /// CheckCureWound.
    /// </summary>
    private bool isLowTool;
    /// <summary>
    /// Half-width of the strip in world units: 0.3 at start, then 0.2 to 0.4 as the camera scale
    /// changes.
    /// </summary>
    private float woundWidth;


   

    // Use this for initialization
    /// <summary>
    /// 初始化
    /// </summary>
    public override void ToolBegin()
    {
        //初始化 bandageMesh
        bandageMesh = Instantiate(Resources.Load("Assistant/Bandage"), Vector3.zero, Quaternion.identity) as GameObject;
        // With the bandage equipped, the first child is turned off and its own first child on,
        // isLowTool is cleared and the template gets highMeshMat; otherwise the template keeps its
        // loaded material.
        if (DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Bandage))
        {
            transform.GetChild(0).GetChild(0).gameObject.active = true;
            transform.GetChild(0).gameObject.active = false;
            isLowTool = false;
            bandageMesh.GetComponent<MeshRenderer>().material = highMeshMat;
        }
        else
        {
            transform.GetChild(0).GetChild(0).gameObject.active = false;
            transform.GetChild(0).gameObject.active = true;
            isLowTool = true;
        }
        // The template gets a zero-width LineRenderer so that every clone made in
        // GenerateBandageMeshGo carries one to configure.
        if (DataManager.Instance.IsLowPerformance)
        {
            LineRenderer lr = bandageMesh.AddComponent<LineRenderer>();
            lr.SetVertexCount(2);
            lr.SetWidth(0.0f, 0.0f);
        }
        cureWoundContainer = SelectTool.Instance.cureWoundContainer;
        transform.GetChild(0).localScale = Vector3.one * 0.6f;
        // This is 4 pixels at 800×480 and grows with screen area; at 1600×960 the area is four
        // times larger, giving 16 pixels.
        rayStep = 4f * (Screen.height * Screen.width) / (800f * 480);
        woundPos = new List<Vector3>();
        woundNor = new List<Vector3>();        
        leftWoundPos = new List<Vector3>();
        rightWoundPos = new List<Vector3>();
        woundWidth = 0.3f;


        startRotation = Quaternion.Euler(90, 180, 0);
        // Subscribed here and removed in OnDisable.
        if (OperationCamMov.Instance != null)
            OperationCamMov.Instance.OnScaleChange += OnCamScaleChange;

        // A negative level index marks the tutorial: the gesture runs 2.4 world units along
        // forward through tutorialPos, projected to screen.
        if (DataManager.Instance.curLevelIndex < 0)
        {
            Vector3 startWorldPos = SelectTool.Instance.tutorialPos - Vector3.forward * 1.2f;
            Vector3 endWorldPos = SelectTool.Instance.tutorialPos + Vector3.forward * 1.2f;
            Vector3 startPos = Camera.mainCamera.WorldToScreenPoint(startWorldPos);
            Vector3 endPos = Camera.mainCamera.WorldToScreenPoint(endWorldPos);
            UITutorial.Instance.SetMovStraightGesture(startPos, endPos, UITweener.Style.Loop);
        }
    }

    //去掉杂物的绷带MESH
    private void CheckBandageMeshAvailable()
    {
        // DrawWoundMesh returns either an empty mesh or at least nine vertices, so this removes
        // only clones whose drag built no strip.
        if (woundMeshFilter != null && woundMeshFilter.mesh.vertices.Length < 6)
        {
            Destroy(woundMeshFilter.transform.gameObject);
        }
    }

    //生成绷带MESH的GO
    private void GenerateBandageMeshGo()
    {
        // The clone goes under bandageContainer, which CheckCureWound and OnDisable empty.
        GameObject bandageMeshGo = Instantiate(bandageMesh) as GameObject;
        bandageMeshGo.transform.parent = SelectTool.Instance.bandageContainer.transform;
        woundMeshFilter = bandageMeshGo.GetComponent<MeshFilter>();
        if (DataManager.Instance.IsLowPerformance)
        {
            // The line starts collapsed at the origin and the mesh renderer is hidden, so only the
            // line shows; DrawWoundMesh later moves its ends.
            bandageLineRenderer = bandageMeshGo.GetComponent<LineRenderer>();
            bandageLineRenderer.SetVertexCount(2);
            bandageLineRenderer.SetPosition(0, Vector3.zero);
            bandageLineRenderer.SetPosition(1, Vector3.zero);
            bandageLineRenderer.SetWidth(0.6f, 0.6f);
            woundMeshFilter.renderer.enabled = false;
            bandageLineRenderer.material = woundMeshFilter.renderer.material;
        }
    }
	
	/// <summary>
	/// 工具功能
	/// </summary>
	public override void ToolFunction()
	{ 
        // Runs only with exactly one touch, and then only when that touch has just begun or a
        // strip is already in progress, so moves from a touch whose start was not seen are
        // ignored.
        if(Input.touchCount == 1 && (Input.touches[0].phase == TouchPhase.Began || woundMeshFilter != null))
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                GenerateBandageMeshGo();
                touchStartPos = Input.touches[0].position;
            }
            else if(Input.touches[0].phase == TouchPhase.Ended)
            {
                // The strip is judged first, then woundMeshFilter is cleared so the next touch
                // starts a new clone; this clone stays under bandageContainer.
                CheckBandageMeshAvailable();
                CheckCureWound();
                woundMeshFilter = null;
                return;
            }
            touchEndPos = Input.touches[0].position;
            // Touch positions have z = 0, so the rotation is about z; moving that component into y
            // with the sign flipped turns the tool model about y instead, on top of startRotation.
            Quaternion rotation = Quaternion.FromToRotation(Vector3.up, touchEndPos - touchStartPos);
            rotation.y = -rotation.z;
            rotation.z = 0;
            transform.rotation = startRotation * rotation;
            // A new mesh is built every frame, so the previous one is destroyed before it is
            // replaced.
            Destroy(woundMeshFilter.mesh);
            woundMeshFilter.mesh = DrawWoundMesh(touchStartPos, touchEndPos);
        }		
		
	}

    /// <summary>
    /// 工具自身功能
    /// </summary>
    public override void ToolSelfFunction()
    {
        // Runs the cure check when the left mouse button is released while no touch is active.
        if (Input.GetMouseButtonUp(0) && Input.touchCount == 0)
        {
            CheckCureWound();
        }
    }

    /// <summary>
    /// Needs a strip with at least six vertices. Every child of cureWoundContainer that has a
    /// MeshFilter is tested. Positions are brought to world space by adding each transform's
    /// position, and y is dropped so the test is flat. Each dot product must be non-negative; for
    /// example, a wound offset (0.3,0,0) against a strip point at (-0.1,0,0.5) from the wound head
    /// gives -0.03, and that wound is skipped. Destroy takes effect after the frame, so the same
    /// strip is still tested against the remaining wounds.
    /// </summary>
    private void CheckCureWound()
    {
        if (woundMeshFilter == null)
            return;
        if (woundMeshFilter.mesh.vertices.Length < 6)
            return;
        GameObject curWoundMesh = null;//当前的kinfeWound,是一个GameObject 
        for (int i = 0; i < cureWoundContainer.transform.childCount; i++)
        {
            curWoundMesh = cureWoundContainer.transform.GetChild(i).gameObject;
            if (curWoundMesh == null)
                continue;
            MeshFilter curWoundMeshFil = curWoundMesh.GetComponent<MeshFilter>();
            if (curWoundMeshFil == null)
                continue;

            //获取了KnifeWound的MESH的vertices，root
            int woundMeshVerticeCount = curWoundMeshFil.mesh.vertices.Length;
            //获取当前绷带的MESH的vertices，cur
            int bandageMeshVerticeCount = woundMeshFilter.mesh.vertices.Length;
            
            // Offsets from the wound's head vertex to its next two vertices, and from its
            // third-last vertex to its last two.
            Vector3 rootMeshLeftVec = curWoundMeshFil.mesh.vertices[1] - curWoundMeshFil.mesh.vertices[0];
            Vector3 rootMeshRightVec = curWoundMeshFil.mesh.vertices[2] - curWoundMeshFil.mesh.vertices[0];
            Vector3 rootMeshLeftVecTail = curWoundMeshFil.mesh.vertices[woundMeshVerticeCount - 2] - curWoundMeshFil.mesh.vertices[woundMeshVerticeCount - 3];
            Vector3 rootMeshRightVecTail = curWoundMeshFil.mesh.vertices[woundMeshVerticeCount - 1] - curWoundMeshFil.mesh.vertices[woundMeshVerticeCount - 3];

            Vector3 bandageMeshLeftVec = woundMeshFilter.mesh.vertices[1] + woundMeshFilter.transform.position - curWoundMeshFil.mesh.vertices[0] - curWoundMeshFil.transform.position;
            Vector3 bandageMeshRightVec = woundMeshFilter.mesh.vertices[2] + woundMeshFilter.transform.position - curWoundMeshFil.mesh.vertices[0] - curWoundMeshFil.transform.position;
            Vector3 bandageMeshLeftVecTail = woundMeshFilter.mesh.vertices[bandageMeshVerticeCount - 2] + woundMeshFilter.transform.position - curWoundMeshFil.mesh.vertices[woundMeshVerticeCount - 3] - curWoundMeshFil.transform.position;
            Vector3 bandageMeshRightVecTail = woundMeshFilter.mesh.vertices[bandageMeshVerticeCount - 1] + woundMeshFilter.transform.position - curWoundMeshFil.mesh.vertices[woundMeshVerticeCount - 3] - curWoundMeshFil.transform.position;
            
            // Head-to-tail direction of the strip and of the wound, used to tell whether the drag
            // ran with the wound or against it.
            Vector3 meshMidVec = woundMeshFilter.mesh.vertices[bandageMeshVerticeCount - 3] - woundMeshFilter.mesh.vertices[0];
            Vector3 rootMeshMidVec = curWoundMeshFil.mesh.vertices[woundMeshVerticeCount - 3] - curWoundMeshFil.mesh.vertices[0];

            meshMidVec.y = 0;
            rootMeshMidVec.y = 0;
            rootMeshLeftVec.y = 0;
            rootMeshRightVec.y = 0;
            rootMeshLeftVecTail.y = 0;
            rootMeshRightVecTail.y = 0;

            bandageMeshLeftVec.y = 0;
            bandageMeshRightVec.y = 0;
            bandageMeshLeftVecTail.y = 0;
            bandageMeshRightVecTail.y = 0;

            // When the strip runs against the wound, the strip's head points are compared with the
            // wound's tail offsets and the strip's tail points with the wound's head offsets.
            if (Vector3.Dot(meshMidVec, rootMeshMidVec) < 0)//反向
            {
                if (Vector3.Dot(bandageMeshLeftVec, rootMeshLeftVecTail) < 0 ||
                    Vector3.Dot(bandageMeshRightVec, rootMeshRightVecTail) < 0 ||
                    Vector3.Dot(bandageMeshLeftVecTail, rootMeshLeftVec) < 0 ||
                    Vector3.Dot(bandageMeshRightVecTail, rootMeshRightVec) < 0)
                    continue;
            }
            else
            {
                // When the strip runs with the wound, each strip point is paired with the wound's
                // other-index offset at the same end.
                if (Vector3.Dot(bandageMeshLeftVec, rootMeshRightVec) < 0 ||
                    Vector3.Dot(bandageMeshRightVec, rootMeshLeftVec) < 0 ||
                    Vector3.Dot(bandageMeshLeftVecTail, rootMeshRightVecTail) < 0 ||
                    Vector3.Dot(bandageMeshRightVecTail, rootMeshLeftVecTail) < 0)
                    continue;

            }
            
            //修复了伤口
            if (curWoundMesh != null)
            {
                KnifeWoundMgr knifeWoundMgr = curWoundMesh.GetComponent<KnifeWoundMgr>();
                if (knifeWoundMgr != null)
                {
                    // With a loseVal of 20, healing removes 4 with the low tool or 5 with the
                    // equipped one; wounds without KnifeWoundMgr give 3 or 4.
                    UIPlaying.Instance.LoseHealthVal -= isLowTool == true ? knifeWoundMgr.loseVal / 5 : knifeWoundMgr.loseVal / 4;
                }
                else
                {
                    UIPlaying.Instance.LoseHealthVal -= isLowTool == true ? 3 : 4;
                }

                //在缝合时， 显示加血动画
                if (UIPlaying.Instance != null)
                {
                    // z is zeroed so the position can be used as a flat screen point for the UI
                    // animation.
                    Vector3 screenPos = SelectTool.Instance.mainCamera.WorldToScreenPoint(curWoundMesh.transform.position);
                    screenPos.z = 0;
                    UIPlaying.Instance.PlayHookAnimation(screenPos);
                }
                
            }
            else
            {
                UIPlaying.Instance.LoseHealthVal -= isLowTool == true ? 3 : 4;
            }
            //修复完了伤口，要销毁已经绷带的wound
            for (int j = 0; j < SelectTool.Instance.bandageContainer.transform.childCount; j++)
            {
                if (DataManager.Instance.curLevelIndex > 1 &&
                    DataManager.Instance.IsTutorialLevel == true)
                    UIPlaying.Instance._needAdvice = false;
                Destroy(SelectTool.Instance.bandageContainer.transform.GetChild(j).gameObject);
            }
            
            Destroy(curWoundMesh);

            
            
            // Levels 0 to 2 each show their own advice entry after a wound is healed.
            if (DataManager.Instance.curLevelIndex == 0 &&
                UISBTutorial.Instance != null)
                UISBTutorial.Instance.ShowAdvice(0, true, 18, true);
            else if (DataManager.Instance.curLevelIndex == 1 &&
                     UISBTutorial.Instance != null)
                UISBTutorial.Instance.ShowAdvice(0, true, 14, true);
            else if (DataManager.Instance.curLevelIndex == 2 &&
                     UISBTutorial.Instance != null)
                UISBTutorial.Instance.ShowAdvice(0, true, 1, true);

            // In the tutorial, the arrow and gesture are hidden and the next step follows one
            // second later.
            if (DataManager.Instance.curLevelIndex < 0)
            {
                AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Right);
                UIPlaying.Instance.arrowScript.gameObject.SetActiveRecursively(false);
                UITutorial.Instance.HideGesture();
                UIPlaying.Instance.arrowScript.enabled = false;
                StartCoroutine(DelayGoToNextTutorialStep());
            }
        }
    }

  

    /// <summary>
    /// After one second, moves the tutorial to the SurtureFinish step and highlights the case
    /// button.
    /// </summary>
    private IEnumerator DelayGoToNextTutorialStep()
    {
        yield return new WaitForSeconds(1f);
        UITutorial.Instance.backBtn.active = true;
        UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.SurtureFinish;
        UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.Finish);
        UITutorial.Instance.ShowHighLightBtn(UITutorial.DisplayBtnType.CaseBtn, UITutorial.GestureType.Click);
    }


    #region 绘制Wound的代码

    /// <summary>
    /// Builds the strip in two raycast passes. The coarse pass casts screen rays every rayStep
    /// pixels along the drag and keeps only the first continuous run of hits. The fine pass
    /// resamples the straight world line between that run's first and last hits every 0.05 units.
    /// Side rays then find the edges. Fewer than three usable rows return an empty mesh and move
    /// the strip to the origin.
    /// </summary>
    private Mesh DrawWoundMesh(Vector3 screenStart, Vector3 screenEnd)
    {
        Mesh mesh = new Mesh();

        // Rays hit only layers 12 and 29.
        int layerMask = 1 << 12 | 1 << 29;
        woundPos.Clear();
        woundNor.Clear();
        leftWoundPos.Clear();
        rightWoundPos.Clear();


        Vector3 step = Vector3.zero;
        step = (screenEnd - screenStart).normalized;

        maxWoundLen = Vector3.Distance(screenStart, screenEnd);

        // For example, a 200-pixel drag with a 4-pixel rayStep casts 50 rays.
        int rayCount = (int)(maxWoundLen / rayStep);
        bool detected = false;

        if (rayCount > 3)
        {
            this.woundDir = step;
        }
        
        for (int ii = 0; ii < rayCount; ii++)
        {
            ray = Camera.mainCamera.ScreenPointToRay(screenStart + ii * rayStep * step);
            if (Physics.Raycast(ray, out hit, 100, layerMask))
            {
                woundPos.Add(hit.point);
                detected = true;
            }
            else
            {
                // The coarse pass stops at the first miss after a hit; misses before any hit are
                // skipped.
                if (detected)
                    break;
            }
        }

        if (woundPos.Count < 3)
        {
            woundMeshFilter.transform.position = Vector3.zero;
            return mesh;
        }


        // This local direction is in world space and hides the screen-space field of the same name
        // for the rest of the method.
        Vector3 woundDir = (woundPos[woundPos.Count - 1] - woundPos[0]).normalized;
        woundLen = Vector3.Distance(woundPos[0], woundPos[woundPos.Count - 1]);

        Vector3 start = woundPos[0];
        float stepLen = 0.05f;
        woundPos.Clear();

        rayCount = (int)(woundLen / stepLen);
        for (int ii = 0; ii < rayCount; ii++)
        {
			
            // Rays go from the camera through points on the straight line, so the hits sit on the
            // surface below. Misses add nothing to either list, which keeps woundPos and woundNor
            // paired.
            ray.origin = Camera.mainCamera.transform.position;
            ray.direction = (start + woundDir * stepLen * ii - ray.origin);
            if (Physics.Raycast(ray, out hit, 100, layerMask))
            {
                woundPos.Add(hit.point);
                woundNor.Add(hit.normal);
            }
        }


        Vector3 oldWoundNor = Vector3.zero;
        for (int ii = 0; ii < woundPos.Count; ii++)
        {
            // Running mean of the normals so far; for example, (0,1,0) then (0,0.8,0.6) averages
            // to (0,0.9,0.3), which is not renormalized.
            oldWoundNor = (oldWoundNor * ii + woundNor[ii]) / (ii + 1);
            woundNor[ii] = oldWoundNor;
            // u lies across the strip, perpendicular to both the averaged normal and the world
            // direction.
            Vector3 u = Vector3.Cross(oldWoundNor, woundDir);
            Vector3 left = woundPos[ii] - u * woundWidth;
            Vector3 right = woundPos[ii] + u * woundWidth;

            ray.origin = Camera.mainCamera.transform.position;
            bool isDetected = false;


            // Up to eight tries per side, pulling the offset in from full width down to 30% in 10%
            // steps and keeping the first hit; if a side gets no hit, edge building stops at that
            // centre point.
            for (int jj = 0; jj < 8; jj++)
            {
                left = woundPos[ii] - (1 - 0.1f * jj) * u * woundWidth;
                ray.direction = left - ray.origin;
                if (Physics.Raycast(ray, out hit, 100, layerMask))
                {
                    leftWoundPos.Add(hit.point);
                    isDetected = true;
                    break;
                }
            }
            if (!isDetected)
                break;

            ray.origin = Camera.mainCamera.transform.position;
            isDetected = false;
            for (int jj = 0; jj < 8; jj++)
            {
                right = woundPos[ii] + (1 - 0.1f * jj) * u * woundWidth;
                ray.direction = right - ray.origin;
                if (Physics.Raycast(ray, out hit, 100, layerMask))
                {
                    rightWoundPos.Add(hit.point);
                    isDetected = true;
                    break;
                }
            }

            if (!isDetected)
                break;
        }



        // Left is added before right, so left can hold one more point than right; the minimum
        // keeps every row complete.
        int pointCount = Mathf.Min(rightWoundPos.Count, leftWoundPos.Count);


        if (pointCount < 3)
        {
            woundMeshFilter.transform.position = Vector3.zero;
            return mesh;
        }



        // Each row holds three vertices (centre, right, left), and each pair of rows gets four
        // triangles, which is 12 indices.
        Vector3[] verts = new Vector3[pointCount * 3];
        Vector3[] normals = new Vector3[pointCount * 3];
        Vector2[] uvs = new Vector2[pointCount * 3];
        int[] tris = new int[(pointCount - 1) * 12];

        // The strip object sits at the midpoint of the first and last fine hits and its vertices
        // are stored relative to it; CheckCureWound adds this position back.
        Vector3 woundCenter = (woundPos[0] + woundPos[woundPos.Count - 1]) / 2;
        woundMeshFilter.transform.position = woundCenter;


        for (int ii = 0; ii < pointCount * 3; ii += 3)
        {
            verts[ii] = woundPos[ii / 3] - woundCenter;
            verts[ii + 2] = leftWoundPos[ii / 3] - woundCenter;
            verts[ii + 1] = rightWoundPos[ii / 3] - woundCenter;


            normals[ii] = woundNor[ii / 3];
            normals[ii + 2] = normals[ii];
            normals[ii + 1] = normals[ii];

            // v runs from 1 at the first row to 0 at the last, for example 0.5 for row 2 of 5; u
            // is 0.5 at the centre, 0 at the right edge and 1 at the left edge.
            uvs[ii] = new Vector2(0.5f, 1f - (float)(ii / 3) / (pointCount - 1));
            uvs[ii + 1] = new Vector2(0, 1f - (float)(ii / 3) / (pointCount - 1));
            uvs[ii + 2] = new Vector2(1, 1f - (float)(ii / 3) / (pointCount - 1));

        }

        // ii / 4 is three times the row index, so it gives that row's first vertex; for ii = 12
        // the triangles are 3-6-7, 3-7-4, 3-5-8 and 3-8-6, covering both halves between rows 1 and
        // 2.
        for (int ii = 0; ii < (pointCount - 1) * 12; ii += 12)
        {
            tris[ii] = ii / 4;
            tris[ii + 1] = tris[ii] + 3;
            tris[ii + 2] = tris[ii] + 4;
            tris[ii + 3] = tris[ii + 0];
            tris[ii + 4] = tris[ii + 2];
            tris[ii + 5] = tris[ii] + 1;
            tris[ii + 6] = tris[ii + 0];
            tris[ii + 7] = tris[ii] + 2;
            tris[ii + 8] = tris[ii] + 5;
            tris[ii + 9] = tris[ii + 0];
            tris[ii + 10] = tris[ii] + 5;
            tris[ii + 11] = tris[ii] + 3;
        }

        mesh.vertices = verts;
        mesh.normals = normals;
        mesh.uv = uvs;
        mesh.triangles = tris;
        if (DataManager.Instance.IsLowPerformance)
        {
            // The line runs in world space from the first centre vertex to the last one.
            bandageLineRenderer.SetPosition(0, verts[0] + woundMeshFilter.transform.position);
            bandageLineRenderer.SetPosition(1, verts[verts.Length - 3] + woundMeshFilter.transform.position);
        }
        return mesh;
    }

    #endregion

    /// <summary>
    /// Unsubscribes from the camera event and destroys all bandage clones and the template.
    /// </summary>
    private void OnDisable()
    {
        if (OperationCamMov.Instance != null)
            OperationCamMov.Instance.OnScaleChange -= OnCamScaleChange;
        if (SelectTool.Instance != null && SelectTool.Instance.bandageContainer != null)
        {
            for (int i = 0; i < SelectTool.Instance.bandageContainer.transform.childCount; i++)
            {
                GameObject bandage = SelectTool.Instance.bandageContainer.transform.GetChild(i).gameObject;
                Destroy(bandage);
            }
        }
        Destroy(bandageMesh);
    }

    private void OnCamScaleChange(float ceof)
    {
        // Lerp clamps ceof, so 0 gives 0.2, 0.5 gives 0.3 and 1 gives 0.4.
        woundWidth = Mathf.Lerp(0.2f, 0.4f, ceof);
    }
}

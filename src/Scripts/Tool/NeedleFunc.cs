/*
 * Lets the player draw a suture stroke: a thin preview line joins the world points under the touch
 * start and the finger's current position. On release, both ends are cast against layers 23 and
 * 24, and wound pieces sharing a parent are stitched through that parent's KnifeWoundMgr.
 * ToolBegin creates the preview line object and shows the prompt area, so it must run before the
 * touch handlers use lineRenderer. OnDisable hides the prompt area and destroys the line object.
 */
using UnityEngine;

public class NeedleFunc : ToolInterface {

    /// <summary>
    /// 显示射线
    /// </summary>
    Ray ray;
    RaycastHit hit;

    LineRenderer lineRenderer;
    Material lineMat;
    /// <summary>
    /// Counts the vertices used by the growing polyline of UpdateLineRenderer.
    /// </summary>
    int lineNum = 0;

    Vector3 lastPoint;

    GameObject lineGo;

    int layerMask;

    Vector3 touchStartPos;
    Vector3 touchEndPos;
	// Use this for initialization
    public override void ToolBegin()
    {

        lineMat = SelectTool.Instance.lineMat;
        // The preview line lives on its own GameObject on layer 9, 0.04 units wide and white, with
        // two vertices.
        lineGo = new GameObject("LineGo");
        lineGo.layer = 9;
        lineRenderer = lineGo.AddComponent<LineRenderer>();
        lineRenderer.SetWidth(0.04f, 0.04f);
        lineRenderer.material = lineMat;
        lineNum = 0;

        lineRenderer.SetVertexCount(2);

        lineRenderer.SetColors(Color.white, Color.white);
        transform.GetChild(0).gameObject.active = false;
        SetPromptAreaState(true);

        // For a negative level index, a looping tutorial swipe starts 0.5 units right of the first
        // wound and spans one seventh of the screen width.
        if (DataManager.Instance.curLevelIndex < 0)
        {
            Vector3 movingPos = SelectTool.Instance.knifeWoundContainer.transform.GetChild(0).transform.position;
            movingPos += Vector3.right * 0.5f;
            movingPos = Camera.mainCamera.WorldToScreenPoint(movingPos);
            movingPos.z = 0;
            UITutorial.Instance.SetMovStraightGesture(movingPos, movingPos + Vector3.right * Screen.width/7, UITweener.Style.Loop);
        }
    }

    void OnDisable()
    {
        SetPromptAreaState(false);
        Destroy(lineGo);
    }

    /// <summary>
    /// 针的主要功能写在这个方法中
    /// </summary>
    public override void ToolSelfFunction()
    {

        // Began stores the start, Moved redraws the preview to the current point, and Ended
        // sutures and clears it. Stationary frames change nothing, and any other touch count
        // clears the preview.
        if (Input.touchCount == 1)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                touchStartPos = Input.touches[0].position;
            }
            else if (Input.touches[0].phase == TouchPhase.Ended)
            {
                touchEndPos = Input.touches[0].position;
                OnSurtureEnd();
                DeletePreLine();
            }
            else if (Input.touches[0].phase == TouchPhase.Moved)
            {
                touchEndPos = Input.touches[0].position;
                DrawPreLine();
            }
        }
        else
        {
            DeletePreLine();
        }
        
	}

    void DrawPreLine()
    {
        int operateMask = (1 << 12) | (1 << 17) | (1 << 29);

        Vector3 startPoint = Vector3.zero;
        bool haveStartPos = false;

        ray = Camera.mainCamera.ScreenPointToRay(touchStartPos);

        // Both ends are recast on every move, and if either misses, the line keeps its previous
        // positions.
        if (Physics.Raycast(ray, out hit, 100f, operateMask))
        {
            haveStartPos = true;
            startPoint = hit.point;
        }

        ray = Camera.mainCamera.ScreenPointToRay(touchEndPos);


        if (Physics.Raycast(ray, out hit, 100f, operateMask) && haveStartPos)
        {
            lineRenderer.SetPosition(0, startPoint);
        	lineRenderer.SetPosition(1, hit.point);
        }


    }

    void DeletePreLine()
    {
        lineRenderer.SetPosition(0, Vector3.zero);
        lineRenderer.SetPosition(1, Vector3.zero);
    }

    void OnSurtureEnd()
    {
        int operateMask = (1 << 23) | (1 << 24);

		ray = Camera.mainCamera.ScreenPointToRay(touchStartPos);
		RaycastHit[] hitsStart = Physics.RaycastAll(ray, 100f, operateMask);

        ray = Camera.mainCamera.ScreenPointToRay(touchEndPos);
        RaycastHit[] hitsEnd = Physics.RaycastAll(ray, 100f, operateMask);

		// Holds the wound parents already stitched, so each parent gets at most one OnSurture call
		// per stroke.
		System.Collections.Generic.List<GameObject> alreadyCal= new System.Collections.Generic.List<GameObject>();

        for (int i = 0; i < hitsStart.Length; i++)
        {
            for (int j = 0; j < hitsEnd.Length; j++)
            {
                // A pair qualifies when the start and end rays hit different colliders under the
                // same parent that is not yet handled, for example pieces A and B of wound W.
                if (hitsStart[i].transform != hitsEnd[j].transform && hitsStart[i].transform.parent == hitsEnd[j].transform.parent && !alreadyCal.Contains(hitsStart[i].transform.parent.gameObject))
                {
					
					// Ends closer than 0.1 units are skipped without recording the parent, so
					// another pair under the same wound can still qualify.
					if(Vector3.Distance(hitsStart[i].point, hitsEnd[j].point) < 0.1f )
					{
						continue;
					}

					alreadyCal.Add(hitsStart[i].transform.parent.gameObject);
					
					hitsStart[i].transform.parent.GetComponent<KnifeWoundMgr>()

                        .OnSurture(hitsStart[i].point, hitsEnd[j].point, hitsStart[i].transform.gameObject, hitsEnd[j].transform.gameObject);


                }
            }
        }
    }

    /// <summary>
    /// 设计伤口操作区域的提示
    /// </summary>
    void SetPromptAreaState(bool isActive)
    {
        // Returns without change if SelectTool or its prompt container is absent.
        if (SelectTool.Instance == null || SelectTool.Instance.surturePromptContainer == null)
        {
            return;
        }

        SelectTool.Instance.surturePromptContainer.SetActiveRecursively(isActive);
    }

    void ClearLineRenderer()
    {
        // Empties the polyline so UpdateLineRenderer starts again at index 0.
        lineRenderer.SetVertexCount(0);
        lineNum = 0;
    }

    void UpdateLineRenderer(Vector3 pos)
    {
        // Each call appends one vertex: the first call sets the count to 1 and writes index 0, and
        // the second sets the count to 2 and writes index 1.
        lineRenderer.SetVertexCount(++lineNum);

        lineRenderer.SetPosition(lineNum - 1, pos);
    }
}

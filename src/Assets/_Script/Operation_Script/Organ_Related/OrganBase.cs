/*
 * Shared behaviour for cuttable organ parts. Cut progress arrives either as an accumulated value
 * through CutTime or as cut points through CutPointCnt, and either path ends in OrganCutOff, which
 * turns the part into a thrown physics body. Start sets defaults, calls OrganStart, then defers
 * DisableOperate to the end of the frame so subclasses configure afterwards. Update polls
 * OrganUpdate every 20th frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OrganBase : MonoBehaviour 
{
    /// <summary>
    /// Upper bound for CutTime; any value beyond it cuts the organ off.
    /// </summary>
    public const int MaxCutTime = 3;
	public int cutPointCnt;
    public int totalCutPointNum;
	public Material badOrganMat;
	
	private float cutTime;
    public float CutTime
    {
        set
        {
            cutTime = value;
            // Crossing the cap clamps the value and cuts off once, after which the label stays at
            // 1. Before that, progress shows as a fraction, so 1.5 shows as 0.5.
            if (!isOrganCutOff && cutTime > MaxCutTime)
            {
                cutTime = MaxCutTime;
                isOrganCutOff = true;
                OrganCutOff();
				
				if(UIPlaying.Instance != null)
				{
					UIPlaying.Instance.SetCompletePercentLabel(1.0f);
				}
            }
			if(!isOrganCutOff && UIPlaying.Instance != null)
			{
				UIPlaying.Instance.SetCompletePercentLabel(cutTime / MaxCutTime);
			}
        }
        get
        {
            return cutTime;
        }
    }
	
	protected bool canCutOff;
	private bool isOrganCutOff;
	protected DiseaseMgr.DiseaseType curOrganType;
	protected Vector3 organOriPos;
	
	public virtual void OrganStart()
	{
		
	}
	
	public virtual void OrganCutOff()
	{
		if(UIPlaying.Instance.expertScript != null)
		{
			UIPlaying.Instance.expertScript.ExpertOptFinish();
		}
		// Set by OnDestroy, so a cut-off during teardown adds no components.
		if(isDestroying)
		{
			return;
		}
		gameObject.AddComponent<Rigidbody>();
		gameObject.rigidbody.isKinematic = true;
		gameObject.rigidbody.mass = 3.0f;
		gameObject.rigidbody.useGravity = false;
		gameObject.layer = LayerMask.NameToLayer("Throw");
		transform.parent = SelectTool.Instance.throwContainer.transform;
		organOriPos = transform.position;
		gameObject.AddComponent<DestroyIfInvisible>();
		
		
		// Turns the kinematic body dynamic, without gravity or collisions, and pushes it with a
		// force of 4000 toward a point 5 units above the camera along its up axis.
		gameObject.rigidbody.detectCollisions = false;
		gameObject.rigidbody.isKinematic = false;
		gameObject.rigidbody.useGravity = false;
		
		Vector3 throwDir = OperationCamMov.Instance.transform.position + OperationCamMov.Instance.transform.up * 5.0f - transform.position;
		throwDir = throwDir.normalized;
		
		gameObject.rigidbody.AddForce(throwDir * 4000.0f);
	}
	
	public int CutPointCnt
	{
		get { return cutPointCnt; }
		set 
		{ 
			// Ignored outside play mode. At the subclass total with canCutOff set, the count
			// resets to 0 and the organ is cut off.
			if(!Application.isPlaying)
			{
				return;
			}
			
			cutPointCnt = value; 
			if(cutPointCnt >= totalCutPointNum && canCutOff)
			{
				cutPointCnt = 0;
				OrganCutOff();
			} 
		}
	}
	
	protected virtual void DisableOperate()
	{
		
	}
	
	void Start () 
	{
		// Defaults come before OrganStart so overrides can change them. DisableOperate waits for
		// the end of the frame, so it can still overwrite canCutOff afterwards.
		canCutOff = true;
		badOrganMat = Resources.Load("BadOrgan") as Material;
		cutPointCnt = 0;
		OrganStart();
		organOriPos = transform.position;
		StartCoroutine(AtEndOfThisFrame());
	}
	
	IEnumerator AtEndOfThisFrame()
	{
		yield return new WaitForEndOfFrame();
		DisableOperate();
	}
	
    void Update()
    {
        if (Time.frameCount % 20 != 0)
        {
            return;
        }
		
		OrganUpdate();
		
        // Objects that fall below y = -20 are destroyed, checked on the same 20-frame cadence.
        if (transform.position.y < -20)
        {
			Destroy(this.gameObject);
        }
    }
	
	protected virtual void OrganUpdate()
	{
		
	}
	
	public static void ChangeLayerRecurvely(GameObject go, int targetLayer)
	{
		go.layer = targetLayer;
		if(go.transform.childCount == 0)
		{
			return;
		}
		for(int i = 0; i < go.transform.childCount; i++)
		{
			ChangeLayerRecurvely(go.transform.GetChild(i).gameObject, targetLayer);
		}
	}
	
	bool isDestroying;
	private void OnDestroy()
	{
		isDestroying = true;
	}
}

/*
 * Drives the heart organ. OrganStart loops the beating animation. OrganCutOff stops it and sets
 * isCutOff and DataManager.canDropNewOrgan, the two flags NewHeart checks before a replacement can
 * snap in. DisableOperate either marks the heart as the diseased organ or leaves it beating with
 * its cut points removed.
 */
using UnityEngine;

public class Heart : OrganBase
{
    public bool isCutOff;
    
	private ToolMove toolMovScript;
	
	/// <summary>
	/// Heart_Change keeps the script running with the bad material and BadOrgan marker; any other
	/// disease strips the CutPoint children and disables this script.
	/// </summary>
	protected override void DisableOperate ()
	{
		if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.Heart_Change)
		{
			SkinnedMeshRenderer mesRen = transform.GetComponent<SkinnedMeshRenderer>();
			mesRen.material = badOrganMat;
			gameObject.AddComponent<BadOrgan>();
		}
		else
		{
			transform.animation.wrapMode = WrapMode.Loop;
	        transform.animation.Play();
			// Destroy is deferred to the end of the frame, so childCount and the child indices
			// stay stable while the loop runs.
			for(int i = 0; i < transform.childCount; i ++)
			{
				if(transform.GetChild(i).name == "CutPoint")
				{
					Destroy(transform.GetChild(i).gameObject);
				}
			}
			this.enabled = false;
		}
	}
	
    public override void OrganStart()
    {
        transform.animation.wrapMode = WrapMode.Loop;
        transform.animation.Play();
        totalCutPointNum = 4;
		// A negative level index, the case in which OrganCutOff also drives UITutorial, halves the
		// cut points from 4 to 2.
		if(DataManager.Instance.curLevelIndex < 0)
		{
			totalCutPointNum = 2;
		}
        isCutOff = false;
    }
    
	public override void OrganCutOff()
	{
		if(gameObject == null){return;}
		
		base.OrganCutOff();
		
		DataManager.Instance.canDropNewOrgan = true;
		
		transform.animation.Stop();
		isCutOff = true;
	
		if (DataManager.Instance.curLevelIndex == 0 && UISBTutorial.Instance != null)
		{
			UIPlaying.Instance.adviceIndex = 6;
		}
		
		if(BloodParticleMgr.Instance != null)
		{
			BloodParticleMgr.Instance.EnableOrganBleeding(BloodParticleMgr.BloodType.HeartUp);
			BloodParticleMgr.Instance.EnableOrganBleeding(BloodParticleMgr.BloodType.HeartDown);
		}
		
		if(DataManager.Instance.curLevelIndex < 0)
		{
			UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.StopBleeding);
			UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.SelectSpray;
		}
		
		// A heart cut-off costs 300 health and adds 15 to LoseHealthVal, three times the kidney
		// and lung amounts.
		UIPlaying.Instance.CurHalth -= 300.0f;
		UIPlaying.Instance.LoseHealthVal += 15;
	}
}

/*
 * Decides from the current disease in DiseaseMgr whether this organ part is diseased, then watches
 * certain parts for being dragged away and reacts when they are cut off. The base class calls
 * DisableOperate once at the end of the first frame. That call paints bad parts, may reparent a
 * part or strip its collider and children, records the start position and arms checkDis.
 * OrganUpdate then polls that flag. OrganCutOff is reached from the base cut counters or from
 * OrganUpdate; it throws the part and charges health, and when the part matches the disease it
 * flags the key step and starts bleeding.
 */
using UnityEngine;

public class LungR3 : OrganBase
{
	public enum OrganPartType
	{
		LungLeftMin, LungLeftMax,
		LungRightMin, LungRightMax,
		LiverLeft, LiverRight,
		LiverMid,
		AdrinalGlandLeft, AdrinalGlandRight,
		Pancreas,
		Spleen,
		Brain,
		Stomach,
		Appendix,
		GallBladder,
	}
	
	/// <summary>
	/// Set per instance; it selects which branch of DisableOperate, OrganUpdate and OrganCutOff
	/// applies.
	/// </summary>
	public OrganPartType type;
	/// <summary>
	/// Armed by DisableOperate for parts whose removal by dragging is watched, and cleared once the
	/// part has moved far enough so the reaction fires only once.
	/// </summary>
	private bool checkDis;
	/// <summary>
	/// Position captured when DisableOperate runs; it is the reference point for the 3-unit drag
	/// test.
	/// </summary>
	private Vector3 oriPos;
	
	protected override void DisableOperate ()
	{
		checkDis = false;
		oriPos = transform.position;
		// Matches by enum name: the disease name must begin with this part's name followed by an
		// underscore, so type Stomach counts as operated only when the disease name starts with
		// "Stomach_". Only the grouped cases below use it.
		bool isOperated = DiseaseMgr.Instance.curDiseaseType.ToString().StartsWith(type.ToString() + "_");
		switch(type)
		{
		case OrganPartType.LungLeftMin:
			// Each SetIfBadOrgan call in a case tests a different disease value, and
			// curDiseaseType holds only one, so at most one call per case passes true and BadOrgan
			// is added at most once. The smaller lobe counts as bad under either cut on its side.
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungLeftMax_Cut
				|| DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungLeftMin_Cut);
			
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungLeft_Excise);
			break;
			
		case OrganPartType.LungLeftMax:
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungLeftMax_Cut);
			
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungLeft_Excise);
			break;
			
		case OrganPartType.LungRightMin:
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungRightMax_Cut
				|| DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungRightMin_Cut);
			
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungRight_Excise);
			break;
			
		case OrganPartType.LungRightMax:
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungRightMax_Cut);
			
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungRight_Excise);
			break;
		
		case OrganPartType.LiverLeft:
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LiverLeft_Cut);
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.Liver_Change);
			
			// Unless this lobe is the one to cut, its collider and all its children are removed so
			// it can't be operated on. Unity defers Destroy to the end of the frame, so childCount
			// stays fixed during the loop and each child is reached.
			if(DiseaseMgr.Instance.curDiseaseType != DiseaseMgr.DiseaseType.LiverLeft_Cut)
			{
				MeshCollider mesCol = transform.GetComponent<MeshCollider>();
				if(mesCol != null)
				{
					Destroy(mesCol);
				}
				for(int i = 0; i < transform.childCount; i ++)
				{
					Destroy(transform.GetChild(i).gameObject);
				}
			}
			break;
			
		case OrganPartType.LiverRight:
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LiverRight_Cut);
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.Liver_Change);
			
			if(DiseaseMgr.Instance.curDiseaseType != DiseaseMgr.DiseaseType.LiverRight_Cut)
			{
				MeshCollider mesCol = transform.GetComponent<MeshCollider>();
				if(mesCol != null)
				{
					Destroy(mesCol);
				}
				for(int i = 0; i < transform.childCount; i ++)
				{
					Destroy(transform.GetChild(i).gameObject);
				}
			}
			break;
			
		case OrganPartType.LiverMid:
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.Liver_Change);
			// The middle liver section is watched only under Liver_Change.
			if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.Liver_Change)
			{
				checkDis = true;
			}
			break;
			
		case OrganPartType.AdrinalGlandLeft:
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.AdrinalGlandLeft_Excise);
			if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.AdrinalGlandLeft_Excise)
			{
				// The gland to excise is moved to layer 14 and under the throw container up front,
				// while either gland is watched for dragging in every disease.
				gameObject.layer = 14;
				transform.parent = SelectTool.Instance.throwContainer.transform;
			}
			checkDis = true;
			break;
		
		case OrganPartType.AdrinalGlandRight:
			SetIfBadOrgan(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.AdrinalGlandRight_Excise);
			if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.AdrinalGlandRight_Excise)
			{
				gameObject.layer = 14;
				transform.parent = SelectTool.Instance.throwContainer.transform;
			}
			checkDis = true;
			break;

		case OrganPartType.Pancreas:
		case OrganPartType.Spleen:
		case OrganPartType.Brain:
		case OrganPartType.Stomach:
			SetIfBadOrgan(isOperated);
			if(isOperated)
			{
				gameObject.layer = 14;
				transform.parent = SelectTool.Instance.throwContainer.transform;
			}
			// Pancreas and Spleen are always watched; Brain and Stomach are watched only when
			// operated on.
			checkDis = isOperated || type == OrganPartType.Pancreas || type == OrganPartType.Spleen;
			break;

		case OrganPartType.Appendix:
		case OrganPartType.GallBladder:
			// These two can be cut through the cut-point counter only when they are the operated
			// organ.
			canCutOff = isOperated;
			SetIfBadOrgan(canCutOff);
			break;
		}
		
		// Runs last, so any material it sets replaces one set above.
		SetMaterial();
	}
	
	protected override void OrganUpdate ()
	{
		// Reached from the base Update only on every 20th frame.
		if(!checkDis)
		{
			return;
		}
		
		if(Time.frameCount % 10 != 0)
		{
			return;
		}
		
		// Fires once the part has moved more than 3 world units from where it was when
		// DisableOperate ran. Clearing checkDis first stops OrganCutOff from running again on
		// later polls.
		if(Vector3.Distance(oriPos, transform.position) > 3.0f)
		{
			checkDis = false;
			if(type == OrganPartType.AdrinalGlandLeft || type == OrganPartType.AdrinalGlandRight || type == OrganPartType.Pancreas || type == OrganPartType.Spleen)
			{
				// Glands, pancreas and spleen count as the key step whenever they are watched and
				// moved. They then get the hook animation at screen centre and are thrown off.
				DataManager.Instance.isKeyStepFinish = true;
				UIPlaying.Instance.PlayHookAnimation(new Vector3(Screen.width / 2, Screen.height / 2, 0.0f));
				OrganCutOff();
			}
			
			if(type == OrganPartType.LiverMid || type == OrganPartType.Brain || type == OrganPartType.Stomach)
			{
				// Brain and Stomach always allow a new organ to drop; LiverMid allows it only
				// under Liver_Change.
				if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.Liver_Change || type != OrganPartType.LiverMid)
				{
					DataManager.Instance.canDropNewOrgan = true;
				}
				UIPlaying.Instance.PlayHookAnimation(new Vector3(Screen.width / 2, Screen.height / 2, 0.0f));
				OrganCutOff();
			}
			
		}
	}
	
	private void SetMaterial()
	{
		// Under a left adrenal gland or left kidney disease, liver parts get the current organ
		// material, lose cut-off and have the parent's BoxCollider disabled. This assumes the part
		// has a parent and a MeshRenderer.
		if(type == OrganPartType.LiverLeft || type == OrganPartType.LiverRight || type == OrganPartType.LiverMid)
		{
			if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.AdrinalGlandLeft_Excise ||
				DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.KidneyLeft_Change ||
				DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.KidneyLeft_Excise)
			{
				MeshRenderer mesRen = transform.GetComponent<MeshRenderer>();
				BoxCollider boxCol = transform.parent.GetComponent<BoxCollider>();
				canCutOff = false;
				if(boxCol != null)
				{
					boxCol.enabled = false;
				}
				mesRen.material = SelectTool.Instance.curOrganMat;
			}
		}
	}
	
	/// <summary>
	/// Swaps in the bad-organ material loaded in the base Start and tags the object with a BadOrgan
	/// component. A false argument does nothing, so a part never reverts.
	/// </summary>
	private void SetIfBadOrgan(bool isBad)
	{
		if(isBad)
		{
			
			MeshRenderer mesRen = transform.GetComponent<MeshRenderer>();
			mesRen.material = badOrganMat;
			gameObject.AddComponent<BadOrgan>();
		}
	}
	
	/// <summary>
	/// True when a lung part's side has either lobe-cut disease, or when a liver lobe is the one
	/// named by the cut disease.
	/// </summary>
	private bool IsRightOperation()
	{
		if(type == OrganPartType.LungLeftMin || type == OrganPartType.LungLeftMax)
		{
			if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungLeftMax_Cut)
			{
				return true;
			}
			else if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungLeftMin_Cut)
			{
				return true;
			}
		}
		
		if(type == OrganPartType.LungRightMax || type == OrganPartType.LungRightMin)
		{
			if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungRightMax_Cut)
			{
				return true;
			}
			else if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungRightMin_Cut)
			{
				return true;
			}
		}
		
		if(type == OrganPartType.LiverLeft && DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LiverLeft_Cut)
		{
			return true;
		}
		
		if(type == OrganPartType.LiverRight && DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LiverRight_Cut)
		{
			return true;
		}
		
		return false;
	}
	
    public override void OrganStart ()
    {
        // Five cut points trigger OrganCutOff through the base CutPointCnt setter.
        totalCutPointNum = 5;
    }
    public override void OrganCutOff()
    {
        // The base call runs first to throw the part. Each cut-off then costs 100 health and adds
        // 5 to the loss tally, whether or not it was the right organ.
        base.OrganCutOff();
		UIPlaying.Instance.CurHalth -= 100.0f;
		UIPlaying.Instance.LoseHealthVal += 5;
		
		// Only the lobe named exactly by the disease finishes the key step and starts bleeding at
		// the matching site. The other lobe on that side falls through the chain and pays only the
		// health cost.
		if(type == OrganPartType.LungLeftMax && DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungLeftMax_Cut)
		{
			DataManager.Instance.isKeyStepFinish = true;
			SetBleedingParticle(BloodParticleMgr.BloodType.LungLeftMid);
		}
		else if(type == OrganPartType.LungLeftMin && DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungLeftMin_Cut)
		{
			DataManager.Instance.isKeyStepFinish = true;
			SetBleedingParticle(BloodParticleMgr.BloodType.LungLeftDown);
		}
		else if(type == OrganPartType.LungRightMax  && DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungRightMax_Cut)
		{
			DataManager.Instance.isKeyStepFinish = true;
			SetBleedingParticle(BloodParticleMgr.BloodType.LungRightMid);
		}
		else if(type == OrganPartType.LungRightMin  && DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungRightMin_Cut)
		{
			DataManager.Instance.isKeyStepFinish = true;
			SetBleedingParticle(BloodParticleMgr.BloodType.LungRightDown);
		}
		
		else if(type == OrganPartType.LiverLeft  && DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LiverLeft_Cut)
		{
			DataManager.Instance.isKeyStepFinish = true;
			SetBleedingParticle(BloodParticleMgr.BloodType.LiverLeft);
		}
		else if(type == OrganPartType.LiverRight  && DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LiverRight_Cut)
		{
			DataManager.Instance.isKeyStepFinish = true;
			SetBleedingParticle(BloodParticleMgr.BloodType.LiverRight);
		}
		else if(type == OrganPartType.Appendix || type == OrganPartType.GallBladder)
		{
			DataManager.Instance.isKeyStepFinish = true;
		}
		else if(type == OrganPartType.AdrinalGlandLeft  || type == OrganPartType.AdrinalGlandRight)
		{
			// Levels 5, 4 and 9 get extra advice handling.
			if(DataManager.Instance.curLevelIndex == 5)
			{
				UIPlaying.Instance.adviceIndex = 5;
			}
		}
		
		if(DataManager.Instance.curLevelIndex == 4 || DataManager.Instance.curLevelIndex == 9)
		{
			UIPlaying.Instance.ShowNextAdvice(false);
		}
		
		if(UIPlaying.Instance.expertScript != null)
		{
			UIPlaying.Instance.expertScript.ExpertOptFinish();
		}
    }
	
	private void SetBleedingParticle(BloodParticleMgr.BloodType type)
	{
		// Skips bleeding when no particle manager exists.
		if(BloodParticleMgr.Instance == null)
		{
			return;
		}
	
		BloodParticleMgr.Instance.EnableOrganBleeding(type);
	}
}

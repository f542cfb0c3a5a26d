/*
 * Handles one kidney, with isLeft choosing which side each disease check matches. Cutting off the
 * matching kidney starts its bleeding and sets canDropNewOrgan. Only the Excise disease also
 * finishes the key step here; a Change disease leaves that to NewHeart when the replacement is
 * placed. DisableOperate marks the matching kidney as bad, and otherwise strips its children and
 * disables the script.
 */
using UnityEngine;

public class Kidney : OrganBase
{
    public bool isLeft;
    
	public override void OrganStart()
	{
		totalCutPointNum = 3;
	}
	
	public override void OrganCutOff ()
	{
		base.OrganCutOff ();
		
		if(isLeft)
		{
			if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.KidneyLeft_Excise 
				|| DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.KidneyLeft_Change)
			{
				if(BloodParticleMgr.Instance != null)
				{
				BloodParticleMgr.Instance.EnableOrganBleeding(BloodParticleMgr.BloodType.KidneyLeftDown);
				BloodParticleMgr.Instance.EnableOrganBleeding(BloodParticleMgr.BloodType.KidneyLeft);
				}
				
				DataManager.Instance.canDropNewOrgan = true;
				if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.KidneyLeft_Excise)
				{
					DataManager.Instance.isKeyStepFinish = true;
				}
			}
		}
		
		if(!isLeft)
		{
			if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.KidneyRight_Excise 
				|| DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.KidneyRight_Change)
			{
				if(BloodParticleMgr.Instance != null)
				{
				BloodParticleMgr.Instance.EnableOrganBleeding(BloodParticleMgr.BloodType.KidneyRight);
				BloodParticleMgr.Instance.EnableOrganBleeding(BloodParticleMgr.BloodType.KidneyRightDown);
				}
				
				DataManager.Instance.canDropNewOrgan = true;
				if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.KidneyRight_Excise)
				{
					DataManager.Instance.isKeyStepFinish = true;
				}
			}
		}
		
		// This penalty applies on every cut-off, even when the kidney's side does not match the
		// current disease.
		UIPlaying.Instance.CurHalth -= 100.0f;
		UIPlaying.Instance.LoseHealthVal += 5;
	}
	
	protected override void DisableOperate ()
	{
		if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.KidneyLeft_Change
			|| DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.KidneyLeft_Excise)
		{
			if(isLeft)
			{
				SetIfBadOrgan(true);
				return;
			}
		}
		
		if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.KidneyRight_Change
			|| DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.KidneyRight_Excise)
		{
			if(!isLeft)
			{
				SetIfBadOrgan(true);
				return;
			}
		}
		
		// Reached for the unaffected kidney, for example KidneyLeft_Change with isLeft false;
		// Destroy runs at frame end, so the indices stay valid during the loop.
		for(int i = 0; i < transform.childCount; i++)
		{
			Destroy(transform.GetChild(i).gameObject);
		}
		this.enabled = false;
	}
	
	/// <summary>
	/// False does nothing; true swaps badOrganMat onto the MeshRenderer and adds the BadOrgan
	/// marker.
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
}

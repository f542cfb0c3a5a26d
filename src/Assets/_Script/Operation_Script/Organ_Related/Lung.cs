/*
 * Handles one lung, chosen by type. OrganStart marks it bad when the disease is that side's
 * Excise, and otherwise clears canCutOff. OrganCutOff starts that side's bleeding, takes health
 * and finishes the key step.
 */
using UnityEngine;


public class Lung : OrganBase
{
	public enum LungType
	{
		Left, Right,
	}
	public LungType type;
	
	
	
	public override void OrganStart ()
	{
		totalCutPointNum = 1;
		
		if(type == LungType.Left && DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungLeft_Excise)
		{
			SetIfBadOrgan(true);
		}
		else if(type == LungType.Right && DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.LungRight_Excise)
		{
			SetIfBadOrgan(true);
		}
		else
		{
			canCutOff = false;
		}
	}
	
	private void SetIfBadOrgan(bool isBad)
	{
		if(isBad)
		{
			MeshRenderer mesRen = transform.GetComponent<MeshRenderer>();
			mesRen.material = badOrganMat;
			gameObject.AddComponent<BadOrgan>();
		}
	}
	
	public override void OrganCutOff ()
	{
		base.OrganCutOff ();
		
		if(BloodParticleMgr.Instance != null)
		{
		if(type == LungType.Left)
		{
			BloodParticleMgr.Instance.EnableOrganBleeding(BloodParticleMgr.BloodType.LungLeftUp);
		}
		else
		{
			BloodParticleMgr.Instance.EnableOrganBleeding(BloodParticleMgr.BloodType.LungRightUp);
		}
		}
		
		UIPlaying.Instance.CurHalth -= 100.0f;
		UIPlaying.Instance.LoseHealthVal += 5;
		// Unlike Kidney, a lung cut-off finishes the key step with no disease check.
		DataManager.Instance.isKeyStepFinish = true;
	}
}

/*
 * Singleton that starts and stops organ bleeding. EnableOrganBleeding picks a particle system by
 * the BloodType's index, activates it, emits only when not in low-performance mode, and records it
 * in SelectTool's list. StopAllBlood stops emission on every recorded system and on every child of
 * the wrong-operation blood container.
 */
using UnityEngine;
using System.Collections.Generic;

public class BloodParticleMgr : MonoBehaviour
{
	public static BloodParticleMgr Instance;

	public ParticleSystem[] bloodParticles;

	public enum BloodType
	{
		HeartUp,
		HeartDown,
		KidneyLeft,
		KidneyLeftDown,
		KidneyRight,
		KidneyRightDown,
		LiverLeft,
		LiverRight,
		LungLeftUp,
		LungLeftMid,
		LungLeftDown,
		LungRightUp,
		LungRightMid,
		LungRightDown
	}

	void Awake ()
	{
		Instance = this;
	}

	public void EnableOrganBleeding (BloodType type)
	{
		// The bloodParticles array order must match the BloodType enum order, since the enum value
		// is the index.
		ParticleSystem blood = bloodParticles [(int)type];
		blood.gameObject.active = true;
		blood.enableEmission = !DataManager.Instance.IsLowPerformance;
		SelectTool.Instance.bloodParticleList.Add (blood);
	}

	public void StopAllBlood ()
	{
		List<ParticleSystem> bloodList = SelectTool.Instance.bloodParticleList;
		for (int i = 0; i < bloodList.Count; i++)
		{
			bloodList [i].enableEmission = false;
		}
		Transform wrongBlood = SelectTool.Instance.wrongOptBloodContainer.transform;
		for (int i = 0; i < wrongBlood.childCount; i++)
		{
			wrongBlood.GetChild (i).particleSystem.enableEmission = false;
		}
	}
}

using UnityEngine;

/// <summary>
/// The blood that spurts where an organ was cut away, one particle system for each place
/// </summary>
public class BloodParticleMgr : MonoBehaviour
{
	public static BloodParticleMgr Instance;

	/// <summary>
	/// Indexed by BloodType
	/// </summary>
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
		int index = (int)type;
		if (bloodParticles == null || index >= bloodParticles.Length || bloodParticles [index] == null)
		{
			return;
		}
		ParticleSystem blood = bloodParticles [index];
		blood.gameObject.active = true;
		blood.enableEmission = !DataManager.Instance.IsLowPerformance;
		if (SelectTool.Instance != null && SelectTool.Instance.bloodParticleList != null)
		{
			SelectTool.Instance.bloodParticleList.Add (blood);
		}
	}
}

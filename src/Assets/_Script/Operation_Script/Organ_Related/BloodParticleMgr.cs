using UnityEngine;

public class BloodParticleMgr : MonoBehaviour
{
	public static BloodParticleMgr Instance;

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
	}
}

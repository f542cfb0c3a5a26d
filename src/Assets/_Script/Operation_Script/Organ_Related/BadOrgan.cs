using UnityEngine;

public class BadOrgan : MonoBehaviour
{
	public static bool getCurDarkCtl;
}

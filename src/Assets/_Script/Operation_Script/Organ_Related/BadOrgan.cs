/*
 * Only the first BadOrgan to start while the static flag is clear takes it, and only that one
 * animates the shared bad-organ material's brightness.
 */
using UnityEngine;

public class BadOrgan : MonoBehaviour
{
	public static bool getCurDarkCtl;
	
	private bool hasDarkCtl;
	private Material darkMat;
	private Color oriColor;
	
	void Start()
	{
		darkMat = GetComponent<OrganBase>().badOrganMat;
		oriColor = darkMat.color;
		if(!getCurDarkCtl)
		{
			getCurDarkCtl = true;
			hasDarkCtl = true;
		}
	}
	
	void Update()
	{
		if(!hasDarkCtl)
		{
			return;
		}
		// Light runs from 0.5 to 1: sin = 1 gives 1 - 2*0.25 = 0.5, and sin = -1 gives 1; alpha is
		// kept.
		float light = 1.0f - (Mathf.Sin(Time.time * 3.0f) + 1.0f) * 0.25f;
		darkMat.color = new Color(oriColor.r * light, oriColor.g * light, oriColor.b * light, oriColor.a);
	}
}

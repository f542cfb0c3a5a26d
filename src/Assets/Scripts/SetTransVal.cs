/*
 * Each frame, sets the material alpha from a sine of time: minAlpha at the trough and 1 at the
 * peak, with speed scaling the rate.
 */
using UnityEngine;

/// <summary>
/// 目标区域的颜色忽明忽暗地闪动，提示玩家操作的位置
/// </summary>
public class SetTransVal : MonoBehaviour
{
	public float speed = 4f;
	public float minAlpha = 0.2f;

	void Update ()
	{
		Color col = renderer.material.color;
		col.a = Mathf.Lerp (minAlpha, 1f, (Mathf.Sin (Time.time * speed) + 1f) * 0.5f);
		renderer.material.color = col;
	}
}

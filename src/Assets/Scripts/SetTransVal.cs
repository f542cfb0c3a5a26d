using UnityEngine;

/// <summary>
/// Makes a target area's colour beat in and out, so that the player sees where to work
/// </summary>
public class SetTransVal : MonoBehaviour
{
	public float speed = 4f;
	public float minAlpha = 0.2f;

	void Update ()
	{
		if (renderer == null || renderer.material == null)
		{
			return;
		}
		Color col = renderer.material.color;
		col.a = Mathf.Lerp (minAlpha, 1f, (Mathf.Sin (Time.time * speed) + 1f) * 0.5f);
		renderer.material.color = col;
	}
}

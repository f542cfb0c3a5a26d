using UnityEngine;

/// <summary>
/// The tool in hand follows the player's finger in the tool camera's view
/// </summary>
public class ToolMove : MonoBehaviour
{
	public GameObject toolCam;

	void Update ()
	{
		if (Input.touchCount != 1 || toolCam == null)
		{
			return;
		}
		Touch touch = Input.GetTouch (0);
		if (touch.phase == TouchPhase.Ended || ToolFunMgr.IsOnUI (touch.position))
		{
			return;
		}
		Camera cam = toolCam.GetComponent<Camera> ();
		Vector3 screenPos = cam.WorldToScreenPoint (transform.position);
		screenPos.x = touch.position.x;
		screenPos.y = touch.position.y;
		transform.position = cam.ScreenToWorldPoint (screenPos);
	}
}

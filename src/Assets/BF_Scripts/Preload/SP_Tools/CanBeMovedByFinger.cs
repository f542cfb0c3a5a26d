/*
 * Pushes this object's Rigidbody while a single touch hits it on layer 14, adding a Rigidbody in
 * Start if it has none.
 */
using UnityEngine;

public class CanBeMovedByFinger : MonoBehaviour
{
	private Ray ray;
	private RaycastHit hit;
	private Vector3 oldPos;
	
	// Use this for initialization
	void Start()
	{
		if (gameObject.GetComponent<Rigidbody>() == null)
		gameObject.AddComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update()
	{
		if(UIPlaying.Instance.CanToolUsed && Input.touchCount == 1)
		{
			ray = Camera.mainCamera.ScreenPointToRay(Input.GetTouch(0).position);
			if( Physics.Raycast(ray,out hit,100,1 << 14) && hit.transform == transform)
			{
				Vector3 screenSpeed = Input.GetTouch(0).deltaPosition;
				// Screen x motion pushes along −x and screen y along −z, each scaled by 10.
				transform.rigidbody.AddForce((-Vector3.right * screenSpeed.x + -Vector3.forward * screenSpeed.y) * 10);

			}
		}
	}
}

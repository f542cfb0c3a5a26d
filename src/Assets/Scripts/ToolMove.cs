using UnityEngine;

public class ToolMove : MonoBehaviour
{
	public GameObject toolCam;
}

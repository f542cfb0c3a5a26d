using UnityEngine;

public class SetPatientPos : MonoBehaviour
{
	public Vector3[] organRect;
}

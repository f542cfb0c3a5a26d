using UnityEngine;

/// <summary>
/// On each patient prefab: lays the patient where the scene's reference patient lies, and gives the outline of
/// its operation area in its own space (up, down, left, right, centre), as SelectTool reads it
/// </summary>
public class SetPatientPos : MonoBehaviour
{
	public Vector3[] organRect;

	void Start ()
	{
		if (SelectTool.Instance == null || SelectTool.Instance.comPatientBody == null)
		{
			return;
		}
		Transform com = SelectTool.Instance.comPatientBody.transform;
		transform.position = com.position;
		transform.rotation = com.rotation;
	}
}

using UnityEngine;

/// <summary>
/// On each patient prefab, which lies where the prefab puts it: gives the outline of its operation area in its own
/// space (up, down, left, right, centre), as SelectTool reads it
/// </summary>
public class SetPatientPos : MonoBehaviour
{
	public Vector3[] organRect;
}

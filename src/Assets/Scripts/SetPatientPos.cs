/*
 * Holds only data: one public array of points, set on each patient prefab.
 */
using UnityEngine;

/// <summary>
/// 每个病人预制体上（病人就在预制体所放的位置）：给出其手术区域在自身空间中的范围（上、下、左、右、中心），供SelectTool读取
/// </summary>
public class SetPatientPos : MonoBehaviour
{
	public Vector3[] organRect;
}

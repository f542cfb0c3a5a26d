using UnityEngine;

/// <summary>
/// 每个病人预制体上：把病人放到场景中参照病人的位置，并给出其手术区域在自身空间中的范围（上、下、左、右、中心），供SelectTool读取
/// </summary>
public class SetPatientPos : MonoBehaviour
{
	public Vector3[] organRect;

	void Start ()
	{
		Transform com = SelectTool.Instance.comPatientBody.transform;
		transform.position = com.position;
		transform.rotation = com.rotation;
	}
}

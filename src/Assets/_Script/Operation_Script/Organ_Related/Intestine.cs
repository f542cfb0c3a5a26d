/*
 * Publishes the intestine as a static Instance from OrganStart. DisableOperate either records a
 * foreign-body world position for SelectTool or moves the intestine to layer 21.
 */
using UnityEngine;

public class Intestine : OrganBase
{
	public static Intestine Instance;
	
	public override void OrganStart ()
	{
		Instance = this;
	}
	
	protected override void DisableOperate ()
	{
		if(DiseaseMgr.Instance.curDiseaseType == DiseaseMgr.DiseaseType.Dachang_ForeignBody)
		{
			// The fixed point is in the intestine's local space and is converted to world space
			// before it is stored.
			SelectTool.Instance.foreignBodyPos = transform.TransformPoint(new Vector3(3.6f, 3.0f, 0.77f));
		}
		else
		{
			gameObject.layer = 21;
		}
	}
}

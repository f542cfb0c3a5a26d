/*
 * On start, rescales a clipped scroll panel to a uniform scale taken from its lossy scale along
 * the scroll axis. It then corrects the clip region and the children's scale so their world size
 * stays the same.
 */
using UnityEngine;

public class SubPanelPosition : MonoBehaviour {
	void Start () {
		UIScrollView scrollView = transform.GetComponent<UIScrollView>();
		float scale = 1f;
		if(scrollView.movement == UIScrollView.Movement.Vertical)
		{
			scale = transform.lossyScale.y;
		}
		else if(scrollView.movement == UIScrollView.Movement.Horizontal)
		{
			scale = transform.lossyScale.x;
		}
		else
		{
			Debug.LogError("Unsupported UIScrollView Movement");
			return;
		}
		// With unit local scale and lossy scale (2,1,1) scrolling vertically, scale is 1 and the
		// local scale becomes (0.5,1,1).
		transform.localScale = new Vector3(scale / transform.lossyScale.x, scale / transform.lossyScale.y,scale / transform.lossyScale.z);
		
		UIPanel panel = transform.GetComponent<UIPanel>();
		panel.baseClipRegion = new Vector4(panel.baseClipRegion.x / transform.localScale.x,panel.baseClipRegion.y / transform.localScale.y, panel.baseClipRegion.z / transform.localScale.x, panel.baseClipRegion.w / transform.localScale.y);
		panel.clipOffset = new Vector2(panel.clipOffset.x / transform.localScale.x, panel.clipOffset.y / transform.localScale.y);
		for(int i=0; i<transform.childCount; i++)
		{
			transform.GetChild(i).localScale = new Vector3(1f / transform.localScale.x, 1f / transform.localScale.y, 1f / transform.localScale.z);
		}
	}
}

// Stand-in for NGUI's UIDragScrollView: a drag on its object moves the scroll view it sits in.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    UIScrollView scrollView;

    void OnDrag(Vector2 delta)
    {
        for (Transform t = transform; scrollView == null && t != null; t = t.parent)
            scrollView = t.GetComponent<UIScrollView>();
        if (scrollView != null) scrollView.Drag(delta);
    }
}

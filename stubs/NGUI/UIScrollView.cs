// Stand-in for NGUI's UIScrollView: a clipped UIPanel whose content scrolls along `movement`. ResetPosition
// brings the content's top-left corner to the top-left of the clip region, moving the transform and the panel's
// clipOffset the opposite ways as NGUI does, so the content stays where the screen shows it; a drag (from a
// UIDragScrollView under it) moves the content and the clip offset the other way.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical }

    public Movement movement = Movement.Horizontal;

    UIPanel mPanel;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    public void ResetPosition()
    {
        if (!enabled || !gameObject.active || panel == null) return;

        Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0f);
        Vector3 max = new Vector3(float.MinValue, float.MinValue, 0f);
        if (!AddWidgetBounds(transform, ref min, ref max) || min.x == max.x || min.y == max.y) return;

        Vector4 cr = mPanel.baseClipRegion;
        Vector2 offset = mPanel.clipOffset;
        Vector2 clip = new Vector2(cr.x + offset.x, cr.y + offset.y);
        // Content pivot top-left: drag amount (0, 0).
        float ox = min.x + cr.z * 0.5f;
        float oy = max.y - cr.w * 0.5f;

        Vector3 pos = transform.localPosition;
        if (movement == Movement.Horizontal)
        {
            pos.x += clip.x - ox;
            clip.x = ox;
        }
        else
        {
            pos.y += clip.y - oy;
            clip.y = oy;
        }
        transform.localPosition = pos;
        mPanel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
    }

    // Moves the content by a drag of delta screen pixels along the movement, keeping what the clip region shows in step.
    internal void Drag(Vector2 delta)
    {
        Camera cam = UICamera.currentCamera;
        Transform parent = transform.parent;
        Vector3 d = parent.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector3(delta.x, delta.y, 0f)))
                  - parent.InverseTransformPoint(cam.ScreenToWorldPoint(Vector3.zero));
        if (movement == Movement.Horizontal) d = new Vector3(d.x, 0f, 0f);
        else d = new Vector3(0f, d.y, 0f);
        transform.localPosition += d;
        panel.clipOffset -= new Vector2(d.x, d.y);
    }

    // Grows min/max by the corners of every active, enabled widget under t, in this scroll view's local space.
    bool AddWidgetBounds(Transform t, ref Vector3 min, ref Vector3 max)
    {
        bool found = false;
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            if (!child.gameObject.active) continue;
            UIWidget w = child.GetComponent<UIWidget>();
            if (w != null && w.enabled)
            {
                found = true;
                for (int c = 0; c < 4; ++c)
                {
                    Vector3 corner = new Vector3((c & 1) == 0 ? -0.5f * w.width : 0.5f * w.width,
                                                 (c & 2) == 0 ? -0.5f * w.height : 0.5f * w.height, 0f);
                    Vector3 p = transform.InverseTransformPoint(child.TransformPoint(corner));
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), 0f);
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), 0f);
                }
            }
            if (AddWidgetBounds(child, ref min, ref max)) found = true;
        }
        return found;
    }
}

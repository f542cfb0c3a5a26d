// Stand-in for NGUI's UISlider (a UIProgressBar): a value from 0 to 1. Each change of value runs onChange.
// A press or a drag on the slider's own BoxCollider sets the value from the touch point along the collider's
// width (left end 0, right end 1).
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] float mValue = 1f;
    bool mNotifying;

    public float value
    {
        get { return mValue; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue == val) return;
            mValue = val;
            // As NGUI: a change made by an onChange handler does not run the handlers again.
            if (!mNotifying && enabled && gameObject.active)
            {
                mNotifying = true;
                EventDelegate.Execute(onChange);
                mNotifying = false;
            }
        }
    }

    void OnPress(bool pressed)
    {
        if (pressed) SetFromTouch();
    }

    void OnDrag(Vector2 delta)
    {
        SetFromTouch();
    }

    void SetFromTouch()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        Camera cam = UICamera.currentCamera;
        if (box == null || cam == null || box.size.x == 0f) return;

        // Where the touch's ray meets the slider's plane, in the slider's local space.
        Ray ray = cam.ScreenPointToRay(UICamera.lastTouchPosition);
        Vector3 normal = transform.forward;
        float along = Vector3.Dot(ray.direction, normal);
        if (along == 0f) return;
        float dist = Vector3.Dot(transform.position - ray.origin, normal) / along;
        Vector3 local = transform.InverseTransformPoint(ray.origin + ray.direction * dist);

        float left = box.center.x - box.size.x * 0.5f;
        value = (local.x - left) / box.size.x;
    }
}

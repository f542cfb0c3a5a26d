// Stand-in for NGUI's UICamera: sits on a camera that shows UI and turns the frame's touches into NGUI events.
// The first live UICamera handles the input: each touch is cast through the cameras of the live UICameras in
// turn (their cullingMask as the layer mask); of the colliders hit, the one under the highest UIPanel depth, then
// UIWidget depth, gets the event. Began sends OnPress(true), Moved OnDrag(delta) to the pressed object, Ended
// OnPress(false) and, if the touch ends over the object it began on and never moved past the click threshold, OnClick.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;

    public static Camera mainCamera
    {
        get
        {
            UICamera handler = eventHandler;
            return handler != null ? handler.cachedCamera : null;
        }
    }

    // The screen position of the touch being handled, read by UISlider.
    internal static Vector2 lastTouchPosition;

    static readonly List<UICamera> list = new List<UICamera>();
    Camera mCam;
    readonly Dictionary<int, GameObject> pressed = new Dictionary<int, GameObject>();
    // Where each finger's touch began, and the fingers whose touch has moved farther from there than the click
    // threshold (in pixels): theirs is a drag, not a click.
    readonly Dictionary<int, Vector2> pressPosition = new Dictionary<int, Vector2>();
    readonly HashSet<int> dragged = new HashSet<int>();
    const float touchClickThreshold = 40f;

    Camera cachedCamera
    {
        get
        {
            if (mCam == null) mCam = GetComponent<Camera>();
            return mCam;
        }
    }

    static UICamera eventHandler
    {
        get
        {
            list.RemoveAll(c => c == null);
            return list.Count > 0 ? list[0] : null;
        }
    }

    void OnEnable()
    {
        list.RemoveAll(c => c == null);
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Update()
    {
        if (eventHandler != this) return;
        // As NGUI keeps it while it follows the pointer, currentCamera is the UI camera from the first frame on.
        currentCamera = cachedCamera;

        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);
            lastTouchPosition = touch.position;
            GameObject hit = Raycast(touch.position);

            if (touch.phase == TouchPhase.Began)
            {
                pressed[touch.fingerId] = hit;
                pressPosition[touch.fingerId] = touch.position;
                dragged.Remove(touch.fingerId);
                Notify(hit, "OnPress", true);
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                GameObject go;
                if (!pressed.TryGetValue(touch.fingerId, out go)) continue;
                Notify(go, "OnDrag", touch.deltaPosition);
                if (Vector2.SqrMagnitude(touch.position - pressPosition[touch.fingerId]) > touchClickThreshold * touchClickThreshold)
                    dragged.Add(touch.fingerId);
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                GameObject go;
                if (!pressed.TryGetValue(touch.fingerId, out go)) continue;
                pressed.Remove(touch.fingerId);
                Notify(go, "OnPress", false);
                if (go != null && go == hit && !dragged.Contains(touch.fingerId))
                    Notify(go, "OnClick", null);
            }
        }
    }

    static void Notify(GameObject go, string message, object arg)
    {
        if (go != null)
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }

    // The object that takes a touch at this screen point, or null; sets currentCamera to the camera it was found by.
    static GameObject Raycast(Vector2 screenPos)
    {
        List<UICamera> cams = new List<UICamera>(list);
        cams.Sort((a, b) => b.cachedCamera.depth.CompareTo(a.cachedCamera.depth));
        foreach (UICamera uiCam in cams)
        {
            Camera cam = uiCam.cachedCamera;
            if (cam == null || !uiCam.enabled || !uiCam.gameObject.active) continue;
            Ray ray = cam.ScreenPointToRay(screenPos);
            RaycastHit[] hits = Physics.RaycastAll(ray, cam.farClipPlane - cam.nearClipPlane, cam.cullingMask);

            GameObject best = null;
            int bestPanel = 0, bestWidget = 0;
            float bestDist = 0f;
            foreach (RaycastHit h in hits)
            {
                GameObject go = h.collider.gameObject;
                UIPanel panel = FindInParents<UIPanel>(go.transform);
                UIWidget widget = FindInParents<UIWidget>(go.transform);
                int pd = panel != null ? panel.depth : 0;
                int wd = widget != null ? widget.depth : 0;
                if (best == null || pd > bestPanel || (pd == bestPanel && (wd > bestWidget || (wd == bestWidget && h.distance < bestDist))))
                {
                    best = go;
                    bestPanel = pd;
                    bestWidget = wd;
                    bestDist = h.distance;
                }
            }
            if (best != null)
            {
                currentCamera = cam;
                return best;
            }
        }
        return null;
    }

    static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}

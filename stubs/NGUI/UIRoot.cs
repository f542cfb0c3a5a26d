// Stand-in for NGUI's UIRoot (fixed-size scaling): the top of a UI tree. It scales its transform so that one
// pixel of the 800-pixel-high screen is 2/800 world units, which fills an orthographic camera of size 1.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    const float activeHeight = 800f;

    void Awake()
    {
        ApplyScale();
    }

    void OnEnable()
    {
        list.RemoveAll(r => r == null);
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Update()
    {
        ApplyScale();
    }

    void ApplyScale()
    {
        float size = 2f / activeHeight;
        transform.localScale = new Vector3(size, size, size);
    }
}

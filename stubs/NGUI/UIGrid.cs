// Stand-in for NGUI's UIGrid: lays its active children out in cells of cellWidth x cellHeight, in sibling order,
// in one line, left to right (Horizontal) or top to bottom (Vertical). It does so once at Start and on each
// Reposition, then calls onReposition.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public OnReposition onReposition;

    bool mStarted;

    void Start()
    {
        mStarted = true;
        Reposition();
    }

    public void Reposition()
    {
        // As NGUI: asked before Start on a live grid, the layout waits for Start.
        if (!mStarted && enabled && gameObject.active) return;

        int x = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.active) continue;
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, 0f, z)
                : new Vector3(0f, -cellHeight * x, z);
            ++x;
        }
        if (onReposition != null) onReposition();
    }
}

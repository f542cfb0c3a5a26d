// Stand-in for NGUI's UIGrid: lays its active children out in cells of cellWidth x cellHeight, in sibling order,
// left to right then downwards (Horizontal) or top to bottom then rightwards (Vertical), maxPerLine to a line
// (0 = one line). It does so once at Start and on each Reposition, then calls onReposition.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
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
        int y = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.active) continue;
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
        if (onReposition != null) onReposition();
    }
}

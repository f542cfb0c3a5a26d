// Stand-in for NGUI's UIWidget: the base of every drawn UI element. It keeps the size, depth, colour and pivot
// that the game and the prefabs set; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { Center }
    public enum AspectRatioSource { Free }

    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

    [SerializeField] int mWidth = 100;
    [SerializeField] int mHeight = 100;
    [SerializeField] int mDepth;
    [SerializeField] Color mColor = Color.white;
    [SerializeField] Pivot mPivot = Pivot.Center;

    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Color color { get { return mColor; } set { mColor = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
}

// Stand-in for NGUI's UIPanel: groups the widgets under it, orders them by its depth and keeps its clipping
// region (baseClipRegion: centre x, y and size z, w; clipOffset: how far the clipped view has been scrolled).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField] int mDepth;
    [SerializeField] Vector4 mClipRange;
    [SerializeField] Vector2 mClipOffset;

    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
}

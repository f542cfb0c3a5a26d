// Stand-in for NGUI's UILabel: a text widget keeping its text and font size (no glyphs are laid out).
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Clamp(value, 0, 256); } }
}

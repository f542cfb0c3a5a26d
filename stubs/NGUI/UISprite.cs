// Stand-in for NGUI's UISprite and UISpriteData: a sprite widget naming a sprite of an atlas. The project's atlases
// hold no sprite data (there is no art), so an atlas never yields a UISpriteData.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;
    [SerializeField] float mFillAmount = 1f;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    // NGUI looks the sprite up in the atlas; a blank atlas has none, so there is no sprite data to return.
    public UISpriteData GetAtlasSprite()
    {
        return null;
    }
}

public class UISpriteData
{
    public int width;
    public int height;
}

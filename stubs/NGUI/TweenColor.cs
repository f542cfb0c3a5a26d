// Stand-in for NGUI's TweenColor: tweens the colour of the widget on its object (or, with no widget, of its
// renderer's material) from `from` to `to`.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        Color c = new Color(Mathf.Lerp(from.r, to.r, factor), Mathf.Lerp(from.g, to.g, factor),
                            Mathf.Lerp(from.b, to.b, factor), Mathf.Lerp(from.a, to.a, factor));
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.color = c;
        else if (renderer != null)
            renderer.material.color = c;
    }
}

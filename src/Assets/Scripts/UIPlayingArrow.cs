/*
 * Toggles the tool box. A click while it is shown hides it through HideToolAuto; otherwise the
 * slide plays forward and UIPlaying shows its advice. isShown stops either direction from
 * replaying.
 */
using UnityEngine;

/// <summary>
/// 工具箱的箭头：点击滑出工具箱并显示关卡下一步的提示，或收回工具箱；
/// 拿起工具时自动收回
/// </summary>
public class UIPlayingArrow : MonoBehaviour
{
    /// <summary>
    /// 滑动工具箱：from为隐藏，to为显示
    /// </summary>
    public TweenPosition toolBoxTween;
    public bool isShown = true;

    void OnClick()
    {
        // SendMessage reaches disabled components, so enabled is checked here.
        if (!enabled)
        {
            return;
        }
        if (isShown)
        {
            HideToolAuto();
        }
        else
        {
            isShown = true;
            toolBoxTween.PlayForward();
            UIPlaying.Instance.ShowAdvice();
        }
    }

    public void HideToolAuto()
    {
        if (!isShown)
        {
            return;
        }
        isShown = false;
        toolBoxTween.PlayReverse();
    }
}

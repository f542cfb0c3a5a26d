using UnityEngine;

/// <summary>
/// The arrow of the tool box: a tap slides the tool box out, with the advice of the level's next step, or back;
/// it hides by itself when a tool is taken
/// </summary>
public class UIPlayingArrow : MonoBehaviour
{
    /// <summary>
    /// Slides the tool box: from is hidden, to is shown
    /// </summary>
    public TweenPosition toolBoxTween;
    public bool isShown = true;

    void OnClick()
    {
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

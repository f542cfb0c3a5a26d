/*
 * Fits the panel to the screen, plays the heart's scale tween forward and hides the platform
 * feature view.
 */
using UnityEngine;

public class UILoading : UIPanelFunc 
{
    public GameObject heart;
    private TweenScale tweenScale;

    void Start()
    {
        PanelScreenAdapt(gameObject);
        tweenScale = heart.GetComponent<TweenScale>();
        tweenScale.PlayForward();
        Platform.HideFeatureView();
    }
}

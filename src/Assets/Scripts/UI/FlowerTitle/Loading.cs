/*
 * Runs a loading screen. Start empties the progress sprite, loads the scene index stored in
 * UIManager in the background, stretches the background panel to fit the screen, clears UI panels
 * and platform views, starts a pulsing heart tween and stops all audio. The coroutine then moves
 * the sprite's fill toward the load progress once per frame.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour
{
    // 背景UI
    public GameObject panel;
    public TweenScale heartTween;
    UISprite scrollBar;
	// Use this for initialization
	void Start () 
    {
        scrollBar = gameObject.GetComponent<UISprite>();
        scrollBar.fillAmount = 0;
        StartCoroutine(LoadScence(UIManager.Instance.loadLevel));
        AdaptScreen();
        UIManager.Instance.ClearAllUIPanel();

        Platform.HideFeatureView();
        Platform.HideFullScreenSmall();

        heartTween.from = Vector3.one;
        heartTween.to = Vector3.one * 1.2f;
        heartTween.style = UITweener.Style.PingPong;
        heartTween.ResetToBeginning();
        heartTween.PlayForward();

        AudioManager.Instance.StopAllMusics();
        AudioManager.Instance.StopAllSounds();
	}

    void AdaptScreen()
    {

        float curAspect = Screen.width * 1.0f / Screen.height;

        float oriAspect = 0.6f;

        // The width is scaled by the screen aspect relative to 0.6, so a 720x1280 screen (0.5625)
        // gives a width scale of about 0.94.
        panel.transform.localScale = new Vector3(curAspect / oriAspect, 1, 1);
    }

    /// <summary>
    /// 加载场景
    /// </summary>
    IEnumerator LoadScence(int scene)
    {
        yield return new WaitForEndOfFrame();
        AsyncOperation op = Application.LoadLevelAsync(scene);
        float displayPercent = 0;
        int tarPercent = 0;
        while (op.isDone == false)
        {
            tarPercent = (int)(op.progress * 100);

            // This inner loop finishes within one frame, so the shown percent reaches the target
            // in steps of five fixed timesteps before the next yield.
            while (displayPercent < tarPercent)
            {
                displayPercent += Time.fixedDeltaTime * 5;
                SetLoadingPercent((int)displayPercent);
            }

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// 根据所传进来的整数来设置进度条显示
    /// </summary>
    void SetLoadingPercent(int percent)
    {
        percent = Mathf.Clamp(percent, 0, 100);
        scrollBar.fillAmount = percent * 0.01f;
    }
}

/*
 * Pause panel that scales in and has two buttons. Resume sets the time scale back to 1, restarts
 * the play timer if it was running before the pause, and closes the panel. Give up opens the
 * confirmation panel on top. The Escape key acts as resume.
 */
using UnityEngine;

public class UIPause : UIPanelFunc
{
    public GameObject resumeBtn;
    public GameObject giveUpBtn;

    protected override void PanelStart()
    {
        StartTweenScale(0.2f);
        InitAllButton();
    }

    protected override void InitAllButton()
    {
        ButtonBase btnBase = InitSingleButton(resumeBtn);
        btnBase.OnClick = OnResumeBtnClick;
        btnBase.Init(false, true, true);

        btnBase = InitSingleButton(giveUpBtn);
        btnBase.OnClick = OnGiveUpBtnClick;
        btnBase.Init(false, true, true);
    }

    protected override void OnEscapeKeyBtnClick()
    {
        OnResumeBtnClick(null);
    }

    private void OnResumeBtnClick(ButtonBase btnBase)
    {
        Time.timeScale = 1;
        // UIPlaying may be absent; the null check lets resume still close the panel in that case.
        if (UIPlaying.Instance != null && UIPlaying.Instance.oldTimerState)
        {
            UIPlaying.Instance.StartTimer();
        }
        UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Pause);
    }

    private void OnGiveUpBtnClick(ButtonBase btnBase)
    {
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.GiveUpComfirm);
    }
}

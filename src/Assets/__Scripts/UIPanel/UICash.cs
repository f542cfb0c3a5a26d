/*
 * A purchase panel that pauses the play timer if one exists, opens with a scale tween, and sends
 * button taps to billing or to closing the panel.
 */
using UnityEngine;

public class UICash : UIPanelFunc
{
    public GameObject[] logoBtnList;
    public GameObject[] valBtnList;
    public GameObject crossBtn;

    protected override void PanelStart()
    {
        InitAllButton();
        if (UIPlaying.Instance != null)
        {
            UIPlaying.Instance.PauseTimer();
        }
        StartTweenScale(0.2f, null);
    }
	
	protected override void InitAllButton ()
	{
		ButtonBase singleButton;
		for (int i = 0; i < logoBtnList.Length; i++)
		{
			singleButton = UIPanelFunc.InitSingleButton(logoBtnList[i]);
			// Logo and value buttons at one position share its index, so valBtnList must be at
			// least as long as logoBtnList.
			singleButton.index = i;
			singleButton.OnClick = OnCashBtnClick;
			singleButton.Init();
			
			singleButton = UIPanelFunc.InitSingleButton(valBtnList[i]);
			singleButton.index = i; 
			singleButton.OnClick = OnCashBtnClick;
			singleButton.Init();
		}
		
		singleButton=UIPanelFunc.InitSingleButton(crossBtn);
		singleButton.OnClick=OnCrossBtnClick;
		singleButton.Init();
	}

	private void OnCashBtnClick(ButtonBase btnBase)
	{
		// The button index is passed as the billing item number.
		Platform.Billing(btnBase.index);
	}
	
	private void OnCrossBtnClick(ButtonBase btnBase)
	{
		UIManager.Instance.DisableUIPanel(curPanelType);
	}
}

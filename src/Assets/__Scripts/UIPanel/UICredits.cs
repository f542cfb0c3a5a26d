/*
 * A credits panel that opens with a scale tween and whose only button, the cross, closes it.
 */
using UnityEngine;

public class UICredits : UIPanelFunc
{
	public GameObject crossBtn;
	
    protected override void PanelStart()
    {
        InitAllButton();
        StartTweenScale(0.2f, null);
    }
	
	protected override void InitAllButton ()
	{
		ButtonBase singleButton=UIPanelFunc.InitSingleButton(crossBtn);
		singleButton.OnClick=OnCrossBtnClick;
		singleButton.Init();
	}
	
	private void OnCrossBtnClick(ButtonBase btnBase)
	{
		UIManager.Instance.DisableUIPanel(curPanelType);
	}
}

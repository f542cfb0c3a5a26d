/*
 * Settings panel that copies the stored music and sound volumes and the notification flag into its
 * sliders and toggle on start. It then writes each later change straight back to AudioManager or
 * DataManager. The close button disables the panel by its current type, and the credits button
 * opens the Credits panel.
 */
using UnityEngine;

public class UISetting : UIPanelFunc
{
	public GameObject	creditsBtn;
	public GameObject crossBtn;
	public GameObject soundThumb;
	
	public UISprite musicMuse;
	public UISprite soundMuse;
	
	public UISlider musicSlider;
	public UISlider soundSlider;
	
	public UIToggle notificationToggle;
	
	protected override void PanelStart ()
	{
		InitAllButton();
		StartTweenScale(0.2f);
		
		musicSlider.value = AudioManager.Instance.MusicVolum;
		soundSlider.value = AudioManager.Instance.SoundVolum;
		
		notificationToggle.value = DataManager.Instance.Notification;
	}
	
	protected override void InitAllButton ()
	{
		ButtonBase btnBase = InitSingleButton(crossBtn);
		btnBase.OnClick = OnCrossBtnClick;
		btnBase.Init();
		
		btnBase = InitSingleButton(creditsBtn);
		btnBase.OnClick = OnCreditsBtnClick;
		btnBase.Init(true);
		
		btnBase = InitSingleButton(soundThumb);
		btnBase.Init();
	}
	
	
	void OnCreditsBtnClick(ButtonBase btnBase)
	{
		UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Credits);
	}
	void OnCrossBtnClick(ButtonBase btnBase)
	{
		UIManager.Instance.DisableUIPanel(curPanelType);
	}
	
	//音乐拖动条滑动
	public void OnMusicSliderValChange()
	{
		// Values under 0.1 snap to exactly 0 and show the mute sprite, so 0.05 is stored as
		// silence. The stored volume is always the value after snapping.
		if(musicSlider.value < 0.1f)
		{
			musicSlider.value = 0f;
			musicMuse.enabled = true;
		}else{
			musicMuse.enabled = false;
		}
		AudioManager.Instance.MusicVolum = musicSlider.value;
		
	}
	
	//通知的勾
	public void OnNotificationChange()
	{
		// The button sound plays only when the toggle differs from the stored flag, so a callback
		// that only repeats the saved value stays silent.
		if(DataManager.Instance.Notification != notificationToggle.value)
			AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Button);
		
		DataManager.Instance.Notification = notificationToggle.value;
	}
	
	//声音拖动条滑动
	public void OnSoundSliderValChange()
	{
		// Same snap-to-zero rule below 0.1 as the music slider, applied to the sound volume and
		// its own mute sprite.
		if(soundSlider.value < 0.1f)
		{
			soundSlider.value = 0f;
			soundMuse.enabled = true;
		}else{
			soundMuse.enabled = false;
		}
		AudioManager.Instance.SoundVolum = soundSlider.value;
	}
	
}

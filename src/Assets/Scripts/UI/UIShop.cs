/*
 * Shop panel with four tabs (aid, supply, tools, bag), a cash label that counts toward the current
 * balance, and an optional rewarded-video button. On start it caches the balance and pauses the
 * UIPlaying timer when that panel exists. It also wires the buttons, fixes tool equipment and may
 * open the Sale panel once per day. InitAllButton registers UpdateBtnState as the video-state
 * listener that OnDestroy removes, and queues the first selection of the aid tab.
 */
using UnityEngine;
using System.Collections;

public class UIShop : UIPanelFunc {
	
	public UISprite					supplyBtn;
	public UISprite					toolsBtn;
	public UISprite					bagBtn;
	public UISprite					aidBtn;
	public GameObject				crossBtn;
	
	/// <summary>
	/// Set in PanelAwake and cleared in OnDestroy, so it is null whenever no shop panel is alive.
	/// </summary>
	public static UIShop Instance;

	public UIPanel scrollViewPanel;
	public ShopLabelManager shopManagerScript;
	
	public UISprite					videoBtnSprite;
	
	public GameObject				cashPlusBtn;
	public UILabel					cashNumLabel;
	
	/// <summary>
	/// oldCash is the last balance seen; while startScroll is true, the label is lerped from
	/// startCashNum to endCashNum as ceof runs from 0 to 1.
	/// </summary>
	int oldCash;
	float startCashNum = 0;
	float endCashNum = 0;
	
	public UIScrollView scrollView;
	
	bool startScroll=false;
	float ceof = 0.0f;
	
	protected override void PanelAwake ()
	{
		Instance = this;	
	}
	
	protected override void PanelStart ()
	{
		if(!DataManager.Instance.HasSeenShop)
		{
			DataManager.Instance.HasSeenShop = true;
		}
		
		oldCash = DataManager.Instance.CashNum;
		startCashNum = oldCash;
		cashNumLabel.text = oldCash.ToString();
		
		if(UIPlaying.Instance != null)
		{
			UIPlaying.Instance.PauseTimer();
		}
		
		
		InitAllButton();
		StartTweenScale(0.2f);
		
		Platform.HideFeatureView();	
		
		CheckEquipedTool();
		
		// The sale panel opens only outside gameplay while the sale lasts, and at most once per
		// value of TimeSec.Today. It opens the first time the key is missing, and again whenever
		// the saved day differs from today.
		if(!DataManager.Instance.SaleTimeOver && UIPlaying.Instance == null)
		{
			long todaySec = DataManager.TimeSec.Today;
			if(!PlayerPrefs.HasKey("ShowSaleShopDay"))
			{
				UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Sale);
				PlayerPrefs.SetString("ShowSaleShopDay",todaySec.ToString());
			}else{
				long today = long.Parse(PlayerPrefs.GetString("ShowSaleShopDay"));
				
				if(todaySec != today)
				{
					PlayerPrefs.SetString("ShowSaleShopDay",todaySec.ToString());
					UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Sale);
					PlayerPrefs.Save();
				}
			}
		}
	}
	
	void SetVideoBtnTweenScaleState(GameObject videoBtn, bool state)
	{
		// Disabling resets the tween and forces unit scale so the button is not left mid-pulse.
		TweenScale scale = videoBtn.GetComponent<TweenScale>();
		scale.enabled = state;
		
		if(state)
		{
			scale.PlayForward();
		}else{
			scale.ResetToBeginning();
			
			videoBtn.transform.localScale = Vector3.one;
		}
		
	}
	
	void OnCashPlusBtnClick(ButtonBase btnBase)
	{
		UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Cash);
	}
	
	
	void SetVideoBtnSpriteName(bool isReady)
	{
		// Any award type not listed keeps the BloodBag prefix; a button that is not ready adds
		// Inactive, so Expert becomes ExpertInactive.
		string prefix = "BloodBag";
		switch(Platform.vedioAward)
		{
		case Platform.AwardType.Adrenaline:
			{
				prefix = "Adrenaline";
			}
			break;
		case Platform.AwardType.SuperStypic:
			{
				prefix = "SuperStypic";
			}
			break;
		case Platform.AwardType.Expert:
			{
				prefix = "Expert";
			}
			break;
		}
		if(isReady)
		{
			videoBtnSprite.spriteName = prefix;
		}else{
			videoBtnSprite.spriteName = prefix + "Inactive";
		}
		
		
	}
	
	void UpdateBtnState()
	{
		// The whole video button is hidden when ads cannot be shown or after three or more
		// adrenaline awards. Otherwise it is shown and pulsing only while an ad is ready.
		if( !Platform.CanShowVideoAds() || Platform.awardAdrenalineNum >= 3)
		{
			videoBtnSprite.transform.parent.gameObject.SetActiveRecursively(false);
			return;
		}
		
		if( Platform.IsVideoAdsReady())
		{
			SetVideoBtnSpriteName(true);
			videoBtnSprite.transform.parent.gameObject.active = true;
			SetVideoBtnTweenScaleState(videoBtnSprite.gameObject,true);
		}else{
			SetVideoBtnSpriteName(false);
			videoBtnSprite.transform.parent.gameObject.active = false;
			SetVideoBtnTweenScaleState(videoBtnSprite.gameObject,false);
		}
	}
	
	void OnDestroy()
	{
		if( Platform.CanShowVideoAds())
		{
			Platform.RemoveVideoStateListener(UpdateBtnState);
		}
		Instance = null;
	}
	
	protected override void OnPanelDepthSet ()
	{
		scrollViewPanel.depth = Depth + 1;	
	}
	
	protected override void InitAllButton ()
	{
		ButtonBase btnBase = InitSingleButton(supplyBtn.gameObject);
		btnBase.OnClick = OnSupplyBtnClick;
		btnBase.Init();
		
		btnBase = InitSingleButton(toolsBtn.gameObject);
		btnBase.OnClick = OnToolsBtnClick;
		btnBase.Init();
		
		btnBase = InitSingleButton(bagBtn.gameObject);
		btnBase.OnClick = OnBagBtnClick;
		btnBase.Init();
		
		btnBase = InitSingleButton(crossBtn);
		btnBase.OnClick = OnCrossBtnClick;
		btnBase.Init();
		
		
		btnBase = InitSingleButton(aidBtn.gameObject);
		btnBase.OnClick = OnAidBtnClick;
		btnBase.Init();
		
		
		btnBase = InitSingleButton(cashPlusBtn);
		btnBase.OnClick = OnCashPlusBtnClick;
		btnBase.Init();
		
		if(Platform.CanShowVideoAds())
		{
			videoBtnSprite.transform.parent.gameObject.SetActiveRecursively(true);
			
			btnBase = InitSingleButton(videoBtnSprite.transform.parent.gameObject);
			btnBase.OnClick = OnVideoBtnClick;
			btnBase.Init();
			
			UpdateBtnState();
			// Called once right away so the button matches the current ad state before any
			// listener callback.
			Platform.SetVideoStateListener(UpdateBtnState);
		}else{
			videoBtnSprite.transform.parent.gameObject.SetActiveRecursively(false);
		}		
		DataManager.Instance.bagBtn = bagBtn.gameObject;	
		StartCoroutine(ClickSupplyBtn());
	}
	
	protected override void PanelUpdate ()
	{
		if(DataManager.Instance.CashNum != oldCash)
		{
			oldCash = DataManager.Instance.CashNum;
			endCashNum = oldCash;
			
			startScroll = true;
			
			ceof = 0.0f;
		}
		
		if(!startScroll)
			return;
		
		
		// Each change runs for one second of frame time. Going from 100 to 150, the label shows
		// 125 at ceof 0.5; once ceof passes 1 it clamps, shows 150 and startCashNum becomes 150. A
		// change during the count resets ceof but keeps the earlier startCashNum, so counting
		// restarts from that value.
		ceof += Time.deltaTime;
		if(ceof > 1.0f)
		{
			ceof = 1.0f;
			startCashNum = oldCash;
			startScroll = false;
		}
		
		float shownCash = Mathf.Lerp(startCashNum,endCashNum,ceof);
		cashNumLabel.text = Mathf.RoundToInt(shownCash).ToString();
	}
	
	
	void OnVideoBtnClick(ButtonBase btnBase)
	{
		// The button is greyed out and deactivated before the ad starts, so it cannot be pressed
		// again until UpdateBtnState shows it.
		SetVideoBtnSpriteName(false);
		videoBtnSprite.transform.parent.gameObject.active = false;
		SetVideoBtnTweenScaleState(videoBtnSprite.gameObject,false);
		Platform.DisplayVideoAds(Platform.AwardType.Adrenaline, false);
	}
	
	/// <summary>
	/// Selects the aid tab once, after the end of the frame in which it was started.
	/// </summary>
	IEnumerator ClickSupplyBtn()
	{
		yield return new WaitForEndOfFrame();
		OnAidBtnClick(null);
	}
	
	void OnAidBtnClick(ButtonBase btnBase = null)
	{
		shopManagerScript.OnLabelChange(ShopLabelManager.LabelType.Aid);
		SetLabelBtnState(0);
	}
	void OnSupplyBtnClick(ButtonBase btnBase = null)
	{
		shopManagerScript.OnLabelChange(ShopLabelManager.LabelType.Supply);
		SetLabelBtnState(1);
	}
	
	void OnToolsBtnClick(ButtonBase btnBase)
	{
		shopManagerScript.OnLabelChange(ShopLabelManager.LabelType.Tools);
		SetLabelBtnState(2);
	}
	
	void OnBagBtnClick(ButtonBase btnBase)
	{
		shopManagerScript.OnLabelChange(ShopLabelManager.LabelType.Bag);
		SetLabelBtnState(3);
	}
	
	
	void OnCrossBtnClick(ButtonBase BtnBase)
	{
		 UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Shop);
	}
	
	void CheckEquipedTool()
	{
		// Checks tool types 1 to 5. An equipped type with no stock left that is not marked used
		// makes the type seven values higher equipped instead, so type 2 switches to type 9.
		for(int i = 1; i < 6; ++i)
		{
			DataManager.ShopToolType type = (DataManager.ShopToolType)i;
			if(DataManager.Instance.IsToolEquipped(type))
			{
				if( DataManager.Instance.GetToolNum(type) <= 0 && !DataManager.Instance.IsToolUsed(type) )
				{
					DataManager.Instance.SetToolEquipped( (DataManager.ShopToolType)(i+7) );
				}
			}
		}
	}
	
	/// <summary>
	/// The chosen tab gets depth 4 and the open sprite, the others depth 2 and the closed sprite.
	/// Index 0 is aid, 1 supply, 2 tools and 3 bag; any other index changes nothing.
	/// </summary>
	void SetLabelBtnState(int index)
	{
		string closeStr = "weixuanzhong";
		string openStr = "xuanzhong";
		switch(index)
		{
		case 0:
			{
				aidBtn.depth = 4;
				aidBtn.spriteName = openStr;
				
				supplyBtn.depth = 2;
				supplyBtn.spriteName = closeStr;
				
				toolsBtn.depth = 2;
				toolsBtn.spriteName = closeStr;
				
				bagBtn.depth = 2;
				bagBtn.spriteName = closeStr;
			}
			break;
		case 1:
			{
				supplyBtn.depth = 4;
				supplyBtn.spriteName = openStr;
				
				toolsBtn.depth = 2;
				toolsBtn.spriteName = closeStr;
				
				bagBtn.depth = 2;
				bagBtn.spriteName = closeStr;
				
				aidBtn.depth = 2;
				aidBtn.spriteName = closeStr;
			}
			break;
		case 2:
			{
				supplyBtn.depth = 2;
				supplyBtn.spriteName = closeStr;
				
				toolsBtn.depth = 4;
				toolsBtn.spriteName = openStr;
				
				
				bagBtn.depth = 2;
				bagBtn.spriteName = closeStr;
				
				aidBtn.depth = 2;
				aidBtn.spriteName = closeStr;
			}
			break;
		case 3:
			{
				supplyBtn.depth = 2;
				supplyBtn.spriteName = closeStr;
				
				toolsBtn.depth = 2;
				toolsBtn.spriteName = closeStr;
				
				
				bagBtn.depth = 4;
				bagBtn.spriteName = openStr;
				
				aidBtn.depth = 2;
				aidBtn.spriteName = closeStr;
			}
			break;
		}
	}
}

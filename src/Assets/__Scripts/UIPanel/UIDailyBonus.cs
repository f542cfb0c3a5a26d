/*
 * Shows a seven-slot daily reward panel driven by server time. A check every second compares the
 * server day with DataManager.LastGetBonusDay: when the reward is already taken or the network is
 * down, every slot shows and none is tappable; otherwise the slot at ContinousDailyBonus is
 * enlarged and tappable. Tapping it grants that slot's reward, advances the streak, stores the
 * claim time and locks every slot again. After an outage, checks pause until
 * WaitToGetNewServerTime has requested the server time twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIDailyBonus : UIPanelFunc
{
	public UISprite[] dailyBtnList;
	public BoxCollider[] boxColliderList;
    public TweenColor noNetWork;
	public GameObject crossBtn;
	public TweenScale[] tweenScaleList;
	public UIAtlas onTableAtlas;
	public UIAtlas mainTableAtlas;
	
	private List<ButtonBase> dailyBtnBaseList;
	
	/// <summary>
	/// Slots 0, 1 and 4 give cash and 3 and 5 energy; slots 2 and 6 give tools and never read this
	/// array.
	/// </summary>
	private int[] dailyRewardVal = new int[]{200,2000,500,3,1200,5,2500};
	/// <summary>
	/// hasNoNetwork blocks claims while offline; canGetServerTime stays false from an outage until
	/// the delayed server-time requests finish.
	/// </summary>
	private bool hasNoNetwork = false;
	private bool canGetServerTime = true;
	
	protected override void PanelStart()
    {
        if(DataManager.Instance.IsFirstBackMainTable)
        {
            DataManager.Instance.IsFirstBackMainTable = false;
        }
        InitAllButton();
        StartTweenScale(0.2f,null);
        // UpdateDailyBtnState runs at once and then every second.
        InvokeRepeating("UpdateDailyBtnState", 0f, 1f);
    }
	
	void OnDestroy ()
	{
		if(DataManager.Instance.showSale)
		{
			DataManager.Instance.showSale=false;
		}
	}
	
	private void OnCrossBtnClick(ButtonBase btnBase)
	{
		UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.DailyBonus);
	}
	
	private void OnDailyBtnClick(ButtonBase btnBase)
	{
		// Claims are refused offline, and until UpdateDailyBtnState has cleared a recorded outage.
		if(!Platform.IsNetworkAccess()||hasNoNetwork)
			return;
		Platform.Flurry_DailyBonus(btnBase.index+1);
		
		// Only the slot at ContinousDailyBonus is tappable, so setting the streak to the slot + 1
		// advances it by one.
		DataManager.Instance.ContinousDailyBonus=btnBase.index+1;
		DataManager.Instance.LastGetBonusDay=DataManager.TimeSec.ServerTime;

		// Marks every slot claimed and disables all colliders, so a second tap cannot claim again.
		SetDailyBonusState(true);
		
		// Pops the claimed slot's mark from 1.5 times down to normal size in 0.1 s.
		tweenScaleList[btnBase.index].from=Vector3.one*1.5f;
		tweenScaleList[btnBase.index].to=Vector3.one;
		tweenScaleList[btnBase.index].duration=0.1f;
		tweenScaleList[btnBase.index].ResetToBeginning();
		tweenScaleList[btnBase.index].PlayForward();
		
		if(btnBase.index==2)
		{
			DataManager.Instance.SetToolNum(DataManager.ShopToolType.Knife,3);
			AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Energy);
		}
		else if(btnBase.index==6)
		{
			DataManager.Instance.SetToolNum(DataManager.ShopToolType.NeedleB,3);
			AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Energy);
		}
		else if(btnBase.index==0||btnBase.index==1||btnBase.index==4)
		{
			DataManager.Instance.CashNum+=dailyRewardVal[btnBase.index];
			AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Cash);
		}
		else
		{
			DataManager.Instance.EnergyNum+=dailyRewardVal[btnBase.index];
			AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Energy);
		}
	}
	
	protected override void InitAllButton ()
	{
        noNetWork.gameObject.active = false;
		dailyBtnBaseList = new List<ButtonBase>();
		ButtonBase singleButton = UIPanelFunc.InitSingleButton(crossBtn);
		singleButton.OnClick = OnCrossBtnClick;
		singleButton.Init();
		
		for(int i=0; i<dailyBtnList.Length; i++)
		{
			singleButton=UIPanelFunc.InitSingleButton(dailyBtnList[i].gameObject);
			singleButton.OnClick=OnDailyBtnClick;
            // The slot number lets OnDailyBtnClick pick the reward.
            singleButton.index=i;
			singleButton.Init();
			dailyBtnBaseList.Add(singleButton);	
		}
	}
	
	/// <summary>
	/// With isCurDay every slot is small and untappable, claimed below the streak count; otherwise
	/// the slot at the streak count is the larger 96-pixel one from onTableAtlas and the only
	/// tappable one. Each array needs at least seven entries.
	/// </summary>
	private void SetDailyBonusState(bool isCurDay)
	{
		if(isCurDay)
		{
			int curDailyBonus=DataManager.Instance.ContinousDailyBonus;
			for(int i=0;i<7;i++)
			{
				dailyBtnList[i].atlas=mainTableAtlas;
				if(i < curDailyBonus)
				{
					dailyBtnList[i].spriteName="yilingqu";
				}
				else
				{
					dailyBtnList[i].spriteName="weilingqu";
				}
				
				dailyBtnList[i].height=86;
				dailyBtnList[i].width=86;
				
				tweenScaleList[i].gameObject.active = i<curDailyBonus;
				boxColliderList[i].enabled = false;
			}
		}
		else
		{
			for(int i=0;i<7;i++)
			{
				if(i<DataManager.Instance.ContinousDailyBonus)
				{
					dailyBtnList[i].atlas=mainTableAtlas;
					dailyBtnList[i].spriteName="yilingqu";
					dailyBtnList[i].height=86;
					dailyBtnList[i].width=86;
					boxColliderList[i].enabled=false;
				}
				else if(i == DataManager.Instance.ContinousDailyBonus)
				{
					dailyBtnList[i].atlas=onTableAtlas;
					dailyBtnList[i].spriteName="dangtianlingqu";
					dailyBtnList[i].height=96;
					dailyBtnList[i].width=96;
					boxColliderList[i].enabled=true;
				}
				else
				{
					dailyBtnList[i].atlas=mainTableAtlas;
					dailyBtnList[i].spriteName="weilingqu";
					dailyBtnList[i].height=86;
					dailyBtnList[i].width=86;
					boxColliderList[i].enabled=false;
				}
				tweenScaleList[i].gameObject.active = i<DataManager.Instance.ContinousDailyBonus;
			}
		}
	}
	
	private void UpdateDailyBtnState()
	{
		// A negative server time counts as no network: the notice shows and every slot is
		// untappable.
		if(!Platform.IsNetworkAccess()||Platform.GetServerTime()<0)
		{
            noNetWork.gameObject.active = true;
			SetDailyBonusState(true);
			hasNoNetwork=true;
			canGetServerTime=false;
			return;
		}
		else
		{
			if(hasNoNetwork)
			{
				hasNoNetwork=false;
				StartCoroutine(WaitToGetNewServerTime());
			}
		}
		
		// Waits here until WaitToGetNewServerTime sets the flag again.
		if(!canGetServerTime)
			return;
		
		noNetWork.gameObject.active = false;
		// Days between the current server day and LastGetBonusDay; 0 means today's reward is
		// already taken.
		long totalDay = DataManager.TimeSec.ServerTime/DataManager.SecOfOneDay;
		int nDay = (int)(totalDay - DataManager.Instance.LastGetBonusDay);
		
		// After all seven slots are claimed, the streak restarts at slot 0.
		if(DataManager.Instance.ContinousDailyBonus==7)
		{
			DataManager.Instance.ContinousDailyBonus=0;
		}
		SetDailyBonusState(nDay==0);
	}
	
	private IEnumerator WaitToGetNewServerTime()
	{
		Platform.GetServerTime();
		yield return new WaitForSeconds(1f);
		Platform.GetServerTime();
		yield return new WaitForSeconds(1f);
		canGetServerTime=true;
	}
}

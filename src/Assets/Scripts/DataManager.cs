/*
 * Keeps the player's saved state in PlayerPrefs and loads the game's level tables from text
 * resources, as a MonoBehaviour reached through the static Instance. Awake runs InitData, which
 * reads every saved key or, if a key is missing, writes a default through the matching property.
 * Start then parses the level-type and expert-step resources, so levelTypeList and expertStepDict
 * stay null until Start has run. Almost every property setter writes its key and calls
 * PlayerPrefs.Save right away. Energy and cash changes also raise an event with the old value, and
 * several setters notify UIPlaying when it exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 关卡相关数据存取
/// </summary>
public class DataManager : MonoBehaviour {
    public static DataManager Instance;

	private const int ShopToolNum = 2;			// 含内部道具在内的道具数 (Index=6-9 为内购道具)
    public const int EnergyInterval = 600;      // （秒）水滴恢复间隔
    public const int MaxEnergyNum = 8;          // 水滴数上限
    public const int SingleSaleTime = 48*3600;  // (秒) 单次打折时间

	public const int SecOfOneMinute = 60;
    public const int SecOfOneDay = 86400;		// 秒
	/// <summary>
	/// Static and shared by every instance. It holds seconds from TimeSec.LocalTime, and TimeSec
	/// subtracts it to get the time elapsed since the first launch.
	/// </summary>
	public static long FirstStartTime;          // （秒）初次运行游戏时间
    int saleTime;								// (秒) 剩余打折总时间
    public bool showSale;
    public bool isShowSBConfirm;

    long lastGiveEnergyTime;					// (秒) 上次领取体力时间点
    int energyNum;							    // 当前拥有体力数

	int cashNum;                                // 当前拥有金钱数

    public delegate void OnValueChange(float startVal);
    public event OnValueChange OnEnergyChange;	// 体力值变化时回调
    public event OnValueChange OnCashChange;	// 现金值变化时回调

    /// <summary>
    /// (秒) 剩余打折时间
    /// </summary>
    public int SaleTime {
        // The stored value is checked against TimeSec.LocalTimeSpan in SaleTimeOver, so it works
        // as a count of seconds after the first launch, not a countdown that shrinks.
        get { return saleTime; }
        set {
            saleTime = value;
            PlayerPrefs.SetInt("SaleTime", saleTime);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// (秒) 体力领取时间
    /// </summary>
	public long LastGiveEnergyTime{
		get { return lastGiveEnergyTime; }
		set {
            lastGiveEnergyTime = value;
			// Saved as a string because a long can't go into PlayerPrefs.SetInt; InitData parses
			// it back with Int64.Parse.
			PlayerPrefs.SetString("LastGiveEnergyTime", lastGiveEnergyTime.ToString());
			PlayerPrefs.Save();
		}
	}

    /// <summary>
    /// 体力水滴数量
    /// </summary>
    public int EnergyNum
    {
        get { return energyNum; }
        set
        {  
            int oldEnergyNum = energyNum;
            // Any negative value is stored as 0, so taking away more energy than the player has
            // leaves 0 rather than a debt.
            energyNum = Mathf.Clamp(value, 0, Int32.MaxValue);
            PlayerPrefs.SetInt("EnergyNum", energyNum);
            PlayerPrefs.Save();

            // Runs after the new value is saved and passes the previous value. Handlers can read
            // EnergyNum to get the new value and compare the two.
            if (OnEnergyChange != null)
                OnEnergyChange(oldEnergyNum);
        }
    }

    /// <summary>
    /// 现金数量
    /// </summary>
    public int CashNum
    {
        get { return cashNum; }
        set
        {
            int oldCashNum = cashNum;
            // Same clamping as EnergyNum: a negative result is saved as 0.
            cashNum = Mathf.Clamp(value, 0, Int32.MaxValue);
            PlayerPrefs.SetInt("CashNum", cashNum);
            PlayerPrefs.Save();

            if (OnCashChange != null)
                OnCashChange(oldCashNum);
        }
    }

    /// <summary>
    /// With the default SaleTime of 48*3600*6 = 1,036,800 seconds, this turns true once twelve days
    /// have passed since FirstStartTime.
    /// </summary>
    public bool SaleTimeOver { get { return TimeSec.LocalTimeSpan >= SaleTime; } }

    long lastGetBonusDay;						// 上次领取奖励的时间（天）
    /// <summary>
    /// 上次领取奖励的时间
    /// </summary>
    public long LastGetBonusDay
    {
        get { return lastGetBonusDay; }
        set
        {
            // The setter takes seconds but stores a day number, while the getter returns that day
            // number. For example, assigning 172800 stores 2. Assigning TimeSec.LocalTime stores
            // the same number as TimeSec.Today.
            lastGetBonusDay = value / SecOfOneDay;
            PlayerPrefs.SetString("LastGetBonusDay", lastGetBonusDay.ToString());
            PlayerPrefs.Save();
        }
    }

    int continousDailyBonus;					// 累计签到几天（取余7）
    /// <summary>
    /// 当前签到进度
    /// </summary>
	public int ContinousDailyBonus{
		get { return continousDailyBonus; }
		set { 
            continousDailyBonus = value;
            // Values 0 through 7 are kept, but 8 or more wraps to 0, so assigning 8 after day 7
            // starts a new cycle.
            if (continousDailyBonus > 7)
            {
                continousDailyBonus = 0;
            }
			PlayerPrefs.SetInt("ContinousDailyBonus", continousDailyBonus);
			PlayerPrefs.Save();
		}
    }

    void Awake() 
	{
		// Only the first instance becomes Instance, but InitData still runs on every instance that
		// wakes.
		if (Instance == null) 
		{
			Instance = this;
		}
		InitData();
	}

    /// <summary>
    /// 获取某关卡星数
    /// </summary>
    /// <param name="levelIndex"></param>
    /// <returns></returns>
    public int GetLevelStar(int levelIndex)
    {
        // Levels without a saved key count as 0 stars. Negative indices give keys such as
        // "LevelStar-4".
        string key = "LevelStar" + levelIndex.ToString();
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 设置某关卡星数
    /// </summary>
    /// <param name="levelIndex"></param>
    /// <param name="starNum"></param>
    public void SetLevelStar(int levelIndex, int starNum)
    {
        // Clamped to 0..3 and always written, so a worse result replaces a better one unless the
        // caller checks first.
        starNum = Mathf.Clamp(starNum, 0, 3);
        string key = "LevelStar" + levelIndex.ToString();
        PlayerPrefs.SetInt(key, starNum);
        PlayerPrefs.Save();
    }

	int unlockLevel;
	/// <summary>
	/// 储存解锁整体信息，以0xABCDE的形式，其中ABCDE为5-bit 16进制数；用已知数据还原未知数据。
	/// A 解锁教学关卡（00001表示已解锁）
	/// B 解锁生命征程（00001表示已解锁）
	/// C 24小时关卡解锁的奇偶状态（00001表示已解锁第一个24小时关）
	/// D 48小时关卡解锁的奇偶状态（00001表示已解锁第一个48小时关） 
	/// E 取值0-4，标志第二轮24小时关的解锁状态 
	/// </summary>
	int UnlockLevel {
		get {
			return unlockLevel;
		}
		set {
			// Persisted at once. InitData seeds 0x00040 when the key is missing.
			unlockLevel = value;
			PlayerPrefs.SetInt("UnlockLevel", unlockLevel);
			PlayerPrefs.Save();	
		}
	}

    void Start()
    {
        // Runs after every Awake. OperationCompletenum reads levelTypeList, so its category
        // counting needs this step to have run first.
        ParseLevelTypeText();
        ParseExpertDict();
    }

    /// <summary>
	/// 初始化程序数据文件
	/// </summary>
	void InitData(){
        showSale = false;
        // Writes 0 only when the key is missing, so any stored value is left as it is.
        if (!PlayerPrefs.HasKey("Unlock-4"))
        {
            PlayerPrefs.SetInt("Unlock-4", 0);
        }
        if (PlayerPrefs.HasKey("StartTime"))
        {
            // Int64.Parse throws if the stored string is not a number.
            FirstStartTime = Int64.Parse(PlayerPrefs.GetString("StartTime"));
        }
        else
        {
            FirstStartTime = TimeSec.LocalTime;
            PlayerPrefs.SetString("StartTime", FirstStartTime.ToString());
        }

		//////////////////////////////人品值/////////////////////////////////

        if (PlayerPrefs.HasKey("LastGiveEnergyTime")) 
		{
			// Existing keys are read into the backing field, which skips saving and events.
			// Missing keys go through the property so the default is saved.
			lastGiveEnergyTime = Int64.Parse(PlayerPrefs.GetString("LastGiveEnergyTime"));
        } 
		else 
		{
            LastGiveEnergyTime = TimeSec.LocalTime;
		}
        
		if (PlayerPrefs.HasKey("EnergyNum")) 
		{
            energyNum = PlayerPrefs.GetInt("EnergyNum");
		}
        else
        {
            // A first run starts with MaxEnergyNum (8) energy. Because this goes through the
            // property, OnEnergyChange fires for any handler already attached.
            EnergyNum = MaxEnergyNum;
        }

        if (PlayerPrefs.HasKey("CashNum"))
        {
            cashNum = PlayerPrefs.GetInt("CashNum");
        }
        else
        {
            CashNum = 0;
        }

        if (PlayerPrefs.HasKey("LastGetBonusDay"))
        {
            lastGetBonusDay = Int64.Parse(PlayerPrefs.GetString("LastGetBonusDay"));
        }
        else
        {
            LastGetBonusDay = 0;
        }

        if (PlayerPrefs.HasKey("ContinousDailyBonus"))
        {
            continousDailyBonus = PlayerPrefs.GetInt("ContinousDailyBonus");
        }
        else
        {
            ContinousDailyBonus = 0;
        }

		if (PlayerPrefs.HasKey("UnlockLevel")) {
            unlockLevel = PlayerPrefs.GetInt("UnlockLevel");
        } else {
			UnlockLevel = 0x00040;
		}
        if (PlayerPrefs.HasKey("TotalOperationNum"))
        {
            totalOperationNum = PlayerPrefs.GetInt("TotalOperationNum");
        }
        else
        {
            TotalOperationNum = 0;
        }
        if (PlayerPrefs.HasKey("OperationCompleteNum"))
        {
            operationCompleteNum = PlayerPrefs.GetInt("OperationCompleteNum");
        }
        else
        {
            // Going through this property also runs its setter's daily counting, so
            // TodayCompleteNum is incremented here as well.
            OperationCompletenum = 0;
        }
        if (PlayerPrefs.HasKey("DeathNum"))
        {
            deathNum = PlayerPrefs.GetInt("DeathNum");
        }
        else
        {
            DeathNum = 0;
        }
        if (PlayerPrefs.HasKey("RescueNum"))
        {
            rescueNum = PlayerPrefs.GetInt("RescueNum");
        }
        else
        {
            RescueNum = 0;
        }
        if (PlayerPrefs.HasKey("CTNumber"))
        {
            ctNum = PlayerPrefs.GetInt("CTNumber");
        }
        else
        {
            CTNumber = 0;
        }
        if (PlayerPrefs.HasKey("TotalOnlineTime"))
        {
            totalOnlineTime = PlayerPrefs.GetInt("TotalOnlineTime");
        }
        else
        {
            TotalOnlineTime = 0;
        }
        if (PlayerPrefs.HasKey("Notification"))
        {
            // Booleans are stored as 1 or 0, and any other stored number reads as false.
            notification = PlayerPrefs.GetInt("Notification") == 1;
        }
        else
        {
            Notification = true;
        }
        if (PlayerPrefs.HasKey("InfinityTool"))
        {
            infinityTool = PlayerPrefs.GetInt("InfinityTool");
        }
        else
        {
            // Only the field is reset, so no InfinityTool key is written until SetToolInfinity
            // runs.
            infinityTool = 0;
        }
        if (PlayerPrefs.HasKey("IsFirstPlay"))
        {
            // Only the key's presence matters. The IsFirstPlay setter writes the key only for
            // false, so the flag stays true across launches until false is assigned.
            IsFirstPlay = false;
        }
        else
        {
            IsFirstPlay = true;
        }
        if (PlayerPrefs.HasKey("SaleTime"))
        {
			saleTime = PlayerPrefs.GetInt("SaleTime");
        }
        else
        {
            // Six single-sale periods: 6 * 172800 = 1,036,800 seconds after the first launch.
            SaleTime = SingleSaleTime * 6;
		}
		GetUnlockStarNumList();


        // These flags depend only on whether the key exists; the stored 0 is never read.
        // IsFirstBackMainTable and IsFirstBuyShopTool are inverted, so they are true until their
        // key has been written.
        hasShowChuChanTutorial = PlayerPrefs.HasKey("HasShowChuChanTutorial");
        hasShowAdrenalineTutorial = PlayerPrefs.HasKey("HasShowAdrenalineTutorial");
        hasShowSuperStypicTutorial = PlayerPrefs.HasKey("HasShowSuperStypic");
        hasShowExpertTutorial = PlayerPrefs.HasKey("HasShowExpertTutorial");
        hasShowBloodBagTutorial = PlayerPrefs.HasKey("HasShowBloodBagTutorial");
        hasShowRating = PlayerPrefs.HasKey("ShowRating");
        hasShowChangePageTutorial = PlayerPrefs.HasKey("HasShowChangePageTutorial");
        hasSeenShop = PlayerPrefs.HasKey(HasSeenShopStr);
        isFirstBackMainTable = !PlayerPrefs.HasKey("IsFirstBackMainTable");
        hasShowAdrenalExiseTutorial = PlayerPrefs.HasKey("HasShowAdrenalExiseTutorial");
        hasUsedAED = PlayerPrefs.HasKey("HasUsedAED");
        hasUsedAdrenaline = PlayerPrefs.HasKey("HasUsedAdrenaline");
        isFirstBuyShopTool = !PlayerPrefs.HasKey("IsFirstBuyShopTool");

        // Must run after the counters above, because it either reloads or zeroes the nine daily
        // keys.
        InitialTodayData();
		GetBleedingAndTimeList();
		// Not persisted, so it is true at the start of every launch.
		isFirstIn = true;



        if (PlayerPrefs.HasKey("EquippedTool"))
        {
            equippedTool = PlayerPrefs.GetInt("EquippedTool");
        }
        else
        {
            // The default sets bits 6 to 10, 64+128+256+512+1024 = 1984. Under IsToolEquipped,
            // those bits are LowKnife through LowBandage, so the basic tools 1 to 5 start
            // unequipped. This default isn't saved until SetToolEquipped runs.
            equippedTool = 0;
            for (int i = 6; i < 11; i++)
            {
                equippedTool |= 1 << i;
            }
        }

        // Every launch turns any stored AED count into cash and empties it. For example, 3 AED add
        // 6000 cash, then SetToolNum(AED, -3) leaves 0.
        int aedNum = GetToolNum(ShopToolType.AED);
        if (aedNum > 0)
        {
            CashNum += aedNum * 2000;
            SetToolNum(ShopToolType.AED, -aedNum);
        }

        PlayerPrefs.Save();
        // Assigning false skips the UIPlaying refresh that a true value triggers.
        isShopToolNumDirty = false;
	}

    /// <summary>
    /// 缺省所有道具都装备
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool IsToolEquipped(DataManager.ShopToolType type)
    {
        // Maps a tool type to a bit of equippedTool. Types 1 to 5 use bits 1 to 5, ElecSaw (6) and
        // Drill (7) always report false, and types above 7 use bit type-2, so LowKnife (8) is bit
        // 6 and LowBandage (12) is bit 10.
        int iType = (int)type;

        if (iType < 6)
            return (((1 << iType) & equippedTool) != 0);
        else if (iType > 7)
            return (((1 << (iType - 2)) & equippedTool) != 0);
        else
            return false;
    }

    /// <summary>
    /// 装备了此道具 (互斥) 同时取消与之互斥的道具
    /// </summary>
    /// <param name="type"></param>
    public void SetToolEquipped(DataManager.ShopToolType type)
    {
        // Equipping one tool of a pair unequips the other. A basic type t sets bit t and clears
        // bit t+5. A Low type sets bit type-2 and clears the bit five below it. For example,
        // LowSpray (11) sets bit 9 and clears bit 4 (Spray). ElecSaw and Drill are ignored.
        int iType = (int)type;
        if (iType > 5 && iType <= 7)
            return;
        int iNotEq = iType + 5;
        if (iType > 7)
        {
            iType -= 2;
            iNotEq = iType - 5;
        }
        equippedTool |= 1 << iType;
        equippedTool &= ~(1 << iNotEq);
        PlayerPrefs.SetInt("EquippedTool", equippedTool);
        PlayerPrefs.Save();
    }

    bool isFirstPlay;
    public bool IsFirstPlay
    {
        get { return isFirstPlay; }
        set
        {
            isFirstPlay = value;
            // Only false is persisted; assigning true changes the field for this session only.
            if (!isFirstPlay)
            {
                PlayerPrefs.SetInt("IsFirstPlay", 0);
                PlayerPrefs.Save();
            }
        }
    }

    int totalOperationNum;
    public int TotalOperationNum
    {
        get { return totalOperationNum; }
        set
        {
            totalOperationNum = value;
            PlayerPrefs.SetInt("TotalOperationNum", totalOperationNum);
            PlayerPrefs.Save();
        }
    }
    int operationCompleteNum;
    public int OperationCompletenum
    {
        get { return operationCompleteNum; }
        set
        {
            operationCompleteNum = value;
            // Category counting is skipped when curLevelIndex is negative or no UIPlaying instance
            // exists. In either case only TodayCompleteNum and the total change.
            if (curLevelIndex >= 0 && UIPlaying.Instance != null)
            {
                int type = -1;

				// Every fourth level (index % 4 == 3) counts as type 4, so each block of four
				// levels has only three entries in levelTypeList. For example, index 5 reads
				// levelTypeList[(5/4)*3 + 5%4] = levelTypeList[4], and index 7 is type 4.
				if (curLevelIndex % 4 == 3) {
					type = 4;
				} else {
					int typeIndex = (curLevelIndex / 4) * 3 + curLevelIndex % 4;
					type = levelTypeList [typeIndex];
				} 

                // Types 1 to 3 increment one daily counter each. Type 4 also increments RescueNum,
                // and any other value counts in no category.
                switch (type)
                {
                    case 1:
                        TodayHospital++;
                        break;
                    case 2:
                        TodayElevator++;
                        break;
                    case 3:
                        TodayAmbulance++;
                        break;
                    case 4:
                        TodayBattleField++;
                        RescueNum++;
                        break;
                }
            }
            // Every assignment adds one completion today, whatever value is assigned, so callers
            // are expected to assign an incremented count.
            TodayCompleteNum++;
            PlayerPrefs.SetInt("OperationCompleteNum", operationCompleteNum);
            PlayerPrefs.Save();
        }
    }

    bool isFirstBackMainTable;
    public bool IsFirstBackMainTable
    {
        get { return isFirstBackMainTable; }
        set
        {
            // The key is written only on the change from true to false. After that, InitData reads
            // false on each launch, even if true is assigned later in a session.
            if (!value && isFirstBackMainTable)
            {
                PlayerPrefs.SetInt("IsFirstBackMainTable", 0);
                PlayerPrefs.Save();
            }
            isFirstBackMainTable = value;


        }
    }
    int deathNum;
    public int DeathNum
    {
        get { return deathNum; }
        set
        {
            deathNum = value;
            PlayerPrefs.SetInt("DeathNum", deathNum);
            PlayerPrefs.Save();
        }
    }
    int rescueNum;
    public int RescueNum
    {
        get { return rescueNum; }
        set
        {
            rescueNum = value;
            PlayerPrefs.SetInt("RescueNum", rescueNum);
            PlayerPrefs.Save();

        }
    }

    int todayCompleteNum;
    public int TodayCompleteNum
    {
        get { return todayCompleteNum; }
        set
        {
            todayCompleteNum = value;
            PlayerPrefs.SetInt("TodayCompleteNum", todayCompleteNum);
            PlayerPrefs.Save();
        }
    }
    int todayFailNum;
    public int TodayFailNum
    {
        get { return todayFailNum; }
        set
        {
            todayFailNum = value;
            PlayerPrefs.SetInt("TodayFailNum", todayFailNum);
            PlayerPrefs.Save();
        }
    }
    int todayCTNum;
    public int TodayCTNum
    {
        get { return todayCTNum; }
        set
        {
            todayCTNum = value;
            PlayerPrefs.SetInt("TodayCTNum", todayCTNum);
            PlayerPrefs.Save();
        }
    }
    int todayChuChanNum;
    public int TodayChuChanNum
    {
        get { return todayChuChanNum; }
        set
        {
            todayChuChanNum = value;
            PlayerPrefs.SetInt("TodayChuChanNum", todayChuChanNum);
            PlayerPrefs.Save();
        }
    }

    int todayHospital;
    public int TodayHospital
    {
        get { return todayHospital; }
        set
        {
            todayHospital = value;
            PlayerPrefs.SetInt("TodayHospital", todayHospital);
            PlayerPrefs.Save();
        }
    }
    int todayElevator;
    public int TodayElevator
    {
        get { return todayElevator; }
        set
        {
            todayElevator = value;
            PlayerPrefs.SetInt("TodayElevator", todayElevator);
            PlayerPrefs.Save();
        }
    }
    int todayAmbulance;
    public int TodayAmbulance
    {
        get { return todayAmbulance; }
        set
        {
            todayAmbulance = value;
            PlayerPrefs.SetInt("TodayAmbulance", todayAmbulance);
            PlayerPrefs.Save();
        }
    }
    int todayBattleField;
    public int TodayBattleField
    {
        get { return todayBattleField; }
        set
        {
            todayBattleField = value;
            PlayerPrefs.SetInt("TodayBattleField", todayBattleField);
            PlayerPrefs.Save();
        }
    }
    int ctNum;
    public int CTNumber
    {
        get { return ctNum; }
        set
        {
            ctNum = value;
            PlayerPrefs.SetInt("CTNumber", ctNum);
            PlayerPrefs.Save();
        }
    }
    int lowHealthFinish;
    public int LowHealthFinish
    {
        get { return lowHealthFinish; }
        set
        {
            lowHealthFinish = value;
            PlayerPrefs.SetInt("LowHealthFinish", lowHealthFinish);
            PlayerPrefs.Save();
        }
    }
    int totalOnlineTime;
    public int TotalOnlineTime 
    {
        get { return totalOnlineTime; }
        set
        {
            totalOnlineTime = value;
            PlayerPrefs.SetInt("TotalOnlineTime", totalOnlineTime);
            PlayerPrefs.Save();
        }
    }
    void InitialTodayData()
    {
        // The TodayBattleField key marks that daily data exists. When it is missing, all nine
        // daily keys are written as zero.
        if (!PlayerPrefs.HasKey("TodayBattleField"))
        {
            ClearTodayData();
        }
        else 
        {
            todayCompleteNum = PlayerPrefs.GetInt("TodayCompleteNum");
            todayFailNum = PlayerPrefs.GetInt("TodayFailNum");
            todayCTNum = PlayerPrefs.GetInt("TodayCTNum");
            todayChuChanNum = PlayerPrefs.GetInt("TodayChuChanNum");
            todayHospital = PlayerPrefs.GetInt("TodayHospital");
            todayElevator = PlayerPrefs.GetInt("TodayElevator");
            todayAmbulance = PlayerPrefs.GetInt("TodayAmbulance");
            todayBattleField = PlayerPrefs.GetInt("TodayBattleField");
            lowHealthFinish = PlayerPrefs.GetInt("LowHealthFinish");
        }
    }

    /// <summary>
    /// 每天中午12点清空todayData数据
    /// </summary>
    public void ClearTodayData()
    {
        // Each assignment goes through its setter, so this makes nine separate writes and saves.
        TodayCompleteNum = 0;
        TodayFailNum = 0;
        TodayCTNum = 0;
        TodayChuChanNum = 0;
        TodayHospital = 0;
        TodayElevator = 0;
        TodayAmbulance = 0;
        TodayBattleField = 0;
        LowHealthFinish = 0;
    }




	public const int totalHealth = 4000;

	private const string HasSeenShopStr = "HasSeenShop";





    //道具掉落
    public enum ShopToolType
    {
		/// <summary>
		/// These numbers go into PlayerPrefs keys ("ShopToolType" + value) and serve as bit
		/// positions in infinityTool and toolsUsed, so renumbering changes how saved data is read.
		/// NeedleB, SuperStyptic and Expert take 15, 16 and 17.
		/// </summary>
		Knife = 1,
		NeedleA = 2,
		Tweezers = 3,
		Spray = 4,
		Bandage = 5,
		ElecSaw = 6,
		/// <summary>
		/// 电钻
		/// </summary>
		Drill = 7,
		LowKnife = 8,
		LowSyrine = 9,
		LowTweezers = 10,
		LowSpray = 11,
		LowBandage = 12,
        /// <summary>
        /// 急救包
        /// </summary>
        AED = 13,
        /// <summary>
        /// 备用血包
        /// </summary>
        BloodBag = 14,
        /// <summary>
        /// 二号进针
        /// </summary>
        NeedleB,
        /// <summary>
        /// 超级止血钳
        /// </summary>
        SuperStyptic,
        /// <summary>
        /// 专家系统
        /// </summary>
        Expert,
    }

    public enum EquippedToolType
    {
        Knife = 1,
        Syrine = 2,
        Tweezers = 3,
        Spray = 4,
        Bandage = 5,

        /// <summary>
        /// The Low values 6 to 10 match the equippedTool bits that IsToolEquipped uses for
        /// ShopToolType 8 to 12.
        /// </summary>
        LowKnife = 6,
        LowSyrine = 7,
        LowTweezers = 8,
        LowSpray = 9,
        LowBandage = 10,
    }

    /// <summary>
    /// 获取道具数量，未存储时低级道具缺省为1
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetToolNum(ShopToolType type)
    {
        // A stored count always wins. With no key, ElecSaw and Drill give 0, the Low types 8 to 12
        // give 1, and every other type gives 0.
        string key = "ShopToolType" + (int)type;
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }
        if (type == ShopToolType.Drill || type == ShopToolType.ElecSaw)
        {
            return 0;
        }
        if ((int)type > 7 && (int)type < 13)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// 增减道具数量，低级道具不变
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public void SetToolNum(ShopToolType type, int num)
    {
        // Low types 8 to 12 are never written, so they keep reading 1. For other types, num is
        // added to the current count; it is not an absolute value, and the sum is not clamped.
        if ((int)type > 7 && (int)type < 13)
            return;
        string key = "ShopToolType" + (int)type;
        int curNum = GetToolNum(type);
        PlayerPrefs.SetInt(key, curNum + num);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 返回已装备但数量为0的基础道具
    /// </summary>
    /// <returns></returns>
    public List<ShopToolType> CheckShopToolNum()
    {
        List<ShopToolType> noToolList = new List<ShopToolType>();
        // Checks only the five basic types, Knife (1) through Bandage (5), and lists those that
        // are equipped but have a count of 0.
        for (int i = 0; i < 5; i++)
        {
            ShopToolType type = (ShopToolType)(i + 1);
            if (GetToolNum(type) == 0 && IsToolEquipped(type))
            {
                noToolList.Add(type);
            }
        }
        return noToolList;
    }

    public void SetToolInfinity(ShopToolType type)
    {
        // Sets the type's bit and adds 100 to the current count through SetToolNum. That call has
        // no effect for Low types 8 to 12.
        infinityTool |= 1 << (int)type;
        SetToolNum(type, 100);
        PlayerPrefs.SetInt("InfinityTool", infinityTool);
        PlayerPrefs.Save();
    }

    public bool IsToolInfinity(ShopToolType type)
    {
        return ((infinityTool & (1 << (int)type)) != 0);
    }

    private bool _isToolNumDirty;
    public bool isShopToolNumDirty
    {
        get { return _isToolNumDirty; }
        set
        {
            _isToolNumDirty = value;
            // Only true triggers UpdateAidBtnState; clearing the flag is silent.
            if (value && UIPlaying.Instance != null)
                UIPlaying.Instance.UpdateAidBtnState();
        }
    }

    int infinityTool;
    int equippedTool;
    public int curToolPrice;
    public int curLevelIndex;
    public long milliSecPast;

    public DataManager.ShopToolType curShopToolType;

    public void SetToolUsed(ShopToolType type)
    {
        // Kept only in memory; ResetShopToolUsedState clears it and nothing in this class saves
        // it.
        toolsUsed |= 1 << (int)type;
    }
    public bool IsToolUsed(ShopToolType type)
    {
        return ((toolsUsed & (1 << (int)type)) != 0);
    }
    public void ResetShopToolUsedState()
    {
        toolsUsed = 0;
    }

    public bool finishCTGame = false;
    public bool winCTGame = false;
    public int finalHealth;
    int toolsUsed = 0;

    bool notification;
    /// <summary>
    /// 通知中心开关状态
    /// </summary>
    public bool Notification
    {
        get { return notification; }
        set
        {
            notification = value;
            PlayerPrefs.SetInt("Notification", notification ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    bool hasShowRating;
    /// <summary>
    /// 显示过评论框
    /// </summary>
    public bool HasShowRating
    {
        get { return hasShowRating; }
        set
        {
            if (!hasShowRating && value)
            {
                hasShowRating = value;
                PlayerPrefs.SetInt("ShowRating", 0);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// 判断是不是教学关卡，与提示步骤有关
    /// </summary>
    public bool IsTutorialLevel
    {
        get
        {
            // Tutorial levels are indices 0 to 9 except those where index % 4 == 3, which leaves
            // 0, 1, 2, 4, 5, 6, 8 and 9.
            return curLevelIndex >= 0 && curLevelIndex <= 9 && curLevelIndex % 4 != 3;
        }
    }

    public int leftSaleTime;
    public int curSaleIndex;

    public bool IsLowPerformance
    {
        // SystemInfo reports megabytes. A device can be both low and mid, because a system memory
        // under 350 also satisfies the under-500 check.
        get { return SystemInfo.systemMemorySize < 350 || SystemInfo.graphicsMemorySize < 90; }
    }

    public bool IsMidPerformance
    {
        get { return SystemInfo.systemMemorySize < 500; }
    }

    bool _isKeyStepFinish;
    public bool isKeyStepFinish
    {
        get { return _isKeyStepFinish; }
        set
        {
            _isKeyStepFinish = value;
			// Only a true value updates the playing UI: it shows the sign-name state, hides advice
			// and refreshes the aid button.
			if (value && UIPlaying.Instance != null) {
                UIPlaying.Instance.SetSignNameState(true);
                UIPlaying.Instance.HideAdvice();
				UIPlaying.Instance.UpdateAidBtnState();
			}
        }
    }
    /// <summary>
    /// 是不是第一次玩
    /// </summary>
    public bool isFirstIn;

    bool hasShowExpertTutorial;
    public bool HasShowExpertTutorial
    {
        get { return hasShowExpertTutorial; }
        set
        {
            if (value)
            {
                // Like the other tutorial flags, false is ignored, so once set the flag stays true
                // in memory and in storage.
                hasShowExpertTutorial = true;
                PlayerPrefs.SetInt("HasShowExpertTutorial", 0);
                PlayerPrefs.Save();
            }
        }
    }

    bool hasShowChuChanTutorial;
    public bool HasShowChuChanTutorial
    {
        get { return hasShowChuChanTutorial; }
        set
        {
            if (value)
            {
                hasShowChuChanTutorial = true;
                PlayerPrefs.SetInt("HasShowChuChanTutorial", 0);
                PlayerPrefs.Save();
            }
        }
    }

    bool hasShowBloodBagTutorial;
    public bool HasShowBloodBagTutorial
    {
        get { return hasShowBloodBagTutorial; }
        set
        {
            if (value)
            {
                hasShowBloodBagTutorial = true;
                PlayerPrefs.SetInt("HasShowBloodBagTutorial", 0);
                PlayerPrefs.Save();
            }
        }
    }

    bool hasShowAdrenalineTutorial;
    public bool HasShowAdrenalineTutorial
    {
        get { return hasShowAdrenalineTutorial; }
        set
        {
            if (value)
            {
                hasShowAdrenalineTutorial = true;
                PlayerPrefs.SetInt("HasShowAdrenalineTutorial", 0);
                PlayerPrefs.Save();
            }
        }
    }

    bool hasSeenShop;
    public bool HasSeenShop
    {
        get { return hasSeenShop; }
        set
        {
            if (value)
            {
                hasSeenShop = true;
                PlayerPrefs.SetInt(HasSeenShopStr, 0);
                PlayerPrefs.Save();
            }
        }
    }

    bool hasShowSuperStypicTutorial;
    public bool HasShowSuperStypicTutorial
    {
        get { return hasShowSuperStypicTutorial; }
        set
        {
            if (value)
            {
                hasShowSuperStypicTutorial = true;
                PlayerPrefs.SetInt("HasShowSuperStypic", 0);
                PlayerPrefs.Save();
            }
        }
    }

    public int TotalStarNum
    {
        get
        {
            int starNum = 0;
            // Adds the stars of levels -4 through 63, 68 indices in all; levels without a key add
            // 0.
            for (int i = -4; i < 64; i++)
            {
                starNum += GetLevelStar(i);
            }
            return starNum;
        }
    }

    public int[] levelTypeList;  // 存放关卡类型
    void ParseLevelTypeText()
    {
        // The array has a fixed size of 48. The resource may have at most 48 lines, and every line
        // must parse as an int, because an empty trailing line makes int.Parse throw.
        levelTypeList = new int[48];
        TextAsset text = Resources.Load("ScenceIndex") as TextAsset;
        string[] alltext = text.text.Split('\n');
        for (int i = 0; i < alltext.Length; i++)
        {
            levelTypeList[i] = int.Parse(alltext[i]);
        }
    }

	bool hasShowChangePageTutorial;
    public bool HasShowChangePageTutorial
    {
        get { return hasShowChangePageTutorial; }
        set
        {
            // Unlike the other tutorial flags, assigning false changes the in-memory flag. The key
            // stays, however, so the next launch reads true again.
            if (value)
            {
                PlayerPrefs.SetInt("HasShowChangePageTutorial", 0);
                PlayerPrefs.Save();
            }
            hasShowChangePageTutorial = value;
        }
    }

	public bool gotoNextStage = false;
	public List<int> unlockStarNumList;
	/// <summary>
	/// 不分页时，0..21对应关卡-4..17
	/// </summary>
	void GetUnlockStarNumList(){
		// The existing list is reused and cleared, so references held elsewhere see the reloaded
		// values.
		if(unlockStarNumList == null)
			unlockStarNumList = new List<int>();
		else
			unlockStarNumList.Clear();

		TextAsset text = Resources.Load("StarNumToUnlock") as TextAsset;
		string[] lines = text.text.Split('\n');
		for (int i = 0; i < lines.Length; i++){
			// Each line of StarNumToUnlock must be an integer; a blank line throws.
			unlockStarNumList.Add(int.Parse(lines[i]));
		}
		lines = null;
		text = null;
	}

	bool hasShowAdrenalExiseTutorial;
	public bool HasShowAdrenalExiseTutorial{
		get{return hasShowAdrenalExiseTutorial;}
		set{
			if(value){
				hasShowAdrenalExiseTutorial = true;
				PlayerPrefs.SetInt("HasShowAdrenalExiseTutorial", 0);
				PlayerPrefs.Save();
			}
		}
	}
	public List<int> levelBleedingList;
	public List<int> levelTimeList;
	/// <summary>
	/// 获取每个关卡的时间和失血量
	/// </summary>
	void GetBleedingAndTimeList(){
		// Both lists are cleared or created before loading, so calling this again doesn't add
		// duplicate entries.
		if(levelBleedingList == null)
			levelBleedingList = new List<int>();
		else
			levelBleedingList.Clear();
		if(levelTimeList == null)
			levelTimeList = new List<int>();
		else
			levelTimeList.Clear();
		TextAsset text = Resources.Load("LevelTime") as TextAsset;
		string[] lines = text.text.Split('\n');
		for (int i = 0; i < lines.Length; i++){
			// Line i of LevelTime and line i of LevelBleeding describe the same level, so the two
			// resources need the same line order.
			levelTimeList.Add(int.Parse(lines[i]));
		}

		text = Resources.Load("LevelBleeding") as TextAsset;
		lines = text.text.Split('\n');
		for (int i = 0; i < lines.Length; i++){
			levelBleedingList.Add(int.Parse (lines[i]));
		}

		text = null;
		lines = null;
	}

	bool hasUsedAdrenaline;
	public bool HasUsedAdrenaline{
		get{return hasUsedAdrenaline;}
		set{
			if(value){
				hasUsedAdrenaline = true;
				PlayerPrefs.SetInt("HasUsedAdrenaline", 0);
				PlayerPrefs.Save();
			}
		}
	}
	bool hasUsedAED;
	public bool HasUsedAED{
		get{return hasUsedAED;}
		set{
			if(value){
				hasUsedAED = true;
				PlayerPrefs.SetInt("HasUsedAED", 0);
				PlayerPrefs.Save();
			}
		}
	}

	public string patientName;
	public string patientSex;
	public string descriptionStr;
	public string operationStr;

    public SingleLevel singleLevel;

    bool _canDropNew;
    public bool canDropNewOrgan
    {
        get { return _canDropNew; }
        set
        {
            _canDropNew = value;
			// Only true resets the playing UI, turning off expert mode and hiding advice.
			if(value == true && UIPlaying.Instance != null){
				UIPlaying.Instance.isUsingExpert = false;
				UIPlaying.Instance.HideAdvice();
			}
        }
    }

    public int knifeTimes;
    public bool knifeTimesValid;


    public GameObject bagBtn;
    public GameObject equipBtn;

	public struct TimeSec
	{
		public static long ServerTime
		{
			get { return Platform.GetServerTime(); }
		}

		public static long LocalTime
		{
			// DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole seconds of local
			// time since DateTime's zero point. Changing the device clock shifts every value built
			// on it.
			get { return System.DateTime.Now.Ticks / 10000000; }
		}

		public static long ServerTimeSpan
		{
			// The result is in seconds, on the same scale as FirstStartTime.
			get { return (ServerTime - FirstStartTime); }
		}

		public static long LocalTimeSpan
		{
			get { return (LocalTime - FirstStartTime); }
		}

		public static long Today
		{
			// The day number of local time. Assigning LocalTime to LastGetBonusDay stores the same
			// number, so the two can be compared directly.
			get { return LocalTime / 86400; } // 天
		}
	}

	bool isFirstBuyShopTool;
	public bool IsFirstBuyShopTool{
		get{return isFirstBuyShopTool;}
		set{
			// Only false is persisted; assigning true is ignored, so the flag can't be turned back
			// on.
			if(!value){
				isFirstBuyShopTool = false;
				PlayerPrefs.SetInt("IsFirstBuyShopTool", 0);
				PlayerPrefs.Save();
			}
		}
	}

	public GameObject undoWound;
	public int oldBleeding = -1;
	public int undoBleeding;
	public int undoHealth;
	public float oldHealth;

	public bool isBoneFlys;
	public bool isShowAEDTutorial = false;
	public bool isShowAdrenalineTutorial = false;
	public bool isShowSuperStypicTutorial = false;
	public bool isShowExpertTutorial = false;
	public bool isShowBloodBagTutorial = false;
	public bool usedAED = false;

	public Dictionary<int, List<int>> expertStepDict;
	void ParseExpertDict(){
		// Line j of ExpertStep becomes key j, so keys run 0, 1, 2 and so on in file order and
		// can't repeat.
		expertStepDict = new Dictionary<int, List<int>>();
		TextAsset text = Resources.Load("ExpertStep") as TextAsset;
		string[] alltext = text.text.Split('\n');
		for (int j = 0; j < alltext.Length; j++) 
		{
			//获取按“，”切分的字符串
			string[] stepTexts = alltext[j].Split(',');		
			List<int> steps = new List<int>();

			//存放到字典dic中
			for(int i = 0; i < stepTexts.Length; i++)
			{
				// Each comma-separated item must be an integer. Surrounding whitespace, including
				// a trailing '\r', is accepted by int.Parse, but an empty item throws.
				int id = int.Parse(stepTexts[i]);// 提示角色
				steps.Add(id);
			}	
			expertStepDict.Add(j,steps);
			stepTexts = null;
		}
		alltext = null;
	}
}

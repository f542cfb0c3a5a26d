/*
 * Tracks daily and lifetime achievement progress. Definitions are parsed from the "Achievement"
 * text resource, and each entry's current value is filled from DataManager counters. The start
 * day, today's online seconds, the claimed-reward bits and the reported-achievement bits are kept
 * in PlayerPrefs. InitAchievementInfo runs on Start and whenever focus returns; when the stored
 * day differs from today, RefreshAchievement zeroes refreshable entries and clears their claim
 * bits, folds today's online minutes into a lifetime total and clears DataManager's daily data.
 * HasNewAchievementFinish first calls GetAchievementState, which adds the online time since
 * onlineStartTime and copies the counters into the list, and then checks for finished but
 * unclaimed entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementMgr : MonoBehaviour 
{
#region about achievement system

    /// <summary>
    /// One achievement built from one line of the resource; its progress achieveVal is compared
    /// against the target tarAchieveVal.
    /// </summary>
    public class AchievementInfo
    {
        public AchievementType achieveType;         //成就的类型
        public string description;                  //介绍 
        public int achieveVal;                      //现有数量
        public int tarAchieveVal;                   //限制数量

        public AchievementRewardType rewardType;    //收获类型
        public int rewardVal;                       //收获数量
        /// <summary>
        /// When true, RefreshAchievement sets the entry back to 0 and clears its claim bit on each
        /// new day; when false the value is lifetime progress.
        /// </summary>
        public bool isRefresh;

        public AchievementInfo() 
        {
            
        }

        /// <summary>
        /// For example, 10 of a target of 10 counts as finished, and a target of 0 is finished at
        /// once.
        /// </summary>
        public bool IsFinished { get { return achieveVal >= tarAchieveVal; } }
    }

    public enum AchievementType
    {
        StartWork = 1,          //初出茅庐－上班
        Attendance = 2,         //准时上班－时间+0+奖励
        HardWorking = 3,        //介绍－上班＋完成1次所有操作＋时间+（－100，0）
        Energetic = 4,          //精力旺盛－活得越久

        GoodStart = 5,          //开门红－完成5次当日完成0次以上
        Experienced = 6,        //经验丰富－10次－＋1
        Professional = 7,       //专业达人－50次
        Chief = 8,              //首席外科医生－100次 －＋2

        WarmUp = 9,             //小试牛刀－当日失败1＋奖励
        Trouble = 10,           //麻烦不断－失败3
        Disaster = 11,          //医疗事故－失败10
        Fired = 12,             //被炒了－当日失败3以上;

        InHospital = 13,        //住医院－每次＋10
        Unexpected = 14,        //突发事件－每次＋20
        Emergency = 15,         //急诊－每次＋30
        RedCross = 16,          //野战医院－每次+35
        CTDiagnosis = 17,       //通过CT诊断－1次
        ProAnalyser = 18,       //诊断专家－50次
        Defibrillation = 19,    //除颤－1次
        CriticalTime = 20,      //关键时刻－手术后血量＜20%
    }

    public enum AchievementRewardType
    {
        Cash = 1,
        Energy = 2
    }
#endregion

    /// <summary>
    /// Set by the first Awake only, so a later AchievementMgr leaves the existing Instance in
    /// place.
    /// </summary>
    public static AchievementMgr Instance;

    public long startTimeSec;                   //开始计时时间
    /// <summary>
    /// LocalTime at which the current online stretch began; a value of 0 or below
    /// (InitAchievementInfo uses -1) makes every accrual add nothing.
    /// </summary>
    private long onlineStartTime;

    public List<AchievementInfo> infoList;

    private long achieveStartDay;
    /// <summary>
    /// Seconds online today, turned into whole minutes by dividing by DataManager.SecOfOneMinute.
    /// </summary>
    private long onlineTime;
    /// <summary>
    /// Bitmask in which bit n means the reward for AchievementType n was claimed; types run up to
    /// 20, so they fit in an int.
    /// </summary>
    private int rewardReceived = 0;

    /// <summary>
    /// Only when true does losing focus add the elapsed stretch to OnlineTime.
    /// </summary>
    public bool canChange;

    /// <summary>
    /// Bitmask of types already reported by SetAchievementGot; it is stored under the key
    /// "AchievemetnGot", and the load and the save must use that same spelling.
    /// </summary>
    private int achievementGot = 0;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    // Use this for initialization
    void Start () 
    {
        InitAchievementInfo();
    }

    /// <summary>
    /// These setters write to PlayerPrefs and save at once; longs are stored as strings because
    /// PlayerPrefs has no long type. Loading code assigns the backing fields directly so it does
    /// not write the values back.
    /// </summary>
    private long AchieveStartDay
    {
        get { return achieveStartDay; }
        set { achieveStartDay = value; PlayerPrefs.SetString("AchieveStartDay", achieveStartDay.ToString()); PlayerPrefs.Save(); }
    }

    public long OnlineTime
    {
        get { return onlineTime; }
        set { onlineTime = value; PlayerPrefs.SetString("OnlineTime", onlineTime.ToString()); PlayerPrefs.Save(); }
    }

    private int RewardReceived
    {
        get { return rewardReceived; }
        set { rewardReceived = value; PlayerPrefs.SetInt("RewardReceived", rewardReceived); PlayerPrefs.Save(); }
    }

    public bool IsReceived(AchievementType type)
    {
        // The shift binds tighter than the &, so for Experienced (6) this tests mask 64.
        return (rewardReceived & 1 << (int)type) != 0;
    }

    public void SetReceived(AchievementType type)
    {
        rewardReceived |= 1 << (int)type;
        // Reassigning through the property is what persists the changed bit.
        RewardReceived = rewardReceived;
    }

    public void SetUnReceived(AchievementType type)
    {
        rewardReceived &= ~(1 << (int)type);
        RewardReceived = rewardReceived;
    }

    /// <summary>
    /// When focus returns, the list is rebuilt and the saved state is reloaded, and a new online
    /// stretch starts at the current time. When focus is lost, the stretch is added to OnlineTime
    /// only if canChange is true.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            InitAchievementInfo();
            if (DataManager.TimeSec.Today != AchieveStartDay)
            {
                RefreshAchievement();
                OnlineTime = 0;
            }
            onlineStartTime = DataManager.TimeSec.LocalTime;
        }
        else
        {
            if (canChange)
                OnlineTime += onlineStartTime > 0 ? DataManager.TimeSec.LocalTime - onlineStartTime : 0;
        }
    }

    #region about text File

    /// <summary>
    /// Each line is split on '#' into five fields: the description with an '@' placeholder, the
    /// target, the reward type, the reward value and the refresh flag. For example, "Do @
    /// ops#10#1#50#1" gives "Do 10 ops", target 10, Cash, 50, refreshing. Every line must hold all
    /// five fields and one '@', or the indexing or int.Parse throws.
    /// </summary>
    void ParseText()
    {
        infoList = new List<AchievementInfo>();

        TextAsset textAsset = Resources.Load("Achievement") as TextAsset;

        string[] lineArray = textAsset.text.Split('\n');

        for (int i = 0; i < lineArray.Length; i++)
        {
            string[] fields = lineArray[i].Split('#');
            string[] descriptionParts = fields[0].Split('@');
            AchievementInfo info = new AchievementInfo();
            // Line i becomes type i + 1, so the later fixed indexes rely on the lines being in
            // AchievementType order.
            info.achieveType = (AchievementType)(i + 1);
            info.tarAchieveVal = int.Parse(fields[1]);
            info.description = descriptionParts[0] + info.tarAchieveVal.ToString() + descriptionParts[1];
            info.rewardVal = int.Parse(fields[3]);
            info.isRefresh = int.Parse(fields[4]) == 1;
            info.rewardType = (AchievementRewardType)(int.Parse(fields[2]));
            infoList.Add(info);
        }
    }

    /// <summary>
    /// Reparsing creates fresh entries, so every achieveVal starts at 0 until the next
    /// GetAchievementState. On a first run, missing keys are filled with defaults through the
    /// persisting setters.
    /// </summary>
    void InitAchievementInfo()
    {
        ParseText();
        onlineStartTime = -1;
        if (PlayerPrefs.HasKey("AchieveStartDay"))
        {
            achieveStartDay = long.Parse(PlayerPrefs.GetString("AchieveStartDay"));
        }
        else
        {
            AchieveStartDay = DataManager.TimeSec.Today;
        }
        if (PlayerPrefs.HasKey("OnlineTime"))
        {
            onlineTime = long.Parse(PlayerPrefs.GetString("OnlineTime"));
        }
        else
        {
            OnlineTime = 0;
        }
        if (PlayerPrefs.HasKey("RewardReceived"))
        {
            rewardReceived = PlayerPrefs.GetInt("RewardReceived");
        }
        else
        {
            RewardReceived = 0;
        }
        if (PlayerPrefs.HasKey("AchievemetnGot"))
        {
            achievementGot = PlayerPrefs.GetInt("AchievemetnGot");
        }
        else
        {
            achievementGot = 0;
        }
        // A stored day other than today means the daily entries are stale; the refresh's own
        // OnlineTime is then overwritten with 0.
        if (AchieveStartDay != DataManager.TimeSec.Today)
        {
            RefreshAchievement();
            OnlineTime = 0;
        }
        
        onlineStartTime = DataManager.TimeSec.LocalTime;
    }

    /// <summary>
    /// On a new day only the refresh runs, and the daily counters are not copied. Otherwise the
    /// elapsed stretch is added and the daily groups are updated. The lifetime entries are updated
    /// in both cases.
    /// </summary>
    public void GetAchievementState()
    {
        if (DataManager.TimeSec.Today != AchieveStartDay)
        {
            RefreshAchievement();
        }
        else
        {
            // For example, a stretch started at 1000 and read at 1300 adds 300 seconds.
            OnlineTime += onlineStartTime > 0 ? DataManager.TimeSec.LocalTime - onlineStartTime : 0;
            SetTimeAchievement();
            SetCompleteAchievement();
            SetFailAchievement();
            SetOther();
        }
        SetUnRefresh(); 
        
        // Restarting the stretch here stops the same seconds from being added again on the next
        // call.
        onlineStartTime = DataManager.TimeSec.LocalTime;
    }

    void SetUnRefresh()
    {
        // Fills the lifetime entries at indexes 3, 7, 11 and 17 (Energetic, Chief, Fired,
        // ProAnalyser). Energetic adds today's minutes to the stored total, so 90 stored minutes
        // plus 15 minutes today gives 105.
        infoList[3].achieveVal = DataManager.Instance.TotalOnlineTime + (int)(OnlineTime / DataManager.SecOfOneMinute);
        infoList[7].achieveVal = DataManager.Instance.OperationCompletenum;
        infoList[11].achieveVal = DataManager.Instance.DeathNum;
        infoList[17].achieveVal = DataManager.Instance.CTNumber;
    }

    public bool HasNewAchievementFinish()
    {
        // Refreshes the values first, so the check sees current counters.
        GetAchievementState();
        for(int i = 0 ; i < infoList.Count; i ++)
        {
            if(infoList[i].IsFinished && !IsReceived(infoList[i].achieveType))
            {
                return true;
            }
        }
        return false;
    }

    void SetTimeAchievement()
    {
        // Indexes 0 to 2 share today's online minutes; integer division drops partial minutes.
        for (int i = 0; i < 3; i++)
        {
            infoList[i].achieveVal = (int)(OnlineTime / DataManager.SecOfOneMinute);
        }
    }

    void SetCompleteAchievement()
    {
        // Indexes 4 to 6 read today's completions; index 7 is the lifetime count set in
        // SetUnRefresh.
        for(int i = 4; i < 7; i++)
        {
            infoList[i].achieveVal = DataManager.Instance.TodayCompleteNum;
        }
    }

    void SetFailAchievement()
    {
        // Indexes 8 to 10 read today's failures; index 11 is a lifetime value.
        for (int i = 8; i < 11; i++)
        {
            infoList[i].achieveVal = DataManager.Instance.TodayFailNum;
        }
    }

    /// <summary>
    /// Index 17 is skipped here because SetUnRefresh fills it from the lifetime CT count.
    /// </summary>
    void SetOther()
    {
        infoList[12].achieveVal = DataManager.Instance.TodayHospital;
        infoList[13].achieveVal = DataManager.Instance.TodayElevator;
        infoList[14].achieveVal = DataManager.Instance.TodayAmbulance;
        infoList[15].achieveVal = DataManager.Instance.TodayBattleField;
        infoList[16].achieveVal = DataManager.Instance.TodayCTNum;
        infoList[18].achieveVal = DataManager.Instance.TodayChuChanNum;
        infoList[19].achieveVal = DataManager.Instance.LowHealthFinish;
    }

    void RefreshAchievement()
    {
        // Guards calls made before ParseText has built the list.
        if (infoList == null)
            return;
        for (int i = 0; i < infoList.Count; i++)
        {
            if (infoList[i].isRefresh)
            {
                infoList[i].achieveVal = 0;
                rewardReceived &= ~(1 << (int)(infoList[i].achieveType));
            }
        }
        Platform.awardAdrenalineNum = 0;
        // The day's minutes are folded into the lifetime total before the daily data is cleared
        // and before OnlineTime is recomputed below.
        DataManager.Instance.TotalOnlineTime += (int)(OnlineTime / DataManager.SecOfOneMinute);
        DataManager.Instance.ClearTodayData();
        RewardReceived = rewardReceived;
        AchieveStartDay = DataManager.TimeSec.Today;
        // Today is multiplied by 86400 seconds to get the day's first second, so day 2 gives
        // 172800.
        long dayStartTime = AchieveStartDay * 24 * 3600;
        // A stretch begun before that second, or the -1 marker, counts only from the start of
        // today.
        onlineStartTime = onlineStartTime > dayStartTime ? onlineStartTime : dayStartTime;
        OnlineTime = onlineStartTime > 0 ? DataManager.TimeSec.LocalTime - onlineStartTime : 0;
    }

#endregion
    bool IsAchievementGot(AchievementType type)
    {
        return (achievementGot & 1 << (int)type) != 0;
    }

    /// <summary>
    /// Reports each type through Platform at most once, then saves the bit.
    /// </summary>
    public void SetAchievementGot(AchievementType type)
    {
        if (IsAchievementGot(type))
            return;
        achievementGot |= 1 << (int)type;
        Platform.Flurry_Achievement(type);
        PlayerPrefs.SetInt("AchievemetnGot", achievementGot);
        PlayerPrefs.Save();
    }
}

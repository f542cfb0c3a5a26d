/*
 * Bridges the game to the hosting Android activity. Init fetches the activity once, and the static
 * wrappers forward to named Java methods on it, doing nothing or returning a fixed default when it
 * is null. The Java side calls back into OnPurchaseSuccess, HideFullScreenSmallFromAndroid and the
 * Video* methods, which pay rewards through DataManager, show toasts and fire registered
 * delegates. Parallel arrays map a purchased SKU's index to its reward. The Flurry_* helpers
 * format analytics events through FlurryLogEventMap, and focus changes schedule or cancel local
 * notifications.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public class Platform : MonoBehaviour {
	
	const string ViewTitle = "View";
	const string ChargeTitle = "Charge";
	const string LTOTitle = "LTO";
	const string StoreTitle = "Store";
	const string LevelTitle = "Level";
	const string TutorialTitle = "Tutorial";
	
	public static Platform Instance;
	public static AndroidJavaClass jc;
	/// <summary>
	/// Every native call in this class checks this handle first. While it is null, calls are
	/// skipped and queries return their defaults.
	/// </summary>
	public static AndroidJavaObject currentActivity;

	//billing list
	public static string[] coinSkus = new string[]{
		"coin_1",
		"coin_2",
		"coin_3",
		"coin_4",
		"coin_5",
		"coin_6",
		"energy_1",
		"energy_2",
		"energy_3",
		"sale_1",
		"sale_2",
		"sale_3",
		"sale_4",
		"sale_5"
	};
	
	//index represent the coins we gain
	public static int[] coinCount = new int[]{		
		5000,
		13000,
		30000,
		65000,
		170000,
		350000,
		10,
		30,
		80
	};

	//index stand for this sku whether adsFree
	public static bool[] adsFree = new bool[]{	
		false,
		true,
		true,
		true,
		true,
		true,
		false,
		true,
		true,
		true,
		true,
		true,
		true,
		true
	};
	
	//flurry string
	public static string[] saleToolName = new string[]{
		"SCALPEL",
		"NARCOTIC",
		"FORCEPS",
		"STYPTIC",
		"GAUZE"
	};
	
	public static string[] saleToolDes = new string[]{
		"xueBao_01",
		"shenShangXian_01",
		"zhiXueYao_01"
	};

	/// <summary>
	/// VideoClosed increments this for every tool reward, not only adrenaline. Nothing in this
	/// class resets it.
	/// </summary>
	public static int awardAdrenalineNum = 0;

	public delegate void VideoAdsDel();
	/// <summary>
	/// Selects what VideoClosed pays out. Cash, Energy and Reborn do not touch awardAdrenalineNum.
	/// </summary>
	public enum AwardType
	{
		Reborn,
		Cash,
		Energy,
		Adrenaline,
		BloodBag,
		SuperStypic,
		Expert
	}

	/// <summary>
	/// A multicast delegate fired both when a video is received and after it closes.
	/// </summary>
	private static VideoAdsDel videoStateListener;

	/// <summary>
	/// Holds the award paid by the next VideoClosed. Only DisplayVideoAds with force true changes
	/// it, so a call with force false repays the previously chosen type.
	/// </summary>
	public static AwardType vedioAward;
	
	private string NotificationTitle = "Surgery Master";

	/// <summary>
	/// Passed as a single array, together with the title, to internalSetNotification.
	/// </summary>
	string[] notification = new string[] {
			"Dear doctor, did you have a good rest? Patients are waiting for you.",
			"Hello doctor, your daily bonus has been put on your desk!",
			"Hey doctor! It's time to go back to work! We have a lot of patients.",
			"Doctor! Please! You gonna help these poor patients!"
		};

	OnPurcasePackageSuccess onPurcasePackageSuccess;
	/// <summary>
	/// Listeners are only ever added. Registering the same one twice makes each purchase call it
	/// twice.
	/// </summary>
	public void RegisterOnPurchaseListener(OnPurcasePackageSuccess listener){
		onPurcasePackageSuccess += listener;
	}
	
	OnFullSCreenExitClosedListener onFullSCreenExitClosed;
	public void RegisterFullScreenExitClosedListener(OnFullSCreenExitClosedListener action){
		onFullSCreenExitClosed += action;
	}
	
	/// <summary>
	/// The Java side calls this with the purchased SKU. Listeners hear every non-null SKU before
	/// any reward step. A reward is paid only when the SKU matches an entry of coinSkus, and the
	/// first match wins. Example: "energy_2" matches index 7, so GiveRewardAfterPurchase(7) adds
	/// coinCount[7] = 30 energy.
	/// </summary>
	public void OnPurchaseSuccess(string skuId)
	{
		Debug.Log("on purchase success: " + skuId);
		if(skuId == null)
			return;
		
		if(onPurcasePackageSuccess != null)
		{
			onPurcasePackageSuccess.Invoke(skuId);
		}
		
		for (int i = 0; i < Platform.coinSkus.Length; ++i) {
			if(skuId.Equals(Platform.coinSkus[i]))
			{
				GiveRewardAfterPurchase(i);
				break;
			}				
		}			
	}
	
	/// <summary>
	/// The index range decides the reward. Indices 0-5 add cash and 6-8 add energy, both from
	/// coinCount. Index 9 and above are sale packs, and index minus 9 picks the saleToolName entry
	/// used in analytics.
	/// </summary>
	void GiveRewardAfterPurchase(int index){
		if (index >= 0 && index <= 5) {
			Flurry_BuyCoin (index);
			DataManager.Instance.CashNum += Platform.coinCount [index];
			AudioManager.Instance.PlaySound (AudioManager.AudioType.S_Cash);
				
		} else if (index >= 6 && index <= 8) {
			Flurry_BuyEnergy (index);
			DataManager.Instance.EnergyNum += Platform.coinCount [index];
			AudioManager.Instance.PlaySound (AudioManager.AudioType.S_Energy);
		} else {
			Flurry_LTOSuccess (index - 9);
			Flurry_LTOLevel (index - 9);

			// Rounds leftSaleTime down to a multiple of 172800 and then adds the local time span.
			// For example, a leftSaleTime of 400000 has remainder 54400, leaving 345600 before the
			// span is added.
			DataManager.Instance.SaleTime = DataManager.Instance.leftSaleTime - DataManager.Instance.leftSaleTime % 172800 + (int)DataManager.TimeSec.LocalTimeSpan;
			
			// If the rounded value is 0 or less, the sale panel is closed right away.
			if(DataManager.Instance.leftSaleTime - DataManager.Instance.leftSaleTime % 172800 <= 0)
			{
				UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Sale);
			}
				

			// Only packs 9, 10 and 11 grant tools here, 20 each. Higher sale indices reach only
			// the analytics and panel steps.
			if (index == 9) {
				DataManager.Instance.SetToolNum (DataManager.ShopToolType.BloodBag, 20);
				Platform.ToastShort ("Blood Bag +20");
			} else if (index == 10) {
				DataManager.Instance.SetToolNum (DataManager.ShopToolType.NeedleB, 20);
				Platform.ToastShort ("Adrenaline +20");
			} else if (index == 11) {
				DataManager.Instance.SetToolNum (DataManager.ShopToolType.SuperStyptic, 20);
				Platform.ToastShort ("Super Styptic +20");
			}
			
			// The sale panel is closed after any sale-pack purchase, whatever the check above
			// decided.
			UIManager.Instance.DisableUIPanel (UIManager.UIPanelType.Sale);
		}
	}
	
	/// <summary>
	/// Called from the Java side when the small exit full-screen ad closes. It forwards to the
	/// delegates added through RegisterFullScreenExitClosedListener.
	/// </summary>
	public void HideFullScreenSmallFromAndroid()
	{
		Debug.Log ("hide fullScreen small");
		if (onFullSCreenExitClosed != null) {
			onFullSCreenExitClosed.Invoke ();
		}
	}
	
	/// <summary>
	/// Init and CreateBilling run for every Platform that wakes, even one that does not become
	/// Instance, because the activity handle is static.
	/// </summary>
	void Awake(){
		if(Instance == null){
			Instance = this;
		}
			
		Init ();
		CreateBilling ();
	}
	
	void Init(){
		Debug.Log("**************Platform Unity Init:" + Debug.isDebugBuild);
		// Debug builds, the Editor included, leave the activity null. The wrappers below then skip
		// their native calls.
		if (Debug.isDebugBuild) {
			currentActivity = null;
		} else {
			// Fetched only once. A later instance reuses the handle already stored.
			if(currentActivity == null)
			{
				jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
     			currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			}	
			Debug.Log("**************Platform Unity InitX:" + currentActivity);
		}
	}
	
	public void CreateBilling(){
		Debug.Log("Platform creteBilling");
		if (currentActivity != null) {
			currentActivity.Call ("internalCreateBilling");
		}
	}
	
	public static void Billing(int id){
		
		Debug.Log("Platform Billing >_< id:[" + id + "]");
		
		if (currentActivity != null) {
			currentActivity.Call ("internalBilling", id);
		}
	}
	
	public static void ShowFeatureView(){
		if (currentActivity != null) {
			currentActivity.Call ("internalShowFeatureView");
		}
	}
	
	public static void HideFeatureView(){
		if (currentActivity != null) {
			currentActivity.Call ("internalHideFeatureView");
		}
	}
	
	/// <summary>
	/// Returns false without an activity, which also keeps the Show methods from logging an ad-show
	/// event.
	/// </summary>
	public static bool IsFullScreenSmallReady(){
		Debug.Log("Platform IsFullScreenSmallReady >_<");
		if (currentActivity != null) {
			return	currentActivity.Call<bool> ("internalIsFulScreenSmallReady");
		}
		return false;
	}
	
	public static bool IsFullScreenSmallShowing(){
		if (currentActivity != null) {
			return	currentActivity.Call<bool> ("internalIsFullScreenSmallShowing");
		} 
		return false;
	}
	
	public static void ShowFullScreenExitSmall(){
		Debug.Log("Platform ShowFullScreenExitSmall >_<");
		// The ad-show event is logged only when an ad is ready, but the show request is sent
		// either way.
		if(IsFullScreenSmallReady()){
			Flurry_AdsShow();	
		}
		if (currentActivity != null) {
			currentActivity.Call ("internalShowFullScreenExitSmall");
		}
		
	}
	
	public static void ShowFullScreenSmall(){
		Debug.Log("Platform ShowFullScreenSmall >_<");
		if(IsFullScreenSmallReady()){
			Flurry_AdsShow();	
		}
		if (currentActivity != null) {
			currentActivity.Call ("internalShowFullScreenSmall");
		}
	}
	
	public static void HideFullScreenSmall(){
		if (currentActivity != null) {
			currentActivity.Call ("internalHideFullScreenSmall");
		} 
	}
	
	/// <summary>
	/// Without an activity this reports false, so debug builds behave as if ads are not removed.
	/// </summary>
	public static bool IsAdsFree(){
		Debug.Log("Platform IsAdsFree >_<" + currentActivity);
		if (currentActivity != null) {
			return	currentActivity.Call<bool> ("internalIsAdsFree");
		}
		return false;
	}
	
	/// <summary>
	/// Always passes true; no method here sets it back to false.
	/// </summary>
	public static void SetAdsFree(){
		Debug.Log("Platform SetAdsFree >_<" + currentActivity);
		if (currentActivity != null) {
			currentActivity.Call("setAdsFree", true);
		}
	}
	
	/// <summary>
	/// -1 signals that no activity was available.
	/// </summary>
	public static long GetTimeLeft(){
		if(currentActivity != null){
			return currentActivity.Call<long>("internalGetTimeLeft");
		}
		return -1;
	}
	
	public static void HideFakeLoading ()
	{
		Debug.Log("Platform HideFaceLoading >_<" + currentActivity);
		if(currentActivity != null){
			currentActivity.Call("internalHideFakeLoading");
		}
		
	}
	
	/// <summary>
	/// -1 signals that no activity was available.
	/// </summary>
	public static long GetServerTime(){
		Debug.Log ("Platform GetServerTime >_<");
		if (currentActivity != null) {
			return currentActivity.Call<long> ("internalGetServerTime");
		}
		return -1;
	}
	
	public static void ShowMoreGames(){
		Debug.Log ("Platform ShowMoreGames >_<");
		Flurry_MoreGames();
		if (currentActivity != null) {
			currentActivity.Call ("internalMoreGames");
		}
		
	}
	
	public static void Rating(){
		Debug.Log ("Platform Rating >_<");
		if (currentActivity != null) {
			currentActivity.Call ("internalRating");
		}
	}
	
	
	public static void FlurryLogEvent(string eventName){
		if (currentActivity != null) {
			currentActivity.Call ("flurryLogEvent", eventName);
		}
	}
	
	public static void FlurryLogEventMap(string title, string name, string value){
		if (currentActivity != null) {
			currentActivity.Call ("flurryLogEventMap", title, name, value);
		}
	}
	
	public static void Flurry_LevelStart(int id){
		id = ExchangeLevel(id);
		Platform.FlurryLogEventMap (LevelTitle, "Level_Start", id.ToString ());
	}
	
	public static void Flurry_LevelFirstWin(int id){
		id = ExchangeLevel(id);
		Platform.FlurryLogEventMap (LevelTitle, "Level_FirstWin", id.ToString ());
	}
	
	/// <summary>
	/// A PlayerPrefs key named after the step serves as a once-only marker. Each step is reported
	/// only the first time it is seen, and only the key's presence matters, not its stored value.
	/// </summary>
	public static void Flurry_TutorialStep(string stepName){
		if (PlayerPrefs.HasKey (stepName))
			return;
		PlayerPrefs.SetInt (stepName, 0);
		PlayerPrefs.Save ();
		Platform.FlurryLogEventMap (TutorialTitle, TutorialTitle, stepName);
	}
	
	/// <summary>
	/// Maps an internal level id to the number reported in analytics. Ids with remainder 3 form a
	/// separate series starting at 49, and the rest are numbered consecutively from 1. Examples:
	/// 0-&gt;1, 2-&gt;3, 3-&gt;49, 4-&gt;4, 6-&gt;6, 7-&gt;50. Negative ids pass through unchanged.
	/// </summary>
	static int ExchangeLevel(int id)
	{
		if(id < 0)
			return id;

		if(id % 4 == 3)
		{
			return id/4 + 49;
		}
		
		return id / 4 * 3 + id % 4 + 1;
	}
	
	public static void Flurry_LevelFirstPlay(int id){
		id = ExchangeLevel(id);
		Platform.FlurryLogEventMap (LevelTitle, "Level_FirstPlay", id.ToString ());
	}
	
	public static void Flurry_LevelFail(int id){
		id = ExchangeLevel(id);
		Platform.FlurryLogEventMap (LevelTitle, "Level_Fail", id.ToString ());
	}
		
	public static void Flurry_LevelUncomplete(int id){
		id = ExchangeLevel (id);
		Platform.FlurryLogEventMap (LevelTitle, "Level_Uncomplete", id.ToString ());
	}
	
	public static void Flurry_LevelPause(int id){
		id = ExchangeLevel(id);
		Platform.FlurryLogEventMap (LevelTitle, "Level_Pause", id.ToString ());
	}
	
	public static void Flurry_LevelComplete(int id){
		id = ExchangeLevel(id);
		Platform.FlurryLogEventMap (LevelTitle, "Level_Complete", id.ToString ());
	}
	
	public static void Flurry_WastData(int level_id, int step){
		level_id = ExchangeLevel (level_id);
		Platform.FlurryLogEventMap ("WasteData", "Level_" + level_id.ToString (), step.ToString ());
	}
	
	public static void Flurry_AbandonAdvice(int level_id){
		level_id = ExchangeLevel (level_id);
		Platform.FlurryLogEventMap ("WasteData", "AbandonAdvice", level_id.ToString ());
	}
	
	public static void Flurry_SpecialKnife(int level_id){
		level_id = ExchangeLevel (level_id);
		Platform.FlurryLogEventMap ("WasteData", "SpecialKnife", level_id.ToString ());
	}
	
	/// <summary>
	/// Logs one event per unit bought, so a count of 0 or less logs nothing. The Buy helpers below
	/// follow the same pattern.
	/// </summary>
	public static void Flurry_BuyScalpel(int num){
		for (int i = 0; i < num; ++i) {
			Platform.FlurryLogEventMap (StoreTitle, "Scalpel_Buy", "Scalpel");
		}
	}
	
	public static void Flurry_BuyGauze(int num){
		for (int i = 0; i < num; ++i) {
			Platform.FlurryLogEventMap (StoreTitle, "Gauze_Buy", "Gauze");
		}
	}
	
	public static void Flurry_BuyNarcotic(int num){
		for (int i = 0; i < num; ++i) {
			Platform.FlurryLogEventMap (StoreTitle, "Narcotic_Buy", "Narcotic");
		}		
	}
	
	public static void Flurry_BuyStyptic(int num){
		for (int i = 0; i < num; ++i) {
			Platform.FlurryLogEventMap (StoreTitle, "Styptic_Buy", "Styptic");
		}		
	}
	
	public static void Flurry_BuyForceps(int num){
		for (int i = 0; i < num; ++i) {
			Platform.FlurryLogEventMap (StoreTitle, "Forceps_Buy", "Forceps");
		}		
	}
	
	public static void Flurry_BuyEpinephrine(int num){
		for (int i = 0; i < num; ++i) {
			Platform.FlurryLogEventMap (StoreTitle, "Epinephrine_Buy", "Epinephrine");
		}		
	}
	
	public static void Flurry_BuyBloodBag(int num){
		for (int i = 0; i < num; ++i) {
			Platform.FlurryLogEventMap (StoreTitle, "BloodBag_Buy", "BloodBag");
		}		
	}
	
	public static void Flurry_BuyAED(int num){
		for (int i = 0; i < num; ++i) {
			Platform.FlurryLogEventMap (StoreTitle, "AED_Buy", "AED");
		}		
	}
	
	public static void Flurry_BuySuperStypic(int num){
		for (int i = 0; i < num; ++i) {
			Platform.FlurryLogEventMap (StoreTitle, "SuperStypic_Buy", "SuperStypic");
		}		
	}
	
	public static void Flurry_BuyDrill(int num){
		for (int i = 0; i < num; ++i) {
			Platform.FlurryLogEventMap (StoreTitle, "Drill_Buy", "Drill");
		}		
	}
	
	public static void Flurry_BuySaw(int num){
		for (int i = 0; i < num; ++i) {
			Platform.FlurryLogEventMap (StoreTitle, "Saw_Buy", "Saw");
		}		
	}
	
	static void Flurry_MoreGames(){
		Platform.FlurryLogEventMap (ViewTitle, "MoreGames", "Click");
	}
	
	static void Flurry_AdsShow(){
		Platform.FlurryLogEventMap (ViewTitle, "AdsShow", "Times");
	}
	
	public static void Flurry_DailyBonus(int id){
		Platform.FlurryLogEventMap (ViewTitle, "DailyBonus", "Day" + id);
	}
	
	public static void Flurry_Achievement(AchievementMgr.AchievementType type){
		Platform.FlurryLogEventMap ("Achievement", "AchievementComplete", type.ToString());
	}
	
	/// <summary>
	/// id must be a valid coinSkus index. GiveRewardAfterPurchase passes only 0-5 here and 6-8 to
	/// Flurry_BuyEnergy.
	/// </summary>
	void Flurry_BuyCoin(int id){
		Platform.FlurryLogEventMap (ChargeTitle, "CoinBuy", coinSkus [id]);
	}
	
	void Flurry_BuyEnergy(int id){
		Platform.FlurryLogEventMap (ChargeTitle, "EnergyBuy", coinSkus [id]);
	}
	
	public static void Flurry_LTOShow(int id){
		// Clamps to 0-4, the index range of saleToolName, so an out-of-range id is reported as the
		// nearest end.
		id = Mathf.Clamp(id, 0, 4);
		Platform.FlurryLogEventMap (LTOTitle, "LTO_Show", saleToolName [id]);
	}
	
	public static void Flurry_LTOBuy(int id){
		id = Mathf.Clamp(id, 0, 4);
		Platform.FlurryLogEventMap(LTOTitle, "LTO_Buy", saleToolName[id]);
	}
	
	void Flurry_LTOSuccess(int id){
		id = Mathf.Clamp(id, 0, 4);
		Platform.FlurryLogEventMap (LTOTitle, "LTO_Success", saleToolName [id]);
	}
	
	/// <summary>
	/// id must be 0-4. GiveRewardAfterPurchase supplies index minus 9, which stays in that range
	/// for the 14 entries of coinSkus. The player's total star count is appended to the tool name.
	/// </summary>
	void Flurry_LTOLevel(int id){
		Platform.FlurryLogEventMap (LTOTitle, "LTO_Level", saleToolName [id] + "_StarNum:" + DataManager.Instance.TotalStarNum);
	}
	
	/// <summary>
	/// -1 signals that no activity was available.
	/// </summary>
	public static int GetBonusCount(){
		Debug.Log("Platform GetBonusCount >_<");
		if(currentActivity != null){
			return currentActivity.Call<int>("internalGetBonusCount");
		}
		return -1;
	}
	
	public static void SetBonusCount(){
		Debug.Log("Platform SetBonusCount >_<");
		if(currentActivity != null){
			currentActivity.Call("internalSetBonusCount");
		}
	}
	
	/// <summary>
	/// Returns empty when no activity is available.
	/// </summary>
	public static string GetPhoneModel(){
		if(currentActivity != null){
			return currentActivity.Call<string>("getModel");
		}
		return string.Empty;
	}
	
	public static void ShareImage(string imagePath, string text, int extraData)
	{
		if(currentActivity != null)
		{
			
			currentActivity.Call("shareImage", imagePath, text, extraData);
		}
	}
	
	public static void ToastLong(string toastString)
	{
		if(currentActivity != null)
		{
			currentActivity.Call("showToastLong", toastString);
		}
	}
	
	public static void ToastShort(string toastString)
	{
		if(currentActivity != null)
		{
			currentActivity.Call("showToastShort", toastString);
		}
	}
	
	/// <summary>
	/// Coroutine, so it must be started with StartCoroutine. onStart fires at once, before the
	/// wait. The screen is then copied into an RGB texture and encoded as PNG, and the bytes are
	/// written under persistentDataPath before onFinish receives the path.
	/// </summary>
	public IEnumerator TakeScreenshot(Action onStart, Action<string> onFinish){

		if(onStart != null)
			onStart.Invoke();
		// ReadPixels needs a fully rendered frame, which is available only after
		// WaitForEndOfFrame.
		yield return new WaitForEndOfFrame();

		Platform.ToastLong("Wait a moment, we are taking a photo..");
		int width = Screen.width, height = Screen.height;
		
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0,0);
		tex.Apply();
		byte[] screenshot = tex.EncodeToPNG();
		// The texture is destroyed once encoded, and only the PNG bytes are kept.
		Destroy(tex);
		
		// ToFileTime counts 100-nanosecond ticks, so screenshots taken at different moments get
		// different file names.
		string imagePath = Application.persistentDataPath + "/" + DateTime.Now.ToFileTime().ToString() + ".png";
		File.WriteAllBytes (imagePath, screenshot);

		if(onFinish != null)
			onFinish.Invoke(imagePath);
	}

	public static bool IsNetworkAccess()
	{
		if(currentActivity != null)
		{
			return currentActivity.Call<bool>("CheckNetworkAccess");
		}
		return false;
	}
	
	/// <summary>
	/// Clears the static Instance on quit so that a later Awake can claim it.
	/// </summary>
	public void OnApplicationQuit(){
		Destroy (gameObject);
		
		Instance = null;
	}

	public static bool CanShowVideoAds()
	{
		if(currentActivity != null)
		{
			// True only when the Java side reports a version of at least 9.
			return currentActivity.Call<int>("GetSDKVersion") >= 9;
		}
		return false;
	}

	public static bool IsVideoAdsReady()
	{
		if(currentActivity != null)
		{
			return currentActivity.Call<bool>("isAdReadyToDisplay");
		}
		return false;
	}

	public static void DisplayVideoAds(AwardType type, bool force = true)
	{
		// With force false, vedioAward keeps its earlier value for the coming VideoClosed.
		if (force) {
			vedioAward = type;
		}
		if (currentActivity != null) {
			currentActivity.Call ("playRewarded");
		}
	}

	public static void SetVideoStateListener(VideoAdsDel listener)
	{
		videoStateListener += listener;
	}

	public static void RemoveVideoStateListener(VideoAdsDel listener)
	{
		videoStateListener -= listener;
	}

	public void VideoReceiveFailed()
	{
	}
	
	/// <summary>
	/// Fires the same delegate as VideoClosed, so listeners receive no signal telling the two
	/// events apart.
	/// </summary>
	public void VideoReceiveSuccess()
	{
		if(videoStateListener != null)
		{
			videoStateListener.Invoke();
		}
	}
	
	/// <summary>
	/// Called from the Java side when a rewarded video closes, and pays out according to
	/// vedioAward. Each tool reward increments awardAdrenalineNum and marks the shop tool counts
	/// dirty before SetToolNum. Reborn only toasts and logs here.
	/// </summary>
	public void VideoClosed()
	{
		switch(vedioAward)
		{
		case AwardType.Cash:
			DataManager.Instance.CashNum += 100;
			ToastShort("Cash +100");
			FlurryLogEventMap("VideoAds", "VideoClose", "Cash");
			break;

		case AwardType.Energy:
			DataManager.Instance.EnergyNum ++;
			ToastShort("Energy +1");
			FlurryLogEventMap("VideoAds", "VideoClose", "Energy");
			break;
		case AwardType.Adrenaline:
			awardAdrenalineNum ++;
			DataManager.Instance.isShopToolNumDirty = true;
			DataManager.Instance.SetToolNum(DataManager.ShopToolType.NeedleB, 1);
			ToastShort("Adrenaline +1");
			FlurryLogEventMap("VideoAds", "VideoClose", "Adrenaline");
			break;
		case AwardType.BloodBag:
			awardAdrenalineNum ++;
			DataManager.Instance.isShopToolNumDirty = true;
			DataManager.Instance.SetToolNum(DataManager.ShopToolType.BloodBag, 1);
			ToastShort("Blood Bag +1");
			FlurryLogEventMap("VideoAds", "VideoClose", "BloodBag");
			break;
		case AwardType.Expert:
			awardAdrenalineNum ++;
			DataManager.Instance.isShopToolNumDirty = true;
			DataManager.Instance.SetToolNum(DataManager.ShopToolType.Expert, 1);
			ToastShort("Expert +1");
			FlurryLogEventMap("VideoAds", "VideoClose", "Expert");
			break;
		case AwardType.SuperStypic:
			awardAdrenalineNum ++;
			DataManager.Instance.isShopToolNumDirty = true;
			DataManager.Instance.SetToolNum(DataManager.ShopToolType.SuperStyptic, 1);
			ToastShort("Super Stypic +1");
			FlurryLogEventMap("VideoAds", "VideoClose", "SuperStypic");
			break;
		case AwardType.Reborn:
			ToastShort("Patient is reborn");
			FlurryLogEventMap("VideoAds", "VideoClose", "Reborn");
			break;
		default:
			break;
		}
		
		// The aid button is refreshed after the reward so it shows the new tool counts, and
		// listeners run last.
		if(UIPlaying.Instance != null)
			UIPlaying.Instance.UpdateAidBtnState();
		if(videoStateListener != null)
		{
			videoStateListener.Invoke();
		}
	}

	
    void cancleNotification() {
        if (currentActivity != null) {
            currentActivity.Call("internalCancelNotification");
        }
    }

    /// <summary>
    /// The inner method checks the activity again, so both paths lead to the same single native
    /// call.
    /// </summary>
    private void CancelAllNotification() {
        if (currentActivity != null) {
            cancleNotification();
        }
    }

    /// <summary>
    /// When notifications are enabled, existing ones are cancelled before new ones are set, so they
    /// do not stack. Online, the bonus flag compares today's day number (ServerTime divided by
    /// 86400) with LastGetBonusDay. Offline it is passed as true.
    /// </summary>
    private void SetNotificationBeforeQuit() {
        if (DataManager.Instance == null) {
            return;
        }

        if (DataManager.Instance.Notification) {
            CancelAllNotification();
            if(Platform.IsNetworkAccess())
            {
                long curTimeCount = DataManager.TimeSec.ServerTime / 24/60/60;
                setNotification(notification, curTimeCount == DataManager.Instance.LastGetBonusDay);
            }
            else
            {
                setNotification(notification, true);
            }
            
            
        }
        else {
            CancelAllNotification();
        }
    }
	

    private void setNotification(string[] message, bool hasGetBonus) {
        if (currentActivity != null) {
            currentActivity.Call("internalSetNotification", hasGetBonus, NotificationTitle, message);
        }
    }

    /// <summary>
    /// Losing focus, for example when the app goes to the background, schedules notifications.
    /// Regaining focus cancels them.
    /// </summary>
    void OnApplicationFocus(bool focus) {
        if (!focus) {
            SetNotificationBeforeQuit();
        }
        else {
            CancelAllNotification();
        }
    }

	/// <summary>
	/// Defaults to true without an activity, unlike the other boolean queries in this class, which
	/// default to false.
	/// </summary>
	public static bool IsMultiTouchSupported()
	{
		if(currentActivity != null)
		{
			return currentActivity.Call<bool>("IsMultiTouchAvailable");
		}
		
		//on PC, currentActivity  == null
		return true;
	}
}

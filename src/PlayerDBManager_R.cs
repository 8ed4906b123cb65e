/*
 * Holds the player's persistent state (level, gold, unlocks, play options, worn skins, used
 * coupons) in one object that survives scene loads and is reached through Instance. It also
 * carries per-play fields such as the judge counts and score, which are not saved here. Start
 * loads the values from PlayerPrefs, and SavePlayerData writes them back under the same keys,
 * storing each list as IDs each followed by '|'. Other classes change the fields directly, then
 * call SavePlayerData and UpdateTextData or SetTextData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDBManager_R : MonoBehaviour {
	private static PlayerDBManager_R _instance;
	public float level;
	public int exp;
	public int gold;
	public int episode;
	public int lockEpisode;
	public bool isAD;
	public List<int> purchaseMusicList;

	public float speed;
	public int difficulty;
	public bool hardMod;
	public bool ghostMod;
	public bool mirrorMod;
	public bool showUI;
	public bool showBG;
	public float sync;
	public List<int> receivedCouponList;

	public List<int> purchaseSkinItemList;
	public int wearNote;
	public int wearEffect;

	public int playCount = -1;

	public Text levelText;
	public Text goldText;
	public int adCnt;

	public int howJoinInGame;
	public int playingMusic;
	public int squareJudge;
	public int greatJudge;
	public int goodJudge;
	public int missJudge;
	public int score;
	public float judge;
	public bool fullCombo;

	/// <summary>
	/// The first access searches the scene and, when none is found, creates a "PlayerDB" object
	/// with this component; that object's Start then loads the saved data.
	/// </summary>
	public static PlayerDBManager_R Instance{
		get{
			if(!_instance){
				_instance = FindObjectOfType(typeof(PlayerDBManager_R)) as PlayerDBManager_R;
				if(!_instance){
					GameObject playerDB = new GameObject("PlayerDB");
					_instance = playerDB.AddComponent<PlayerDBManager_R>();
				} // End If
 			} // End If
			return _instance;
		} // End get
	} // End Instance

	/// <summary>
	/// Awake does not assign _instance; the getter finds this object on first use.
	/// </summary>
	private void Awake(){
		DontDestroyOnLoad(gameObject);
	} // End Awake

	/// <summary>
	/// Until Start runs, fields hold their serialized values, not the saved ones.
	/// </summary>
	private void Start(){
		LoadPlayerData();
	} // End Start

	/// <summary>
	/// Looks the labels up by the UserLevel and UserGold tags and caches them, so a scene without
	/// those tags throws here; level is shown with two decimals, 3.5 as "3.50".
	/// </summary>
	public void SetTextData(){
		levelText = GameObject.FindGameObjectWithTag("UserLevel").GetComponent<Text>();
		goldText = GameObject.FindGameObjectWithTag("UserGold").GetComponent<Text>();

		levelText.text = string.Format("{0:F2}", level);
		goldText.text = gold.ToString();
	} // End SetTextData

	/// <summary>
	/// Writes only through labels that SetTextData has already cached, and skips silently until
	/// both are set.
	/// </summary>
	public void UpdateTextData(){
		if(levelText != null && goldText != null){
			levelText.text = string.Format("{0:F2}", level);
			goldText.text = gold.ToString();
		}
	} // End UpdateTextData

	/// <summary>
	/// Shows an interstitial when isAD is false and adCnt is a multiple of 3: counts 0, 3 and 6
	/// show one, while 1 and 2 do not. adCnt is not changed here.
	/// </summary>
	public void adCheck(){
		if(!isAD && adCnt % 3 == 0){
			ADManager_R.instance.ShowFullAD();
		} // End If
	} // End adCheck

	public void LoadPlayerData(){
		level = PlayerPrefs.GetFloat("PlayerData_Level", 1);
		exp = PlayerPrefs.GetInt("PlayerData_Exp", 0);
		gold = PlayerPrefs.GetInt("PlayerData_Gold", 300);
		
		string[] splited;
		// The trailing '|' leaves an empty last element that the loop skips: "24|" splits to
		// ["24", ""] and adds only 24, so a fresh install owns song 24.
		string load = PlayerPrefs.GetString("PlayerData_PurchaseList", "24|");
		// A bad entry stops the loop there: earlier IDs stay added, later ones are dropped, and
		// the error is logged.
		try{
			splited = load.Split('|');
			for(int i = 0; i < splited.Length - 1; i++){
				purchaseMusicList.Add(int.Parse(splited[i]));
			} // End for
		}catch(System.Exception e){
			Debug.LogError(e);
		}

		episode = PlayerPrefs.GetInt("PlayerData_Episode", 1);
		lockEpisode = PlayerPrefs.GetInt("PlayerData_LockEpisode", 1);
		speed = PlayerPrefs.GetFloat("PlayerData_Speed", 3.5f);
		difficulty = PlayerPrefs.GetInt("PlayerData_Difficulty", 0);
		isAD = bool.Parse(PlayerPrefs.GetString("PlayerData_IsAD", "false"));

		// Five flags in fixed order: hard, ghost, mirror, showUI, showBG. A part that fails
		// TryParse becomes false, and a string with fewer parts leaves the remaining flags
		// unchanged after the logged index error.
		string modLoad = PlayerPrefs.GetString("PlayerData_ModSet", "false|false|false|true|true");
		try{
			splited = modLoad.Split('|');
			bool.TryParse(splited[0], out hardMod);
			bool.TryParse(splited[1], out ghostMod);
			bool.TryParse(splited[2], out mirrorMod);
			bool.TryParse(splited[3], out showUI);
			bool.TryParse(splited[4], out showBG);
		}catch(System.Exception e){
			Debug.LogError(e);
		}
		
		sync = PlayerPrefs.GetFloat("PlayerData_Sync", 0);

		// An empty string splits to one element, so no coupon IDs are added.
		string receiveLoad = PlayerPrefs.GetString("PlayerData_CouponList", string.Empty);
		try{
			splited = receiveLoad.Split('|');
			for(int i = 0; i < splited.Length - 1; i++){
				receivedCouponList.Add(int.Parse(splited[i]));
			} // End for
		}catch(System.Exception e){
			Debug.LogError(e);
		}

		// Fresh installs own skin items 0 and 2, matching the wearNote 0 and wearEffect 2 defaults
		// below.
		string purchaseSkinLoad = PlayerPrefs.GetString("PlayerData_SkinItemList", "0|2|");
		try{
			splited = purchaseSkinLoad.Split('|');
			for(int i = 0; i < splited.Length - 1; i++){
				purchaseSkinItemList.Add(int.Parse(splited[i]));
			} // End for
		}catch(System.Exception e){
			Debug.LogError(e);
		}
		wearNote = PlayerPrefs.GetInt("PlayerData_WearNote", 0);
		wearEffect = PlayerPrefs.GetInt("PlayerData_WearEffect", 2);
		playCount = PlayerPrefs.GetInt("PlayerData_PlayCount", -1);
	} // End LoadPlayerData

	/// <summary>
	/// Rebuilds each list string from scratch, so [24, 31] is stored as "24|31|". isAD is stored as
	/// "True" or "False", which bool.Parse reads back.
	/// </summary>
	public void SavePlayerData(){
		PlayerPrefs.SetFloat("PlayerData_Level", level);
		PlayerPrefs.SetInt("PlayerData_Exp", exp);
		PlayerPrefs.SetInt("PlayerData_Gold", gold);
		string purchaseLoad = string.Empty;
		try{
			for(int i = 0; i < purchaseMusicList.Count; i++){
				purchaseLoad += purchaseMusicList[i] + "|";
			} // End for
			PlayerPrefs.SetString("PlayerData_PurchaseList", purchaseLoad);
		}catch(System.Exception e){
			Debug.LogError(e);
		}
		PlayerPrefs.SetInt("PlayerData_Episode", episode);
		PlayerPrefs.SetInt("PlayerData_LockEpisode", lockEpisode);
		PlayerPrefs.SetFloat("PlayerData_Speed", speed);
		PlayerPrefs.SetInt("PlayerData_Difficulty", difficulty);
		PlayerPrefs.SetString("PlayerData_IsAD", isAD.ToString());
		try{
			PlayerPrefs.SetString("PlayerData_ModSet", hardMod.ToString() + "|" + 
							ghostMod.ToString() + "|" + mirrorMod.ToString() + "|" + showUI.ToString() + "|" 
							+ showBG.ToString());
		}catch(System.Exception e){
			Debug.LogError(e);
		}
		
		PlayerPrefs.SetFloat("PlayerData_Sync", sync);

		string receiveLoad = string.Empty;
		try{
			for(int i = 0; i < receivedCouponList.Count; i++){
				receiveLoad += receivedCouponList[i] + "|";
			} // End for
			PlayerPrefs.SetString("PlayerData_CouponList", receiveLoad);
		}catch(System.Exception e){
			Debug.LogError(e);
		}

		string purchaseSkinLoad = string.Empty;
		try{
			for(int i = 0; i < purchaseSkinItemList.Count; i++){
				purchaseSkinLoad += purchaseSkinItemList[i] + "|";
			} // End for
			PlayerPrefs.SetString("PlayerData_SkinItemList", purchaseSkinLoad);
		}catch(System.Exception e){
			Debug.LogError(e);
		}
		PlayerPrefs.SetInt("PlayerData_WearNote", wearNote);
		PlayerPrefs.SetInt("PlayerData_WearEffect", wearEffect);
		PlayerPrefs.SetInt("PlayerData_PlayCount", playCount);
	} // End SavePlayerData

	/// <summary>
	/// These are linear scans: each returns true on the first equal ID and false for an empty list.
	/// </summary>
	public bool FindCoupon(int id){
		for(int i = 0; i < receivedCouponList.Count; i++){
			if(receivedCouponList[i] == id)
				return true;
		}
		return false;
	} // End FindCoupon

	public bool FindPurchaseMusic(int id){
		for(int i = 0; i < purchaseMusicList.Count; i++){
			if(purchaseMusicList[i] == id)
				return true;
		}
		return false;
	}

	public bool FindPurchaseSkin(int id){
		for(int i = 0; i < purchaseSkinItemList.Count; i++){
			if(purchaseSkinItemList[i] == id)
				return true;
		}
		return false;
	}
}

/*
 * Describes each song (metadata, audio, preview range and per-difficulty note charts) and keeps
 * the list of them in a MusicDB_R that survives scene loads, searched by ID or episode. Music_R
 * stores per-difficulty results in PlayerPrefs, and unlocks a song by adding its ID to
 * PlayerDBManager_R.purchaseMusicList and saving, either free through LockOFF or for gold through
 * Purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Music_R{
	public int ID;
	public int EpisodeID;
	public string Name;
	public string Composer;
	public string Bpm;
	public Sprite AlbumArt;
	public List<int> LevelList;
	public int reqGold;
	public AudioClip Audio;
	public float PrevAudioMin;
	public float PrevAudioMax;
	public TextAsset[] NoteData = new TextAsset[3];

	/// <summary>
	/// ID 7 at difficulty 2 uses the key "Music_7_2_Result"; an unplayed chart returns "0|0|false",
	/// in the same score|judge|fullCombo order that SaveResult writes.
	/// </summary>
	public string LoadResult(int difficulty){
		return PlayerPrefs.GetString("Music_" + ID + "_" + difficulty + "_Result", "0|0|false");
	}

	public void SaveResult(int difficulty, int score, float judgePercent, bool fullCombo){
		PlayerPrefs.SetString("Music_" + ID + "_" + difficulty + "_Result", score + "|" + judgePercent + "|"
																			 + fullCombo.ToString());
	}

	public Sprite LoadAlbumArt(){
		return AlbumArt;
	}

	/// <summary>
	/// difficulty indexes the three-slot array, so only 0, 1 and 2 are valid.
	/// </summary>
	public TextAsset LoadNoteData(int difficulty){
		return NoteData[difficulty];
	}

	public AudioClip LoadAudio(){
		return Audio;
	}

	public void LockOFF(){
		if(PlayerDBManager_R.Instance.FindPurchaseMusic(ID)){
			DialogUIManager.instance.SetEnter("알림", "이미 구매한 곡입니다.");
			return;
		} // End If
		DialogUIManager.instance.SetEnter("알림", Name + "의 잠금이 해제 되었습니다.");
		PlayerDBManager_R.Instance.purchaseMusicList.Add(ID);
		PlayerDBManager_R.Instance.SavePlayerData();
	} // End LockOFF

	/// <summary>
	/// The gold argument is only checked; the price is taken from PlayerDBManager_R.gold. With 300
	/// gold and reqGold 200 it unlocks and leaves 100; with reqGold 350 it shows the
	/// not-enough-gold dialog and returns false.
	/// </summary>
	public bool Purchase(int gold){
		if(gold - reqGold >= 0){
			DialogUIManager.instance.SetEnter("알림", Name + "의 잠금이 해제 되었습니다.");
			PlayerDBManager_R.Instance.gold -= reqGold;
			PlayerDBManager_R.Instance.purchaseMusicList.Add(ID);
			PlayerDBManager_R.Instance.UpdateTextData();
			PlayerDBManager_R.Instance.SavePlayerData();
			return true;
		} // End If
		DialogUIManager.instance.SetEnter("알림", "골드가 부족합니다.");
		return false;
	} // End Purchase
}

public class MusicDB_R : MonoBehaviour {
	public static MusicDB_R instance;
	public List<Music_R> MusicList;

	private void Awake(){
		instance = this;
		DontDestroyOnLoad(gameObject);
	} // End Awake

	public List<Music_R> FindMusicWithEpisodeNumber(int episodeNum){
		List<Music_R> FindResult = new List<Music_R>();
		for(int i = 0; i < MusicList.Count; i++){
			if(MusicList[i].EpisodeID == episodeNum){
				FindResult.Add(MusicList[i]);
			} // End If
		} // End for

		return FindResult;
	} // End FindMusicWithEpisodeNumber

	/// <summary>
	/// Returns the first song with that ID, or null when none matches.
	/// </summary>
	public Music_R FindMusicWithID(int ID){
		for(int i = 0; i < MusicList.Count; i++){
			if(MusicList[i].ID == ID){
				return MusicList[i];
			} // End If
		} // End for
		return null;
	} // End FindMusicWithID

	/// <summary>
	/// Songs with EpisodeID 0 form the free-play set, so this gives the same list as
	/// FindMusicWithEpisodeNumber(0).
	/// </summary>
	public List<Music_R> FindMusicWithFreePlay(){
		List<Music_R> FindResult = new List<Music_R>();
		for(int i = 0; i < MusicList.Count; i++){
			if(MusicList[i].EpisodeID == 0){
				FindResult.Add(MusicList[i]);
			} // End If
		} // End for

		return FindResult;
	}
}

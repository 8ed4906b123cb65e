/*
 * Redeems typed coupon codes. CheckValue matches the text against the coupon list and refuses IDs
 * already in PlayerDBManager_R.receivedCouponList. Otherwise Coupon_R.Use grants gold, a skin
 * item, a song or level, and the ID is then recorded and saved.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Coupon_R{
	public enum GetItem{
		gold, item, music, exp
	}
	public int ID;
	public string value;
	public GetItem getItem;
	public int itemID;
	public int goldValue;
	public float expValue;

	/// <summary>
	/// Only the field that matches getItem is read: goldValue for gold, itemID for item and music,
	/// expValue for exp.
	/// </summary>
	public void Use(){
		switch(getItem){
			case GetItem.gold:{
				PlayerDBManager_R.Instance.gold += goldValue;
				PlayerDBManager_R.Instance.SavePlayerData();
				DialogUIManager.instance.SetEnter("알림", goldValue + "원이 지급 되었습니다.");
				// SetTextData runs only when a gold label was already cached, since it looks up
				// the tagged labels in the current scene.
				if(PlayerDBManager_R.Instance.goldText != null)
					PlayerDBManager_R.Instance.SetTextData();
				break;
			}
			case GetItem.item:{
				SkinItem_R target = SkinItemDB_R.instance.FindSkinItemWithID(itemID);
				target.LockOFF();
				break;
			}
			case GetItem.music:{
				Music_R target = MusicDB_R.instance.FindMusicWithID(itemID);
				target.LockOFF();
				break;
			}
			case GetItem.exp:{
				// expValue is added to level, not to the exp field, then clamped to 1–20; level
				// 19.5 plus 1 gives 20, not 20.5.
				PlayerDBManager_R.Instance.level += expValue;
				PlayerDBManager_R.Instance.level = Mathf.Clamp(PlayerDBManager_R.Instance.level, 1, 20);
				PlayerDBManager_R.Instance.SavePlayerData();
				DialogUIManager.instance.SetEnter("알림", expValue + "EXP가 지급 되었습니다.");
				if(PlayerDBManager_R.Instance.levelText != null)
					PlayerDBManager_R.Instance.SetTextData();
				break;
			}
		}
	}
}

public class CouponDB_R : MonoBehaviour {
	public static CouponDB_R instance;
	public List<Coupon_R> CouponList;

	private void Awake(){
		instance = this;
	} // End Awake

	/// <summary>
	/// Only the first coupon whose value equals data is considered; its ID is recorded after Use,
	/// so the second save stores both the grant and the used coupon.
	/// </summary>
	public bool CheckValue(string data){
		for(int i = 0; i < CouponList.Count; i++){
			if( CouponList[i].value == data ){
				if(PlayerDBManager_R.Instance.FindCoupon(CouponList[i].ID)){
					DialogUIManager.instance.SetEnter("알림", "이미 사용한 쿠폰 입니다.");
					return false;
				}
				CouponList[i].Use();
				PlayerDBManager_R.Instance.receivedCouponList.Add(CouponList[i].ID);
				PlayerDBManager_R.Instance.SavePlayerData();
				return true;
			} // End If
		} // End for
		DialogUIManager.instance.SetEnter("알림", "유효하지 않는 쿠폰입니다.");
		return false;
	} // End CheckValue
}

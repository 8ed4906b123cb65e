/*
 * Describes one serializable skin item and loads its icon and in-game sprites from Resources by
 * name; unlocking adds the ID to the player's purchased list, saves, and reports the outcome
 * through an Enter dialog.
 */
using UnityEngine;

[System.Serializable]
public class SkinItem_R
{
    [System.Serializable]
    public enum Category
    {
        note,
        effect
    }

    public string Name;
    public Category category;
    public int ID; 
    public int reqGold; 
    /// <summary>
    /// The icon prefab; LoadIcon loads the sprite of the same name.
    /// </summary>
    public GameObject Icon; 
    public string InGame;
    public int InGameID; 

    /// <summary>
    /// 아이콘 이미지 파일 로드 //
    /// </summary>
    public Sprite LoadIcon()
    {
        try
        {
            // Resources.Load gives null for a missing sprite; an exception, such as one from
            // reading a null Icon's name, is logged and also yields null.
            return Resources.Load<Sprite>("2D/Skin/Icon/" + Icon.name);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
            return null;
        }
    }

    /// <summary>
    /// 인게임 스킨 이미지 파일 로드 //
    /// </summary>
    public Sprite LoadInGame()
    {
        try
        {
            return Resources.Load<Sprite>("2D/Skin/InGame/" + InGame);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
            return null;
        }
    }
    /// <summary>
    /// 개발용 잠금 해제 //
    /// </summary>
    public void LockOFF()
    {
        // Unlocks without spending gold, but an already purchased ID only gets a notice.
        if (PlayerDBManager_R.Instance.FindPurchaseSkin(ID))
        {
            DialogUIManager.instance.SetEnter("알림", "이미 구매한 스킨입니다.");
            return;
        }
        DialogUIManager.instance.SetEnter("알림", Name + "의 잠금이 해제 되었습니다.");
        PlayerDBManager_R.Instance.purchaseSkinItemList.Add(ID);
        PlayerDBManager_R.Instance.SavePlayerData();
    }

    /// <summary>
    /// 잠금 해제 //
    /// </summary>
    public bool Purchase(int gold)
    {
        // The check uses the gold argument while the cost comes off the player's stored gold; with
        // gold 100 and reqGold 80, 20 >= 0 passes and the player loses 80.
        if (gold - reqGold >= 0)
        {
            DialogUIManager.instance.SetEnter("알림", Name + "의 잠금이 해제 되었습니다.");
            PlayerDBManager_R.Instance.gold -= reqGold;
            PlayerDBManager_R.Instance.purchaseSkinItemList.Add(ID);
            PlayerDBManager_R.Instance.UpdateTextData();
            PlayerDBManager_R.Instance.SavePlayerData();
            return true;
        }
        else
        {
            DialogUIManager.instance.SetEnter("알림", "골드가 부족합니다.");
            return false;
        }
    }
}

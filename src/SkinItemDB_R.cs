/*
 * Holds the persistent list of skin items and answers lookups by category or ID with linear scans.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinItemDB_R : MonoBehaviour
{
    public static SkinItemDB_R instance;

    public List<SkinItem_R> SkinList;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 분류가 일치하는 스킨 리스트 //
    /// </summary>
    public List<SkinItem_R> FindSkinItemWithCategory(SkinItem_R.Category c)
    {
        // A new list is built on each call, and it is empty when nothing matches.
        List<SkinItem_R> items = new List<SkinItem_R>();
        for (int i = 0; i < SkinList.Count; i++)
        {
            if (SkinList[i].category == c)
            {
                items.Add(SkinList[i]);
            }
        }
        return items;
    }

    /// <summary>
    /// ID가 일치하는 스킨 //
    /// </summary>
    public SkinItem_R FindSkinItemWithID(int ID)
    {
        // Returns the first item with the ID, or null if none has it.
        for (int i = 0; i < SkinList.Count; i++)
        {
            if (SkinList[i].ID == ID)
            {
                return SkinList[i];
            }
        }
        return null;
    }

}

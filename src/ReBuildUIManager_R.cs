/*
 * Builds the skin shop screen when the scene starts. It lays out one slot per note skin and one
 * per effect skin in two-row grids, and marks each slot as worn, owned or for sale from the
 * player's saved data. Awake stores the static instance, fills both grids, then has the dialog and
 * player-data managers set up purchase handling and text. OnBack saves player data before
 * returning to the main scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReBuildUIManager_R : MonoBehaviour
{
    #region Singleton
    public static ReBuildUIManager_R instance;
    #endregion

    #region SkinItem Slot prefab
    public GameObject skinItemSlotPrefab;
    #endregion

    #region Note Item data
    public List<SkinItem_R> noteItems;
    #endregion

    #region JudgeLine Item data
    public List<SkinItem_R> judgeLineItems;
    #endregion

    #region Note SkinItem Zip
    public GameObject noteZip;
    #endregion

    #region JudgeLine SkinItem Zip
    public GameObject judgeLineZip;
    #endregion

    #region temp Prefab
    /// <summary>
    /// Reused for whichever slot is being built; after CreateSlots it still points at the last slot
    /// created.
    /// </summary>
    private GameObject temp;
    #endregion

    #region Slot Transform
    /// <summary>
    /// Grid origin, gaps and cell size used by both loops in CreateSlots.
    /// </summary>
    public Vector2 basicVector2;
    public Vector2 marginVector2;
    public Vector2 slotSize;
    #endregion

    #region WearSlot
    public ItemSlot_R wearNoteSlot, wearEffectSlot;
    #endregion

    private void Awake()
    {
        instance = this;

        CreateSlots();

        DialogUIManager.instance.SetOnPurchase();
        PlayerDBManager_R.Instance.SetTextData();
    }


    #region Create Slot
    private void CreateSlots()
    {
        #region Create Note Slot
        noteItems = SkinItemDB_R.instance.FindSkinItemWithCategory(SkinItem_R.Category.note);

        for (int i = 0; i < noteItems.Count; i++)
        {
            temp = Instantiate(skinItemSlotPrefab, noteZip.transform);
            temp.transform.localScale = new Vector3(1f, 1f, 1f);
            // Slot i goes to column i/2 and row i%2, so items fill top then bottom before moving
            // right; e.g. basic (0,0), margin (10,10), size (100,100), i=3 gives x = 10 + 110*1 =
            // 120, y = -110.
            temp.GetComponent<RectTransform>().anchoredPosition = new Vector2(basicVector2.x + marginVector2.x + (slotSize.x + marginVector2.x) * (i / 2), basicVector2.y - (slotSize.y + marginVector2.y) * (i % 2));
            // Keeps the world x and y from the anchored placement but forces world z to 0.
            temp.GetComponent<RectTransform>().position = new Vector3(temp.transform.position.x, temp.transform.position.y, 0f);
            temp.GetComponent<ItemSlot_R>().SetData(noteItems[i]);

            // The worn check runs first, so a worn skin shows as equipped even if it is also in
            // the purchase list.
            if (noteItems[i].ID == PlayerDBManager_R.Instance.wearNote)
            {
                temp.GetComponent<ItemSlot_R>().IsEquip();
            }
            else if (PlayerDBManager_R.Instance.FindPurchaseSkin(noteItems[i].ID))
            {
                temp.GetComponent<ItemSlot_R>().SetEquip();
            }
            else
            {
                temp.GetComponent<ItemSlot_R>().SetBuy();
            }
        }
        #endregion

        #region Create Effect Slot
        // Effect-category items are kept in judgeLineItems and laid out the same way, checked
        // against wearEffect.
        judgeLineItems = SkinItemDB_R.instance.FindSkinItemWithCategory(SkinItem_R.Category.effect);

        for (int i = 0; i < judgeLineItems.Count; i++)
        {
            temp = Instantiate(skinItemSlotPrefab, judgeLineZip.transform);
            temp.transform.localScale = new Vector3(1f, 1f, 1f);
            temp.GetComponent<RectTransform>().anchoredPosition = new Vector2(basicVector2.x + marginVector2.x + (slotSize.x + marginVector2.x) * (i / 2), basicVector2.y - (slotSize.y + marginVector2.y) * (i % 2));
            temp.GetComponent<RectTransform>().position = new Vector3(temp.transform.position.x, temp.transform.position.y, 0f);
            temp.GetComponent<ItemSlot_R>().SetData(judgeLineItems[i]);

            if (judgeLineItems[i].ID == PlayerDBManager_R.Instance.wearEffect)
            {
                temp.GetComponent<ItemSlot_R>().IsEquip();
            }
            else if (PlayerDBManager_R.Instance.FindPurchaseSkin(judgeLineItems[i].ID))
            {
                temp.GetComponent<ItemSlot_R>().SetEquip();
            }
            else
            {
                temp.GetComponent<ItemSlot_R>().SetBuy();
            }
        }
        #endregion
    }
    #endregion

    public void OnBack()
    {
        // Saved before the scene change so equip and purchase changes persist.
        PlayerDBManager_R.Instance.SavePlayerData();
        SoundManager_R.Instance.PlayTouchBGS();
        SceneManager_R.Instance.MainScene();
    }
}

/*
 * Shows one skin item in a shop list and lets the player buy it or wear it. SetData fills the
 * texts and adds the item's icon, and then exactly one of SetBuy, SetEquip or IsEquip puts the
 * button in its state. Buying moves a slot to the equip state. Equipping resets the slot stored on
 * ReBuildUIManager_R for that category, saves the item ID in player data and stores this slot in
 * its place. While the object is active, a coroutine tints the icon with a new colour every 1.5
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemSlot_R : MonoBehaviour
{
    private SkinItem_R item;

    public Text title;
    public Text reqGoldText;
    public RectTransform iconTransform;
    public Button actionButton;

    public GameObject equiped;

    public Vector3 temp;
    Image icon;
    bool isLoop;

    /// <summary>
    /// Holds at most the three most recent colour indices: at three entries the oldest is removed
    /// before a new one is added, so [0, 2, 4] plus 1 becomes [2, 4, 1].
    /// </summary>
    public List<int> colorChecks = new List<int>();

    /// <summary>
    /// Each frame a nonzero world z is set back to 0; x and y are kept.
    /// </summary>
    private void Update()
    {
        if (GetComponent<RectTransform>().position.z != 0)
        {
            temp = transform.position;
            temp.z = 0;
            GetComponent<RectTransform>().position = temp;
        }
    }

    /// <summary>
    /// Deactivating the GameObject stops its coroutines, so each activation starts one fresh colour
    /// loop.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine("ColorSwipe");
    }

    /// <summary>
    /// Every 1.5 seconds the icon gets one of five colours. Up to five draws try to find a colour
    /// not among the last three used. If all five miss, the last draw is used anyway. icon is only
    /// set when the item has an Icon; without one no colour is given.
    /// </summary>
    IEnumerator ColorSwipe()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.5f);
            Color colors = Color.black;

            int rand = 0;

            for (int i = 0; i < 5; i++)
            {
                rand = Random.Range(0, 5);

                if (colorChecks.Count >= 0)
                {
                    if (!colorChecks.Contains(rand))
                    {
                        if (colorChecks.Count > 2)
                            colorChecks.RemoveAt(0);

                        colorChecks.Add(rand);
                        break;
                    }
                }
            }

            switch (rand)
            {
                case 0:
                    ColorUtility.TryParseHtmlString("#e0e0e0", out colors);
                    break;
                case 1:
                    ColorUtility.TryParseHtmlString("#e57373", out colors);
                    break;
                case 2:
                    ColorUtility.TryParseHtmlString("#26c6da", out colors);
                    break;
                case 3:
                    ColorUtility.TryParseHtmlString("#e040fb", out colors);
                    break;
                case 4:
                    ColorUtility.TryParseHtmlString("#E9F051", out colors);
                    break;
            }

            if (icon != null)
            {
                icon.color = colors;
            }
        }
    }

    /// <summary>
    /// Shows the equipped mark and clears the button's listeners, so pressing it does nothing.
    /// Stores this slot as the worn slot for note or effect items; other categories are not stored.
    /// </summary>
    public void IsEquip()
    {
        equiped.SetActive(true);
        actionButton.transform.GetChild(0).GetComponent<Text>().text = "EQUIPED";
        actionButton.onClick.RemoveAllListeners();

        switch (item.category)
        {
            case SkinItem_R.Category.note:
                ReBuildUIManager_R.instance.wearNoteSlot = this;
                break;
            case SkinItem_R.Category.effect:
                ReBuildUIManager_R.instance.wearEffectSlot = this;
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// The icon copy is parented to iconTransform with worldPositionStays false, so it takes the
    /// parent's local layout.
    /// </summary>
    public void SetData(SkinItem_R i)
    {
        item = i;

        title.text = i.Name;
        reqGoldText.text = i.reqGold.ToString();
        
        if (i.Icon != null)
        {
            GameObject temp = Instantiate(i.Icon, iconTransform, false);
            icon = temp.GetComponent<Image>();
        }
    }

    public void SetEquip()
    {
        equiped.SetActive(false);
        actionButton.transform.GetChild(0).GetComponent<Text>().text = "EQUIP";
        actionButton.onClick.RemoveAllListeners();
        actionButton.onClick.AddListener(OnEquip);
    }
    /// <summary>
    /// The slot stored for this category is reset to EQUIP first, so it must not be null; then this
    /// item's ID is stored and this slot becomes the worn slot. Other categories only run IsEquip
    /// and save.
    /// </summary>
    public void OnEquip()
    {
        switch (item.category)
        {
            case SkinItem_R.Category.note:
                ReBuildUIManager_R.instance.wearNoteSlot.SetEquip();
                PlayerDBManager_R.Instance.wearNote = item.ID;
                break;
            case SkinItem_R.Category.effect:
                ReBuildUIManager_R.instance.wearEffectSlot.SetEquip();
                PlayerDBManager_R.Instance.wearEffect = item.ID;
                break;
            default:
                break;
        }
        IsEquip();
        PlayerDBManager_R.Instance.SavePlayerData();
    }

    public void SetBuy()
    {
        equiped.SetActive(false);
        actionButton.transform.GetChild(0).GetComponent<Text>().text = "Buy";
        actionButton.onClick.RemoveAllListeners();
        actionButton.onClick.AddListener(OnBuy);
    }

    public void OnBuy()
    {
        DialogUIManager.instance.SetYesNo("구매", item.Name + "의 잠금을 해제하시겠습니까?", Buy);
    }

    /// <summary>
    /// The button moves to the equip state only when Purchase returns true for the current gold;
    /// player data is saved either way.
    /// </summary>
    public void Buy()
    {
        if(item.Purchase(PlayerDBManager_R.Instance.gold))
        {
            SetEquip();
        }

        PlayerDBManager_R.Instance.SavePlayerData();
    }
}

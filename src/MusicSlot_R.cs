/*
 * Shows one song in a list slot: SetData copies its album, names, level numbers and price into the
 * UI. The buy button asks for confirmation through a yes/no dialog, which then calls Buy. Start
 * and Update keep the slot's z position at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicSlot_R : MonoBehaviour
{
    public Music_R music;

    public Image albumArt;      // 앨범 이미지 
    public Text musicName;      // 곡 이름
    public Text musicComposer;  // 작곡가 
    public Text reqGoldText;

    public Text basic;          // 베이직 
    public Text hard;           // 하드 
    public Text pro;            // 프로 

    public Button btn; 

    public GameObject lockImage;

    public Vector3 temp;

    private void Start()
    {
        // 모든 앨범 슬롯의 z value를 표준으로 갱신.
        temp = transform.position;
        temp.z = 0.0f;
        GetComponent<RectTransform>().position = temp;
    }

    private void Update()
    {
        // z value는 항상 0 이 되도록.
        if (GetComponent<RectTransform>().position.z != 0.0f)
        {
            temp = transform.position;
            temp.z = 0.0f;
            GetComponent<RectTransform>().position = temp;
        }
    }



    public void SetData(Music_R data)
    {
        // 음악의 데이터를 지정합니다.
        music = data;
        albumArt.sprite = music.LoadAlbumArt();
        musicName.text = music.Name;
        musicComposer.text = music.Composer;

        // 지정된 난이도를 표시합니다.
        basic.text = music.LevelList[0].ToString();
        hard.text = music.LevelList[1].ToString();
        pro.text = music.LevelList[2].ToString();
        reqGoldText.text = music.reqGold.ToString();
    }

    public void SetBuy()
    {
        // 자물쇠를 표시합니다.
        lockImage.SetActive(true);
    }
    public void OnBuy()
    {
        // Buy is passed as the callback, so the purchase runs only when the player confirms in the
        // dialog.
        DialogUIManager.instance.SetYesNo("구매", music.Name + "의 잠금을 해제 하시겠습니까?", Buy);
    }
    public void Buy()
    {
        // Purchase is given the player's current gold; the lock hides only when it returns true,
        // but the player data is saved either way.
        if (music.Purchase(PlayerDBManager_R.Instance.gold))
        {
            lockImage.SetActive(false);
        }
        PlayerDBManager_R.Instance.SavePlayerData();
    }

    public void LoadPlayReady()
    {
        FreePlayUIManager.instance.OnOpenPlayReady(music);
    }
}

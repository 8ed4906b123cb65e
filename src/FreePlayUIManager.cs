/*
 * Builds the free-play song list and drives the play-ready panels where the player picks
 * difficulty, note speed and play modes before starting a song. Awake lays out one slot per
 * free-play song in a two-row scrolling grid and marks unpurchased songs for sale. Choosing a slot
 * calls OnOpenPlayReady, which stores the song in selectMusic, restarts the preview loop on the
 * sound manager and fills the first panel; OnOpenPlayReady2 fills a second panel from that same
 * selectMusic, so it must come after the first. Difficulty, speed and mode flags live on the
 * player data manager, which this class reads, changes and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FreePlayUIManager : MonoBehaviour
{
    public static FreePlayUIManager instance;
    /// <summary>
    /// Instantiated once per free-play song under scollList; each copy must carry a MusicSlot_R and
    /// a RectTransform.
    /// </summary>
    public GameObject MusicSlotPrefab;

    public List<Music_R> musics;
	public GameObject scollList;
    /// <summary>
    /// Holds the slot being set up; each loop pass overwrites it.
    /// </summary>
    GameObject temp;

    /// <summary>
    /// Only x is computed, in CreateSlots; y is used as set and marks the top row's height.
    /// </summary>
    public Vector2 basicVector2;
    public Vector2 marginVector2;
    public Vector2 slotSize;

    // Music Play Mode
    public Image[] modeBackground;
    public Music_R selectMusic;

    /// <summary>
    /// Indexed by difficulty 0 to 2; the three arrays ending in List belong to panel 0 and the
    /// three ending in List2 to panel 1, and the two sets are kept in step.
    /// </summary>
    public GameObject[] levelBtnList;
    public GameObject[] levelTxtList;
    public GameObject[] levelTxt2List;

    public GameObject[] levelBtnList2;
    public GameObject[] levelTxtList2;
    public GameObject[] levelTxt2List2;

    /// <summary>
    /// Element 0 is filled by OnOpenPlayReady and element 1 by OnOpenPlayReady2, so each array
    /// needs two entries.
    /// </summary>
    public Text[] playReadyBpm;
    public Text[] playReadyComposer;
    public Text[] playReadyMusicName;
    public Text[] speedText;

    public Text modeNameText;
    public Text modeExplain;

    public string[] modeNames;
    public string[] modeExplains;

    /// <summary>
    /// modeBackground, modeShortNames and modeActiveText are indexed 0 to 4 in the same order as
    /// the mode cases in OnMode.
    /// </summary>
    public Text[] modeShortNames;
    public Text[] modeActiveText;
    /// <summary>
    /// Element 0 colours a mode that is on, element 1 one that is off.
    /// </summary>
    public Color[] modeActiveColors;

    public GameObject nextSpeed;
    public GameObject prevSpeed;

    public GameObject PlayReady;

    /// <summary>
    /// Elements 0 to 2 are the selected look of each difficulty and element 3 the unselected look
    /// used by ReLevelSelect.
    /// </summary>
    public Sprite[] levelSprite;
    /// <summary>
    /// Element 0 is the off background and element 1 the on background.
    /// </summary>
    public Sprite[] modeSprite;

    private void Awake()
    {
        // The singleton is set before building slots, so slot code run during CreateSlots can
        // already reach it.
        instance = this;    

        CreateSlots();
        DialogUIManager.instance.SetOnPurchase();
        PlayerDBManager_R.Instance.SetTextData();
    }
    /// <summary>
    /// Column is i / 2 and row is i % 2, so songs fill top then bottom before moving right. Example
    /// with slotSize.x 200 and marginVector2.x 20 for 7 songs: width is 220 * 4 + 20 = 900,
    /// basicVector2.x is -450 + 60 = -390, and song 5 (column 2, row 1) sits at x = -390 + 20 + 220
    /// * 2 = 70.
    /// </summary>
    void CreateSlots()
    {
        musics = MusicDB_R.instance.FindMusicWithFreePlay();
        // Slots are laid out in two rows, so the width counts columns as (Count + 1) / 2, rounding
        // up: 7 songs take 4 columns.
        scollList.GetComponent<RectTransform>().sizeDelta = new Vector2(((slotSize.x + marginVector2.x) * ((musics.Count + 1) / 2) + marginVector2.x), 600);

        // Keeps the current x and sets the list's anchored y to 600.
        scollList.GetComponent<RectTransform>().anchoredPosition = new Vector2(scollList.GetComponent<RectTransform>().anchoredPosition.x, 600);
        //길이 게산
        //왼쪽 위 기준좌표구하기
        basicVector2.x = -(scollList.GetComponent<RectTransform>().sizeDelta.x / 2) + marginVector2.x + (marginVector2.x * 2);

        for (int i = 0; i < musics.Count; i++)
        {
            temp = Instantiate(MusicSlotPrefab, scollList.transform);
            temp.transform.localScale = new Vector3(1, 1, 1);
            //좌표 계산
            //좌표 부여
            temp.GetComponent<RectTransform>().anchoredPosition = new Vector2(basicVector2.x + marginVector2.x + ((slotSize.x + marginVector2.x) * (i / 2)), basicVector2.y - ((slotSize.y + marginVector2.y) * (i % 2)));
            // Zeroes the world z after the anchored placement, keeping world x and y.
            temp.GetComponent<RectTransform>().position = new Vector3(temp.transform.position.x, temp.transform.position.y, 0);
            temp.GetComponent<MusicSlot_R>().SetData(musics[i]);

            // Songs the player has not bought switch to the buy state; bought ones keep the state
            // SetData gave them.
            if (!PlayerDBManager_R.Instance.FindPurchaseMusic(musics[i].ID))
            {
                temp.GetComponent<MusicSlot_R>().SetBuy();
            }
        }
    }

    /// <summary>
    /// Player data is saved before leaving for the main scene.
    /// </summary>
    public void OnBack()
    {
        PlayerDBManager_R.Instance.SavePlayerData();

        SoundManager_R.Instance.PlayTouchBGS();
        SceneManager_R.Instance.MainScene();
    }
    /// <summary>
    /// Resets the old difficulty's buttons to the unselected look, then highlights the new one in
    /// both panels. ReLevelSelect must read difficulty before it is overwritten, or the old
    /// highlight would stay. Picking the same level resets and then re-highlights it. The text
    /// colours are chosen only for 0, 1 and 2.
    /// </summary>
    public void OnChangeLevel(int difficulty)
    {
        SoundManager_R.Instance.PlayTouchBGS();
        ReLevelSelect(PlayerDBManager_R.Instance.difficulty);
        PlayerDBManager_R.Instance.difficulty = difficulty;
        levelBtnList[difficulty].GetComponent<Image>().sprite = levelSprite[difficulty];
        levelBtnList2[difficulty].GetComponent<Image>().sprite = levelSprite[difficulty];

        switch (difficulty)
        {
            case 0:
                levelTxtList[difficulty].GetComponent<Text>().color = new Color32(66, 165, 245, 255);
                levelTxt2List[difficulty].GetComponent<Text>().color = new Color32(66, 165, 245, 255);

                levelTxtList2[difficulty].GetComponent<Text>().color = new Color32(66, 165, 245, 255);
                levelTxt2List2[difficulty].GetComponent<Text>().color = new Color32(66, 165, 245, 255);
                break;
            case 1:
                levelTxtList[difficulty].GetComponent<Text>().color = new Color32(255, 145, 0, 255);
                levelTxt2List[difficulty].GetComponent<Text>().color = new Color32(255, 145, 0, 255);

                levelTxtList2[difficulty].GetComponent<Text>().color = new Color32(255, 145, 0, 255);
                levelTxt2List2[difficulty].GetComponent<Text>().color = new Color32(255, 145, 0, 255);
                break;
            case 2:
                levelTxtList[difficulty].GetComponent<Text>().color = new Color32(229, 115, 115, 255);
                levelTxt2List[difficulty].GetComponent<Text>().color = new Color32(229, 115, 115, 255);

                levelTxtList2[difficulty].GetComponent<Text>().color = new Color32(229, 115, 115, 255);
                levelTxt2List2[difficulty].GetComponent<Text>().color = new Color32(229, 115, 115, 255);
                break;
        }
    }
    /// <summary>
    /// Gives the difficulty's buttons in both panels the unselected sprite and white texts.
    /// </summary>
    void ReLevelSelect(int difficulty)
    {
        levelBtnList[difficulty].GetComponent<Image>().sprite = levelSprite[3];
        levelTxtList[difficulty].GetComponent<Text>().color = new Color32(255, 255, 255, 255);
        levelTxt2List[difficulty].GetComponent<Text>().color = new Color32(255, 255, 255, 255);

        levelBtnList2[difficulty].GetComponent<Image>().sprite = levelSprite[3];
        levelTxtList2[difficulty].GetComponent<Text>().color = new Color32(255, 255, 255, 255);
        levelTxt2List2[difficulty].GetComponent<Text>().color = new Color32(255, 255, 255, 255);
    }

    /// <summary>
    /// Any running preview loop is stopped before a new one starts, so only one LoopPrev runs.
    /// Player data is saved with the new playingMusic. Only panel 0 is filled; the current
    /// difficulty is highlighted there, and the three level numbers come from LevelList, which
    /// needs at least three entries.
    /// </summary>
    public void OnOpenPlayReady(Music_R select)
    {
        selectMusic = select;

        PlayReady.SetActive(true);
        PlayerDBManager_R.Instance.playingMusic = select.ID;

        // 기존 음악 정지
        if (SoundManager_R.Instance.isPrevPlayed)
        {
            SoundManager_R.Instance.StopCoroutine("LoopPrev");
            SoundManager_R.Instance.isPrevPlayed = false;
        }

        // 음악 출력
        SoundManager_R.Instance.StartCoroutine("LoopPrev", select);
        PlayerDBManager_R.Instance.SavePlayerData();

        playReadyBpm[0].text = "BPM" + selectMusic.Bpm;
        playReadyComposer[0].text = selectMusic.Composer;
        playReadyMusicName[0].text = selectMusic.Name;

        int d = PlayerDBManager_R.Instance.difficulty;
        levelBtnList[d].GetComponent<Image>().sprite = levelSprite[d];

        switch (d)
        {
            case 0:
                levelTxtList[d].GetComponent<Text>().color = new Color32(66, 165, 245, 255);
                levelTxt2List[d].GetComponent<Text>().color = new Color32(66, 165, 245, 255);
                break;
            case 1:
                levelTxtList[d].GetComponent<Text>().color = new Color32(255, 145, 0, 255);
                levelTxt2List[d].GetComponent<Text>().color = new Color32(255, 145, 0, 255);
                break;
            case 2:
                levelTxtList[d].GetComponent<Text>().color = new Color32(229, 115, 115, 255);
                levelTxt2List[d].GetComponent<Text>().color = new Color32(229, 115, 115, 255);
                break;
        }

        // F1 shows one decimal, so 2.0 reads "2.0".
        speedText[0].text = string.Format("{0:F1}", PlayerDBManager_R.Instance.speed);
        for (int i = 0; i < 3; i++)
        {
            levelTxtList[i].GetComponent<Text>().text = selectMusic.LevelList[i].ToString();
        }
    }

    /// <summary>
    /// Fills panel 1 from the selectMusic stored by OnOpenPlayReady and highlights the current
    /// difficulty there.
    /// </summary>
    public void OnOpenPlayReady2()
    {
        PlayerDBManager_R.Instance.SavePlayerData();

        playReadyBpm[1].text = "BPM" + selectMusic.Bpm;
        playReadyComposer[1].text = selectMusic.Composer;
        playReadyMusicName[1].text = selectMusic.Name;
        speedText[1].text = string.Format("{0:F1}", PlayerDBManager_R.Instance.speed);

        int d = PlayerDBManager_R.Instance.difficulty;
        levelBtnList2[d].GetComponent<Image>().sprite = levelSprite[d];

        switch (d)
        {
            case 0:
                levelTxtList2[d].GetComponent<Text>().color = new Color32(66, 165, 245, 255);
                levelTxt2List2[d].GetComponent<Text>().color = new Color32(66, 165, 245, 255);
                break;
            case 1:
                levelTxtList2[d].GetComponent<Text>().color = new Color32(255, 145, 0, 255);
                levelTxt2List2[d].GetComponent<Text>().color = new Color32(255, 145, 0, 255);
                break;
            case 2:
                levelTxtList2[d].GetComponent<Text>().color = new Color32(229, 115, 115, 255);
                levelTxt2List2[d].GetComponent<Text>().color = new Color32(229, 115, 115, 255);
                break;
        }

        for (int i = 0; i < 3; i++)
        {
            levelTxtList2[i].GetComponent<Text>().text = selectMusic.LevelList[i].ToString();
        }

        // Redraws all five mode toggles from the stored flags.
        for (int i = 0; i < 5; i++)
        {
            ModeBGChange(i);
        }
    }

    /// <summary>
    /// Only -1 and 1 change the speed; any other value just plays the touch sound.
    /// </summary>
    public void OnChangeSpeed(int num)
    { 
        SoundManager_R.Instance.PlayTouchBGS();

        switch(num)
        {
            case -1:
                SpeedSetting(-0.5f);
                break;
            case 1:
                SpeedSetting(0.5f);
                break;
        }
    }
    /// <summary>
    /// Steps speed by 0.5 within 0.5 to 9.5 and refreshes panel 0's speed text. At 9.0 a step up
    /// gives 9.5 and hides nextSpeed; a further step up gives 10.0, which is clamped back to 9.5.
    /// Stepping down from 9.5 lands in the else branch and shows both arrows again. Multiples of
    /// 0.5 are exact in float, so the == checks hold at the ends.
    /// </summary>
    void SpeedSetting(float addValue)
    {
        SoundManager_R.Instance.PlayTouchBGS();

        PlayerDBManager_R.Instance.speed += addValue;
        PlayerDBManager_R.Instance.speed = Mathf.Clamp(PlayerDBManager_R.Instance.speed, 0.5f, 9.5f);
        speedText[0].text = string.Format("{0:F1}", PlayerDBManager_R.Instance.speed);

        if(PlayerDBManager_R.Instance.speed == 9.5f)
        {
            nextSpeed.SetActive(false);
        }
        else if(PlayerDBManager_R.Instance.speed == 0.5f)
        {
            prevSpeed.SetActive(false);
        }
        else
        {
            nextSpeed.SetActive(true);
            prevSpeed.SetActive(true);
        }
    }
    /// <summary>
    /// Shows the mode's name and explanation, flips that mode's flag and redraws its toggle.
    /// Indexes outside 0 to 4 still need modeNames and modeExplains entries, but change no flag and
    /// draw nothing.
    /// </summary>
    public void OnMode(int currentModeViewer)
    {
        SoundManager_R.Instance.PlayTouchBGS();

        modeNameText.text = modeNames[currentModeViewer];
        modeExplain.text = modeExplains[currentModeViewer];     
        
        switch(currentModeViewer)
        {
            case 0:
                PlayerDBManager_R.Instance.hardMod = !PlayerDBManager_R.Instance.hardMod;
                break;
            case 1:
                PlayerDBManager_R.Instance.ghostMod = !PlayerDBManager_R.Instance.ghostMod;
                break;
            case 2:
                PlayerDBManager_R.Instance.mirrorMod = !PlayerDBManager_R.Instance.mirrorMod;
                break;
            case 3:
                PlayerDBManager_R.Instance.showUI = !PlayerDBManager_R.Instance.showUI;
                break;
            case 4:
                PlayerDBManager_R.Instance.showBG = !PlayerDBManager_R.Instance.showBG;
                break;
        }
        ModeBGChange(currentModeViewer);
    }
    /// <summary>
    /// Draws one toggle from its flag: on uses modeSprite[1], "ON" and modeActiveColors[0]; off
    /// uses modeSprite[0], "OFF" and modeActiveColors[1].
    /// </summary>
    void ModeBGChange(int currentModeViewer)
    {
        switch (currentModeViewer)
        {
            case 0:
                if (PlayerDBManager_R.Instance.hardMod)
                {
                    modeBackground[0].sprite = modeSprite[1];
                    modeActiveText[0].text = "ON";
                    modeActiveText[0].color = modeActiveColors[0];
                    modeShortNames[0].color = modeActiveColors[0];
                }
                else
                {
                    modeBackground[0].sprite = modeSprite[0];
                    modeActiveText[0].text = "OFF";
                    modeActiveText[0].color = modeActiveColors[1];
                    modeShortNames[0].color = modeActiveColors[1];
                }
                break;
            case 1:
                if (PlayerDBManager_R.Instance.ghostMod)
                {
                    modeBackground[1].sprite = modeSprite[1];
                    modeActiveText[1].text = "ON";
                    modeActiveText[1].color = modeActiveColors[0];
                    modeShortNames[1].color = modeActiveColors[0];
                }
                else
                {
                    modeBackground[1].sprite = modeSprite[0];
                    modeActiveText[1].text = "OFF";
                    modeActiveText[1].color = modeActiveColors[1];
                    modeShortNames[1].color = modeActiveColors[1];
                }
                break;
            case 2:
                if (PlayerDBManager_R.Instance.mirrorMod)
                {
                    modeBackground[2].sprite = modeSprite[1];
                    modeActiveText[2].text = "ON";
                    modeActiveText[2].color = modeActiveColors[0];
                    modeShortNames[2].color = modeActiveColors[0];
                }
                else
                {
                    modeBackground[2].sprite = modeSprite[0];
                    modeActiveText[2].text = "OFF";
                    modeActiveText[2].color = modeActiveColors[1];
                    modeShortNames[2].color = modeActiveColors[1];
                }
                break;
            case 3:
                if (PlayerDBManager_R.Instance.showUI)
                {
                    modeBackground[3].sprite = modeSprite[1];
                    modeActiveText[3].text = "ON";
                    modeActiveText[3].color = modeActiveColors[0];
                    modeShortNames[3].color = modeActiveColors[0];
                }
                else
                {
                    modeBackground[3].sprite = modeSprite[0];
                    modeActiveText[3].text = "OFF";
                    modeActiveText[3].color = modeActiveColors[1];
                    modeShortNames[3].color = modeActiveColors[1];
                }
                break;
            case 4:
                if (PlayerDBManager_R.Instance.showBG)
                {
                    modeBackground[4].sprite = modeSprite[1];
                    modeActiveText[4].text = "ON";
                    modeActiveText[4].color = modeActiveColors[0];
                    modeShortNames[4].color = modeActiveColors[0];
                }
                else
                {
                    modeBackground[4].sprite = modeSprite[0];
                    modeActiveText[4].text = "OFF";
                    modeActiveText[4].color = modeActiveColors[1];
                    modeShortNames[4].color = modeActiveColors[1];
                }
                break;
        }
    }

    /// <summary>
    /// Ends the song preview if it is playing and returns to the main background music.
    /// </summary>
    public void OutPlayReady()
    {
        if (SoundManager_R.Instance.isPrevPlayed)
        {
            SoundManager_R.Instance.StopCoroutine("LoopPrev");
            SoundManager_R.Instance.isPrevPlayed = false;
        }

        SoundManager_R.Instance.LoadMainBGM();
    }
    /// <summary>
    /// Saves, sets howJoinInGame to 1 and stops the preview before loading the in-game scene.
    /// </summary>
    public void OnPlayGame()
    {
        PlayerDBManager_R.Instance.SavePlayerData();

        SoundManager_R.Instance.PlayTouchBGS();
        PlayerDBManager_R.Instance.howJoinInGame = 1;

        // 프리뷰 종료
        if (SoundManager_R.Instance.isPrevPlayed)
        {
            SoundManager_R.Instance.StopCoroutine("LoopPrev");
            SoundManager_R.Instance.isPrevPlayed = false;
        }


        SceneManager_R.Instance.InGameScene();
    }
}

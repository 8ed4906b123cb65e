/*
 * Drives the song-select screen: Awake reads the saved episode and difficulty from
 * PlayerDBManager_R, fills the episode albums, loads that episode's songs from MusicDB_R and
 * highlights the saved difficulty. Button handlers then step through the song list with
 * wraparound, switch difficulty, open the play-ready panel with speed and mode toggles, or leave
 * for another scene. Every song change refreshes the album art, names, BPM and stored result,
 * restarts the preview coroutine on SoundManager_R and writes the chosen song ID back to the
 * player data. Every path that leaves the scene saves the player data and stops the preview first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MusicSelectUIManager_R : MonoBehaviour
{
    public Text  episodeName;
    public Text  episodeNumber;

    public Image prevAlbum;
    public Image currentAlbum;
    public Image nextAlbum;

    /// <summary>
    /// Index into EpisodeDB_R.instance.EpisodeList, copied from the player data when the scene
    /// loads.
    /// </summary>
    public int currentEpisode;

    public Image AlbumArt;
    public Image backgroundAlbumArt;
    public GameObject[] prevBtn;
    public GameObject[] nextBtn;

    public Text prevMusicName;
    public Text prevComposer;
    public Text currentMusicName;
    public Text currentComposer;
    public Text currentBpm;
    public Text scoreText;
    public Text judgeText;
    public Text judgeText2;
    /// <summary>
    /// Parallel arrays indexed by difficulty 0 to 2; OnChangeLevel and ReLevelSelect need the
    /// entries to have Image or Text components.
    /// </summary>
    public GameObject[] levelBtnList;
    public GameObject[] levelTxtList;
    public GameObject[] levelTxt2List;
    public Image rank;
    public Image fullcombo;
    public Text nextMusicName;
    public Text nextComposer;


    public Text modeNameText;
    public Text modeExplain;
    public Text modeActiveText;
    public Color[] modeActiveColors;

    public string[] modeTitleNames;
    public string[] modeExplains;




    /// <summary>
    /// Songs of the current episode; every ChangeDataMusic path indexes it, so it must hold at
    /// least one song.
    /// </summary>
    public List<Music_R> musics;                // 선택 가능한 음악 리스트.

    /// <summary>
    /// Index into musics, kept within 0 to musics.Count - 1 by the wraparound in MovePrevMusic and
    /// MoveNextMusic.
    /// </summary>
    public int currentMusic;            // 현재 곡
    /// <summary>
    /// Entries 0 to 2 are the selected look of each difficulty button, and entry 3 is the
    /// unselected look used by ReLevelSelect.
    /// </summary>
    public Sprite[] levelSprite;
    /// <summary>
    /// ScoreChange uses six entries, from index 0 for the lowest rank up to index 5 for a judge of
    /// 99.5 or more.
    /// </summary>
    public Sprite[] rankSprite;
    public Sprite fullComboSprite;
    /// <summary>
    /// Index 0 is the background for a mode that is off and index 1 for a mode that is on.
    /// </summary>
    public Sprite[] modeSprite;
    public Text speedText;

    public Text playReadyMusicName;
    public Text playReadyBpm;
    public Text playReadyComposer;

    public GameObject prevSpeed;
    public GameObject nextSpeed;

    

    /// <summary>
    /// Which of the five mode entries the play-ready panel shows; ModeSelect keeps it within the
    /// modeNames array.
    /// </summary>
    public int currentModeViewer;

    public string[] modeNames;
    public string[] modeFullNames;

    public Text modeName;
    public Text modeFullName;

    public Image modeBackground;
    //--------------------------------------------Music Data

    private void Awake()
    {
        // The player data is read from here onward, so it has to be set up before the episode and
        // song lookups below.
        PlayerDBManager_R.Instance.SetTextData(); // 플레이어 데이터 설정

        DialogUIManager.instance.SetOnPurchase();
        
        // The episode must load before the songs, because LoadCurrentMusic filters the song list
        // by currentEpisode.
        LoadCurrentEpisode();

        LoadCurrentMusic();

        // Runs last because ScoreChange reads musics[currentMusic]. The saved difficulty is reset
        // and then highlighted again, which leaves the right button lit.
        OnChangeLevel(PlayerDBManager_R.Instance.difficulty);
      
    }

    public void LoadCurrentEpisode()
    {
        
        currentEpisode = PlayerDBManager_R.Instance.episode;
        InitSetDataEpisode();
    }

    public void InitSetDataEpisode()
    {
        // The previous album is loaded only when currentEpisode is at least 2, and the next album
        // only when currentEpisode + 1 is below EpisodeList.Count - 1. For example, with 6
        // episodes, episode 3 gets both neighbours and episode 5 gets only the previous one.
        if (currentEpisode - 1 < 1)
        {
            ChangeDataEpisode(false, true);
        }
        else if (currentEpisode >= EpisodeDB_R.instance.EpisodeList.Count - 1)
        {
            ChangeDataEpisode(true, false);
        }
        else
        {
            ChangeDataEpisode(true, true);
        }
    }

    public void ChangeDataEpisode(bool prev, bool next)
    {
        currentAlbum.sprite = EpisodeDB_R.instance.EpisodeList[currentEpisode].LoadAlbum();
        episodeName.text = EpisodeDB_R.instance.EpisodeList[currentEpisode].Name;
        episodeNumber.text = currentEpisode.ToString();

        if (prev)
        {
            prevAlbum.sprite = EpisodeDB_R.instance.EpisodeList[currentEpisode - 1].LoadAlbum();
        }
        if (next)
        {
            nextAlbum.sprite = EpisodeDB_R.instance.EpisodeList[currentEpisode + 1].LoadAlbum();
        }
    }

    public void LoadCurrentMusic()
    {
        // Each load starts at the first song of the episode and does not keep the earlier
        // selection.
        currentMusic = 0;
        musics = MusicDB_R.instance.FindMusicWithEpisodeNumber(currentEpisode);
        InitSetDataMusic();
    }

    public void InitSetDataMusic()
    {
        // 음악을 선택할 수 있는 UI에 표시합니다.

        ChangeDataMusic(true, true);
    }

    /// <summary>
    /// 버튼에 달린 함수에 uinot 값을 하나 더 설정해줍니다. -1 일경우엔 이전, 1 일경우엔 다음
    /// </summary>
    /// <param name="num"></param>
    public void OnChangeMusic(int num)
    {
        SoundManager_R.Instance.PlayTouchBGS();

        // Only -1 and 1 are valid; the button's argument picks the direction, and any other value
        // just logs an error.
        switch (num)
        {
            case -1:        // 이전 곡.
                // 이전 곡을 스크롤 합니다.
                MovePrevMusic();
                break;

            case 1:         // 다음 곡.
                // 다음 곡으로 스크롤 합니다.
                MoveNextMusic();
                break;

            default:
                Debug.LogError("존재하지 않는 값입니다.");
                break;
        }
    }

    public void MovePrevMusic()
    {
        // 이전 곡으로 스크롤 합니다.
        currentMusic--;
        if (currentMusic < 0)                   // 맨앞이니까 맨 끝으로
        {
            // The list wraps: stepping back from song 0 in a list of 5 lands on index 4.
            currentMusic = musics.Count - 1;
        }

        ChangeDataMusic(true, true);
    }

    public void MoveNextMusic()
    {
        currentMusic++;

        if (currentMusic >= musics.Count)
        {
            // Wraps forward, so stepping past the last song returns to index 0.
            currentMusic = 0;
        }

        // 데이터 변경
        ChangeDataMusic(true,true);
    }

    public void ChangeDataMusic(bool prev, bool next)
    {
        // 음악 데이터 변경
        Sprite album = musics[currentMusic].LoadAlbumArt();
        AlbumArt.sprite = album;                 // 표시되는 앨범이미지를 변경
        backgroundAlbumArt.sprite = album;       // 백그라운드 앨벙 이미지를 변경
        currentMusicName.text = musics[currentMusic].Name;           // 현재 곡 이름을 변경
        currentComposer.text = musics[currentMusic].Composer;        // 현재 곡 컴포저를 변경
        // The BPM is stored as text and parsed with InvariantCulture, so a decimal point always
        // parses. Mathf.Round sends halves to the even number: "174.6" shows as "BPM 175" and
        // "128.5" as "BPM 128".
        currentBpm.text = "BPM " + Mathf.Round(float.Parse(musics[currentMusic].Bpm, System.Globalization.CultureInfo.InvariantCulture));    // 그 곡의 BPM을 변경

        if (SoundManager_R.Instance.isPrevPlayed)
        {
            // Stopping by name only works because the preview is started by name on the same
            // SoundManager_R below; the flag is cleared so the next song change does not try to
            // stop it again.
            SoundManager_R.Instance.StopCoroutine("LoopPrev");    // 기존에 재생중인 프리뷰가 있으면 멈추고
            SoundManager_R.Instance.isPrevPlayed = false;
        }
        // The current Music_R is handed to the LoopPrev coroutine as its argument, so the preview
        // follows the selection.
        SoundManager_R.Instance.StartCoroutine("LoopPrev", musics[currentMusic]); // 프리뷰 재생

        // Storing the ID here lets the in-game scene know which song was picked, with no further
        // step.
        PlayerDBManager_R.Instance.playingMusic = musics[currentMusic].ID; // 플레이어 데이터의 플레이 음악을 ID로 설정

        SetMusicData(); // 음악 데이터 최신화

        if(prev)
        {
            // Neighbour indices wrap the same way as the selection: with 5 songs and current 0,
            // the previous label shows song 4 and the next shows song 1. With a single song, both
            // labels show that song.
            int temp = currentMusic - 1;
            if (temp < 0)
            {
                temp = musics.Count - 1;
            }

            prevMusicName.text = musics[temp].Name;
            prevComposer.text = musics[temp].Composer;
        }

        if (next)
        {
            int temp = currentMusic + 1;
            if (temp >= musics.Count)
            {
                temp = 0;
            }

            nextMusicName.text = musics[temp].Name;
            nextComposer.text = musics[temp].Composer;
        }
    }

    public void OnBack()
    {
        // The difficulty, speed and mode toggles changed on this screen are written out before the
        // scene changes.
        PlayerDBManager_R.Instance.SavePlayerData();
        SoundManager_R.Instance.PlayTouchBGS();
        SoundManager_R.Instance.LoadMainBGM();

        if (SoundManager_R.Instance.isPrevPlayed)
        {
            SoundManager_R.Instance.StopCoroutine("LoopPrev");    // 기존에 재생중인 프리뷰가 있으면 멈추고
            SoundManager_R.Instance.isPrevPlayed = false;
        }

        SceneManager_R.Instance.EpisodeSelectScene();

    }


    public void SetMusicData()
    {
        // Fills the level number on all three difficulty buttons for the current song, then
        // refreshes the record for the selected difficulty.
        for(int i = 0; i < 3; i ++)
        {
            levelTxtList[i].GetComponent<Text>().text = musics[currentMusic].LevelList[i].ToString();
        }
        ScoreChange();
    }


    public void OnChangeLevel(int difficulty)
    {
        SoundManager_R.Instance.PlayTouchBGS();
        // Resets the old button before the difficulty is overwritten. After that line the old
        // index is lost and its button would stay highlighted.
        ReLevelSelect(PlayerDBManager_R.Instance.difficulty);
        PlayerDBManager_R.Instance.difficulty = difficulty;  // 난이도 변경 후 저장 BASIC 0, ADVANCED 1, PROFICIENT 2
        levelBtnList[difficulty].GetComponent<Image>().sprite = levelSprite[difficulty];
        // Runs after the difficulty is stored, so the record shown belongs to the newly chosen
        // difficulty.
        ScoreChange();
        // Tints both level labels of the chosen button; an index outside 0 to 2 would already have
        // failed at the array lookups above.
        switch (difficulty)
        {
            case 0:        // BASIC 파란색
                levelTxtList[difficulty].GetComponent<Text>().color = new Color32(66, 165, 245, 255);
                levelTxt2List[difficulty].GetComponent<Text>().color = new Color32(66, 165, 245, 255);
                break;

            case 1:        // ADVANCED 주황색
                levelTxtList[difficulty].GetComponent<Text>().color = new Color32(255, 145, 0, 255);
                levelTxt2List[difficulty].GetComponent<Text>().color = new Color32(255, 145, 0, 255);
                break;

            case 2:         // PROFICIENT 빨간색
                levelTxtList[difficulty].GetComponent<Text>().color = new Color32(229, 115, 115, 255);
                levelTxt2List[difficulty].GetComponent<Text>().color = new Color32(229, 115, 115, 255);
                break;

            default:
                break;
        }
    }

    private void ReLevelSelect(int difficulty)
    {
        // Turns a button back to the shared unselected sprite with white labels.
        levelBtnList[difficulty].GetComponent<Image>().sprite = levelSprite[3];
        levelTxtList[difficulty].GetComponent<Text>().color = new Color32(255, 255, 255, 255);
        levelTxt2List[difficulty].GetComponent<Text>().color = new Color32(255, 255, 255, 255);
    }

    private void ScoreChange()
    {
        // LoadResult gives a '|'-separated record of score, judge percentage and full-combo flag,
        // which must have at least three fields. A field that fails to parse leaves 0 or false.
        string[] temps = musics[currentMusic].LoadResult(PlayerDBManager_R.Instance.difficulty).Split('|');              //현재 곡 선택에 선택된 곡과, 난이도를 기준으로  기록을 가져올 수 있도록 합니다.
        int tempscore;
        float tempjudge;
        bool tempfullcombo;


        
        int.TryParse(temps[0], out tempscore);
        float.TryParse(temps[1], out tempjudge);
        bool.TryParse(temps[2], out tempfullcombo);

        // Pads the score to seven digits: 12345 becomes "0012345". The judge shows two decimals,
        // so 97.5 becomes "97.50%".
        scoreText.text = string.Format("{0:D7}" ,tempscore);
        judgeText.text = string.Format("{0:F2}", tempjudge) + "%";             // 0.00까지 
        // These are re-enabled on every call, because the no-record branch below hides them for a
        // song that has never been cleared.
        rank.enabled = true;
        judgeText2.gameObject.SetActive(true);
        // Thresholds are checked from highest to lowest, so the first one met wins: 92.3 gives
        // rankSprite[4] and 70 gives rankSprite[1].
        if (tempjudge >= 99.5)                      // S보다 높은 레이팅
        {
            rank.sprite = rankSprite[5];
        }
        else if(tempjudge >= 90)                    // S
        {
            rank.sprite = rankSprite[4];
        }
        else if (tempjudge >= 85)                   // A
        {
            rank.sprite = rankSprite[3];
        }
        else if (tempjudge >= 75)                    // B
        {
            rank.sprite = rankSprite[2];
        }
        else if (tempjudge >= 65)                    // C
        {
            rank.sprite = rankSprite[1];
        }
        else if(tempjudge == 0)
        {
            scoreText.text = string.Empty;             //값이 없으면 표시하지 않음.
            judgeText.text = string.Empty;             //값이 없으면 표시하지 않음.
            judgeText2.gameObject.SetActive(false);
            rank.enabled = false;
        }
        else
        {
            // Any judge above 0 and below 65, for example 40, gets the lowest rank sprite.
            rank.sprite = rankSprite[0];            // 나머지 D
        }
        if (tempfullcombo)                          // 풀콤보면 활성화 풀콤보 이미지
        {
            fullcombo.gameObject.SetActive(true);
            fullcombo.sprite = fullComboSprite;
        }
        else
        {
            fullcombo.gameObject.SetActive(false);
        }
    }

    public void OnOpenPlayReady()
    {
        // The current difficulty and song are saved as the play-ready panel opens.
        PlayerDBManager_R.Instance.SavePlayerData();
        playReadyBpm.text = "BPM " + Mathf.Round(float.Parse( musics[currentMusic].Bpm, System.Globalization.CultureInfo.InvariantCulture));    // 그 곡의 BPM을 변경
        playReadyComposer.text = musics[currentMusic].Composer;
        // Places the BPM label to the left of the composer label, separated by the composer's
        // rendered width plus 30 units. For example, a composer at x = 200 with width 120 puts the
        // BPM at x = 50.
        playReadyBpm.rectTransform.localPosition = new Vector3(playReadyComposer.rectTransform.localPosition.x - (playReadyComposer.preferredWidth + 30.0f), playReadyBpm.rectTransform.localPosition.y, playReadyBpm.rectTransform.localPosition.z);
        playReadyMusicName.text = musics[currentMusic].Name;           // 현재 곡 이름을 변경
        speedText.text = string.Format("{0:F1}", PlayerDBManager_R.Instance.speed);

        // 현재 선택된 모드 정보를 갱신
        ModeSelect(0);
    }

    public void OnChangeSpeed(int num)
    {
        SoundManager_R.Instance.PlayTouchBGS();
        // Each press changes the note speed by 0.5 in steps; other values do nothing.
        switch (num)
        {
            case -1:
                // 스피드를 낮추는 버튼
                SpeedSetting(-0.5f);
                break;
            case 1:
                // 스피드를 올리는 버튼
                SpeedSetting(0.5f);
                break;
            default:
                break;

        }
    }

    private void SpeedSetting(float addValue)
    {
        SoundManager_R.Instance.PlayTouchBGS();
        PlayerDBManager_R.Instance.speed += addValue;
        // Keeps the speed between 0.5 and 9.5: 9.0 + 0.5 gives 9.5, and 9.5 + 0.5 is clamped back
        // to 9.5.
        PlayerDBManager_R.Instance.speed = Mathf.Clamp(PlayerDBManager_R.Instance.speed, 0.5f, 9.5f);
        speedText.text = string.Format("{0:F1}", PlayerDBManager_R.Instance.speed);

        // Exact comparison works because steps of 0.5 are exactly representable in a float.
        // Reaching 9.5 hides the increase button, reaching 0.5 hides the decrease button, and any
        // other value shows both.
        if (PlayerDBManager_R.Instance.speed == 9.5f)
        {
            nextSpeed.SetActive(false);
        }
        else if (PlayerDBManager_R.Instance.speed == 0.5f)
        {
            prevSpeed.SetActive(false);
        }
        else
        {
            nextSpeed.SetActive(true);
            prevSpeed.SetActive(true);
        }
    }


    public void OnChangeMode(int num)
    {
        SoundManager_R.Instance.PlayTouchBGS();
        switch (num)
        {
            case -1:
                ModeSelect(-1);
                break;
            case 1:
                ModeSelect(1);
                break;
            default:
                break;
        }
    }

    public void OnMode()
    {
        SoundManager_R.Instance.PlayTouchBGS();
        // Toggles the player-data flag for the mode on display (0 to 4), then redraws so the ON or
        // OFF label matches the new value.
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
            default:
                break;
        }
        ModeBGChange();
    }

    private void ModeBGChange()
    {
        // Every case uses the same look: when on, it uses modeSprite[1], the text "ON" and
        // modeActiveColors[0]; when off, it uses modeSprite[0], the text "OFF" and
        // modeActiveColors[1].
        switch (currentModeViewer)
        {
            case 0: // 하드 모드

                if (PlayerDBManager_R.Instance.hardMod)               // 하드 모드가 켜져있을 경우
                {
                    modeBackground.sprite = modeSprite[1];          // Active 스프라이트로 변경해주며
                    modeActiveText.text = "ON";                     // Active 텍스트를 변경해준다.
                    modeActiveText.color = modeActiveColors[0];     // 텍스트 컬러 변경
                    modeName.color = modeActiveColors[0];            // 모드명 컬러 변경
                }
                else                                                // 아닐경우
                {
                    modeBackground.sprite = modeSprite[0];          // De Active 스프라이트로 변경해주며
                    modeActiveText.text = "OFF";                    // De Active 텍스트를  변경해준다.
                    modeActiveText.color = modeActiveColors[1];     // 텍스트 컬러 변경
                    modeName.color = modeActiveColors[1];            // 모드명 컬러 변경
                }
                break;
            case 1: // 고스트 모드
                if (PlayerDBManager_R.Instance.ghostMod)               // 고스트 모드가 켜져있을 경우
                {
                    modeBackground.sprite = modeSprite[1];          // Active 스프라이트로 변경해주며
                    modeActiveText.text = "ON";                      // Active 텍스트를 변경해준다.
                    modeActiveText.color = modeActiveColors[0];     // 텍스트 컬러 변경
                    modeName.color = modeActiveColors[0];            // 모드명 컬러 변경
                }
                else                                                // 아닐경우
                {
                    modeBackground.sprite = modeSprite[0];          // De Active 스프라이트로 변경해주며
                    modeActiveText.text = "OFF";                    // De Active 텍스트를  변경해준다.
                    modeActiveText.color = modeActiveColors[1];     // 텍스트 컬러 변경
                    modeName.color = modeActiveColors[1];            // 모드명 컬러 변경
                }
                break;
            case 2: // 미러링 모드
                if (PlayerDBManager_R.Instance.mirrorMod)               // 미러링 모드가 켜져있을 경우
                {
                    modeBackground.sprite = modeSprite[1];          // Active 스프라이트로 변경해주며
                    modeActiveText.text = "ON";                      // Active 텍스트를 변경해준다.
                    modeActiveText.color = modeActiveColors[0];     // 텍스트 컬러 변경
                    modeName.color = modeActiveColors[0];            // 모드명 컬러 변경
                }
                else                                                // 아닐경우
                {
                    modeBackground.sprite = modeSprite[0];          // De Active 스프라이트로 변경해주며
                    modeActiveText.text = "OFF";                    // De Active 텍스트를  변경해준다.
                    modeActiveText.color = modeActiveColors[1];     // 텍스트 컬러 변경
                    modeName.color = modeActiveColors[1];            // 모드명 컬러 변경
                }
                break;
            case 3: // 기능 UI
                if (PlayerDBManager_R.Instance.showUI)               // 기능 UI가 켜져있을 경우
                {
                    modeBackground.sprite = modeSprite[1];          // Active 스프라이트로 변경해주며
                    modeActiveText.text = "ON";                      // Active 텍스트를 변경해준다.
                    modeActiveText.color = modeActiveColors[0];     // 텍스트 컬러 변경
                    modeName.color = modeActiveColors[0];            // 모드명 컬러 변경
                }
                else                                                // 아닐경우
                {
                    modeBackground.sprite = modeSprite[0];          // De Active 스프라이트로 변경해주며
                    modeActiveText.text = "OFF";                    // De Active 텍스트를  변경해준다.
                    modeActiveText.color = modeActiveColors[1];     // 텍스트 컬러 변경
                    modeName.color = modeActiveColors[1];            // 모드명 컬러 변경
                }
                break;
            case 4: // 배경 모드
                if (PlayerDBManager_R.Instance.showBG)               // 배경 모드가 켜져있을 경우
                {
                    modeBackground.sprite = modeSprite[1];          // Active 스프라이트로 변경해주며
                    modeActiveText.text = "ON";                      // Active 텍스트를 변경해준다.
                    modeActiveText.color = modeActiveColors[0];     // 텍스트 컬러 변경
                    modeName.color = modeActiveColors[0];            // 모드명 컬러 변경
                }
                else                                                // 아닐경우
                {
                    modeBackground.sprite = modeSprite[0];          // De Active 스프라이트로 변경해주며
                    modeActiveText.text = "OFF";                    // De Active 텍스트를  변경해준다.
                    modeActiveText.color = modeActiveColors[1];     // 텍스트 컬러 변경
                    modeName.color = modeActiveColors[1];            // 모드명 컬러 변경
                }
                break;
            default:
                break;

        }
    }

    private void ModeSelect(int num)
    {
        // Wraps using the length of modeNames: with five modes, going back from 0 gives 4 and
        // going forward from 4 gives 0. The other three text arrays must be at least as long.
        currentModeViewer += num;
        if (currentModeViewer < 0)                      // 맨앞이니까 0보다 작으면
        {
            currentModeViewer = modeNames.Length - 1;   // 맨 끝으로
        }
        else if (currentModeViewer >= modeNames.Length)     // 만약 배열 크기 초과하면
        {
            currentModeViewer = 0;                          // 맨 처음으로
        }
        modeName.text = modeNames[currentModeViewer];
        modeFullName.text = modeFullNames[currentModeViewer];
        modeNameText.text = modeTitleNames[currentModeViewer];
        modeExplain.text = modeExplains[currentModeViewer];
        ModeBGChange();
    }



    public void OnPlayGame()
    {
        PlayerDBManager_R.Instance.SavePlayerData();
        SoundManager_R.Instance.PlayTouchBGS();
        // Set to 0 before the game scene loads, on this path from song select.
        PlayerDBManager_R.Instance.howJoinInGame = 0;
        if (SoundManager_R.Instance.isPrevPlayed)
        {
            SoundManager_R.Instance.StopCoroutine("LoopPrev");    // 기존에 재생중인 프리뷰가 있으면 멈추고
            SoundManager_R.Instance.isPrevPlayed = false;
        }
        SceneManager_R.Instance.InGameScene();
    }

    public void OnSetting()
    {
        PlayerDBManager_R.Instance.SavePlayerData();
        // The main BGM is loaded here and by OnBack, but not when entering the game.
        SoundManager_R.Instance.LoadMainBGM();
        SoundManager_R.Instance.PlayTouchBGS();

        if (SoundManager_R.Instance.isPrevPlayed)
        {
            SoundManager_R.Instance.StopCoroutine("LoopPrev");    // 기존에 재생중인 프리뷰가 있으면 멈추고
            SoundManager_R.Instance.isPrevPlayed = false;
        }

        SceneManager_R.Instance.SettingScene();
    }


}

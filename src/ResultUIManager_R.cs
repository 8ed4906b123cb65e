/*
 * Builds the post-play result screen from the shared player record and the song just played. It
 * fills in song details, score and judgement counts, and picks a rank sprite from the judge
 * percentage. Only for a freshly finished play, it grants random gold and level gain. It then
 * clamps and saves the level, stores a new best result when the score beats the saved one, and may
 * unlock the next episode. OnNext returns to the scene the player came from, and OnShare saves a
 * screenshot and opens a share chooser.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ResultUIManager_R : MonoBehaviour {
    public Image albumArt;
    public Image backgroundAlbumArt;
    public Text musicName;
    public Text musicComposer;
    public Text musicBpm;

    public Image rank;
    /// <summary>
    /// Indexed 0 (below 60%) to 5 (99% and up), in the order ViewData picks them.
    /// </summary>
    public Sprite[] rankSprite;
    public Image fullcombo;
    public Image highscore;

    public Image levelImage;
    /// <summary>
    /// Indexed by difficulty: 0 basic, 1 hard, 2 pro.
    /// </summary>
    public Sprite[] levelSprite;
    public Text addGold;
    public Text addExp;

    public Text score;
    public Text judge;
    public Text levelNum;
    public Text levelText;
    public Text square;
    public Text great;
    public Text good;
    public Text miss;

    Music_R music;

    private void Awake()
    {
    }

    void Start()
    {
        // The ad counter is raised and checked before the screen is built.
        PlayerDBManager_R.Instance.adCnt++;
        PlayerDBManager_R.Instance.adCheck();
        ViewData();
        PlayerDBManager_R.Instance.SetTextData();
    }

    void ViewData()
    {
        // The song is looked up by the ID stored in the player record.
        music = MusicDB_R.instance.FindMusicWithID(PlayerDBManager_R.Instance.playingMusic);
        // The finished flag is read and then cleared, so rewards are granted only when it was set
        // before this call; running this again without the flag being set again grants nothing.
        bool test = InGameManager_R.playFinished;
        InGameManager_R.playFinished = false;

        int goldValue = 0;
        float expValue = 0f;
        float beforeLevel = 0f;

        // Level before any gain, kept for the unlock test at the end.
        beforeLevel = PlayerDBManager_R.Instance.level;
        albumArt.sprite = music.LoadAlbumArt();
        backgroundAlbumArt.sprite = music.LoadAlbumArt();
        musicName.text = music.Name;
        musicComposer.text = music.Composer;
        // BPM is stored as text and parsed with the invariant culture, so a decimal point parses
        // on any device locale; e.g. "127.6" shows as "BPM 128".
        musicBpm.text = "BPM " + Mathf.Round(float.Parse(music.Bpm, System.Globalization.CultureInfo.InvariantCulture)).ToString();

        // Score is padded to seven digits, e.g. 12345 becomes "0012345"; judge is shown with one
        // decimal, e.g. 98.76 becomes "98.8%".
        score.text = string.Format("{0:D7}", PlayerDBManager_R.Instance.score);
        judge.text = string.Format("{0:F1}", PlayerDBManager_R.Instance.judge) + "%";
        // Tiers are tested from the top, so each judge value lands in the first band it reaches;
        // e.g. 95.3 fails 99, passes 90, takes rankSprite[4] and, on a finished play, 15 to 20
        // gold (the integer Range excludes its upper bound) and 0.9 to 1.1 level.
        if (PlayerDBManager_R.Instance.judge >= 99f)
        {
            rank.sprite = rankSprite[5];
            if (test)
            {
                // The integer range gives 25 to 30 gold; the float range gives 1 to 1.4 level, the
                // largest gain of any tier.
                goldValue = Random.Range(25, 31);
                expValue = Random.Range(1, 1.4f);
                PlayerDBManager_R.Instance.gold += goldValue;
                PlayerDBManager_R.Instance.level += expValue;
            }
        }
        else if (PlayerDBManager_R.Instance.judge >= 90f)
        {
            rank.sprite = rankSprite[4];
            if (test)
            {
                goldValue = Random.Range(15, 21);
                expValue = Random.Range(0.9f, 1.1f);
                PlayerDBManager_R.Instance.gold += goldValue;
                PlayerDBManager_R.Instance.level += expValue;
            }
        }
        else if (PlayerDBManager_R.Instance.judge >= 80f)
        {
            rank.sprite = rankSprite[3];
            if (test)
            {
                goldValue = Random.Range(10, 16);
                expValue = Random.Range(0.6f, 0.8f);
                PlayerDBManager_R.Instance.gold += goldValue;
                PlayerDBManager_R.Instance.level += expValue;
            }
        }
        else if (PlayerDBManager_R.Instance.judge >= 70f)
        {
            rank.sprite = rankSprite[2];
            if (test)
            {
                goldValue = Random.Range(5, 11);
                expValue = Random.Range(0.4f, 0.6f);
                PlayerDBManager_R.Instance.gold += goldValue;
                PlayerDBManager_R.Instance.level += expValue;
            }
        }
        else if (PlayerDBManager_R.Instance.judge >= 60f)
        {
            rank.sprite = rank.sprite = rankSprite[1];
            if (test)
            {
                goldValue = Random.Range(1, 6);
                expValue = Random.Range(0.3f, 0.4f);
                PlayerDBManager_R.Instance.gold += goldValue;
                PlayerDBManager_R.Instance.level += expValue;
            }
        }
        else
        {
            // Below 60% nothing is granted, so goldValue and expValue stay 0 and the labels show
            // "+0" and "+0.0".
            rank.sprite = rankSprite[0];
        }

        // Experience is added straight onto the level, which is kept within 1 to 20 and saved
        // before the high-score check.
        PlayerDBManager_R.Instance.level = Mathf.Clamp(PlayerDBManager_R.Instance.level, 1, 20);
        PlayerDBManager_R.Instance.SavePlayerData();

        if (PlayerDBManager_R.Instance.fullCombo)
        {
            fullcombo.gameObject.SetActive(true);
        }
        else
        {
            fullcombo.gameObject.SetActive(false);
        }
        // The stored result is a '|'-separated string whose first field is the best score.
        string[] tempResult = music.LoadResult(PlayerDBManager_R.Instance.difficulty).Split('|');

        // Strictly greater: equalling the stored best neither shows the badge nor saves.
        if (PlayerDBManager_R.Instance.score > int.Parse(tempResult[0]))
        {
            highscore.gameObject.SetActive(true);
            music.SaveResult(PlayerDBManager_R.Instance.difficulty, 
                PlayerDBManager_R.Instance.score, 
                PlayerDBManager_R.Instance.judge, 
                PlayerDBManager_R.Instance.fullCombo);
        }
        else
        {
            highscore.gameObject.SetActive(false);
        }

        addGold.text = "+" + goldValue;
        addExp.text = "+" + string.Format("{0:F1}",expValue);

        square.text = PlayerDBManager_R.Instance.squareJudge.ToString();
        great.text = PlayerDBManager_R.Instance.greatJudge.ToString();
        good.text = PlayerDBManager_R.Instance.goodJudge.ToString();
        miss.text = PlayerDBManager_R.Instance.missJudge.ToString();

        int dft = PlayerDBManager_R.Instance.difficulty;
        levelImage.sprite = levelSprite[dft];
        levelNum.text = music.LevelList[dft].ToString();
        // Colour and label are set only for difficulties 0 to 2.
        switch (dft)
        {
            case 0:
                levelNum.color = new Color32(66, 165, 245, 255);
                levelText.color = new Color32(66, 165, 245, 255);
                levelText.text = "BASIC";
                break;
            case 1:
                levelNum.color = new Color32(255, 145, 0, 255);
                levelText.color = new Color32(255, 145, 0, 255);
                levelText.text = "HARD";
                break;
            case 2:
                levelNum.color = new Color32(229, 115, 115, 255);
                levelText.color = new Color32(229, 115, 115, 255);
                levelText.text = "PRO";
                break;
            default:
                break;
        }

        // Unlocks are checked only when this play raised the level by a full point, or when the
        // level stands at the cap of 20, where the clamp leaves less than a point of gain. Below
        // the cap, since the largest gain is 1.4, only the two top ranks can trigger this.
        if (Mathf.Min(beforeLevel + 1f, 20f) <= PlayerDBManager_R.Instance.level)
        {
            // At most one step is taken per result, chosen by the current lock stage: stage 1
            // needs level 3, 2 needs 7, 3 needs 13 and 4 needs 20. Each unlock is saved at once
            // and announced in a dialog.
            switch (PlayerDBManager_R.Instance.lockEpisode)
            {
                case 1:
                    if(PlayerDBManager_R.Instance.level >= 3f)
                    {
                        PlayerDBManager_R.Instance.lockEpisode = 2;
                        PlayerDBManager_R.Instance.SavePlayerData();
                        DialogUIManager.instance.SetEnter("알림","에피소드 2의 잠금이 해제 되었습니다.");
                    }
                    break;
                case 2:
                    if (PlayerDBManager_R.Instance.level >= 7f)
                    {
                        PlayerDBManager_R.Instance.lockEpisode = 3;
                        PlayerDBManager_R.Instance.SavePlayerData();
                        DialogUIManager.instance.SetEnter("알림", "에피소드 3의 잠금이 해제 되었습니다.");
                    }
                    break;
                case 3:
                    if (PlayerDBManager_R.Instance.level >= 13f)
                    {
                        PlayerDBManager_R.Instance.lockEpisode = 4;
                        PlayerDBManager_R.Instance.SavePlayerData();
                        DialogUIManager.instance.SetEnter("알림", "에피소드 4의 잠금이 해제 되었습니다.");
                    }
                    break;
                case 4:
                    if (PlayerDBManager_R.Instance.level >= 20f)
                    {
                        PlayerDBManager_R.Instance.lockEpisode = 5;
                        PlayerDBManager_R.Instance.SavePlayerData();
                        DialogUIManager.instance.SetEnter("알림", "에피소드 5의 잠금이 해제 되었습니다.");
                    }
                    break;
                default:
                    break;
            }
        }


        SoundManager_R.Instance.LoadMainBGM();
    }

    public void OnNext()
    {
        // The ad counter rises on leaving as well as on entering in Start.
        PlayerDBManager_R.Instance.adCnt++;
        // 0 returns to song selection, 1 to free play; any other value stays on this screen.
        switch (PlayerDBManager_R.Instance.howJoinInGame)
        {
            case 0:
                SceneManager_R.Instance.MusicSelectScene();
                break;
            case 1:
                SceneManager_R.Instance.FreePlayScene();
                break;
            default:
                break;
        }
    }

    public void OnShare()
    {
        // The file name joins the UTC date in long form with the song's album art name.
        string ScreenShotName = System.DateTime.UtcNow.ToLongDateString() + music.AlbumArt + ".png";
        // Reads the full screen into an RGB texture, encodes it as PNG and writes it under the
        // persistent data path. The share chooser then gets that path along with a message built
        // from the song name, difficulty label and score.
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        byte[] png = texture.EncodeToPNG();
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, ScreenShotName), png);
        string dftString = string.Empty;
        switch (PlayerDBManager_R.Instance.difficulty)
        {
            case 0:
                dftString = "Basic";
                break;
            case 1:
                dftString = "Hard";
                break;
            case 2:
                dftString = "Pro";
                break;
        }
        SWorker.SocialWorker.CreateChooser(music.Name + " " + dftString + "를 플레이 하고 " + PlayerDBManager_R.Instance.score + "점을 얻었어! " +
        "너도 같이 Travel Square하자!지금 다운로드 : https://download.example/app", Path.Combine(Application.persistentDataPath, ScreenShotName), null);
        // The texture is only needed for encoding, so it is destroyed once the file is written and
        // the chooser opened.
        DestroyObject(texture);
    }
}

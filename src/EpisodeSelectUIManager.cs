/*
 * Drives the episode carousel: the current index starts from the player's saved episode, and the
 * prev and next arrows step it by one. After each step the matching side's album and two buttons
 * are shown or hidden, then ChangeData refreshes the texts, lock state and album sprites. Play and
 * story actions proceed only when the player's level meets the episode's reqLevel; they store the
 * index back on the player and load the next scene. The ends of the list are judged as
 * currentEpisode - 1 < 1 and currentEpisode >= Count - 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class EpisodeSelectUIManager : MonoBehaviour
{
    public Text episodeName;
    public Text episodeNumber;
    public Text reqLevel;

    public GameObject locked;

    public GameObject[] prevBtn;
    public GameObject[] nextBtn;

    public Sprite playSprite;
    public Sprite lockSprite;
    public Image played;
    public Image prevAlbum;
    public Image currentAlbum;
    public Image nextAlbum;

    public int currentEpisode;

    private void Start()
    {
        LoadCurrentEpisode();
        PlayerDBManager_R.Instance.SetTextData();
    }

    /// <summary>
    /// 마지막으로 플레이한 에피소드를 불러온다 //
    /// </summary>
    public void LoadCurrentEpisode()
    {
        // Reads the index from the player data; InitSetData then lays out the screen for it.
        currentEpisode = PlayerDBManager_R.Instance.episode;

        InitSetData();
    }

    /// <summary>
    /// UI 버튼의 참조용 함수  //
    /// </summary>
    public void OnBack()
    {
        SoundManager_R.Instance.PlayTouchBGS();
        SceneManager_R.Instance.MainScene();
    }

    /// <summary>
    /// UI 버튼의 참조용 함수  //
    /// </summary>
    public void OnPlayEpisode()
    {
        // Locked episodes do nothing; an unlocked one is written to the player's episode before
        // the scene loads.
        if (EpisodeDB_R.instance.EpisodeList[currentEpisode].reqLevel <= PlayerDBManager_R.Instance.level)
        {
            PlayerDBManager_R.Instance.episode = currentEpisode;
            SceneManager_R.Instance.MusicSelectScene();
        }
    }

    /// <summary>
    /// UI 버튼의 참조용 함수  //
    /// </summary>
    public void OnPlayStory()
    {
        // Same level check as OnPlayEpisode, but this also plays the touch sound and opens the
        // story scene.
        if (EpisodeDB_R.instance.EpisodeList[currentEpisode].reqLevel <= PlayerDBManager_R.Instance.level)
        {
            SoundManager_R.Instance.PlayTouchBGS();
            PlayerDBManager_R.Instance.episode = currentEpisode;
            SceneManager_R.Instance.StoryPlay();
        }
    }

    /// <summary>
    /// UI 버튼의 참조용 함수  //
    /// </summary>
    public void OnChangeEpisode(int num)
    {
        SoundManager_R.Instance.PlayTouchBGS();
        // Only -1 and 1 are valid; any other value is logged and changes nothing.
        switch (num)
        {
            case -1:
                MovePrevEpisode();
                break;
            case 1:
                MoveNextEpisode();
                break;
            default:
                Debug.LogError("존재하지 않는 값입니다.");
                break;

        }
    }

    /// <summary>
    /// 초기 화면 세팅 //
    /// </summary>
    public void InitSetData()
    {
        // With Count 5, index 1 gives 0 < 1, so the prev side hides, while index 4 reaches Count -
        // 1 and hides the next side.
        if (currentEpisode - 1 < 1)
        {
            prevAlbum.sprite = null;
            prevAlbum.gameObject.SetActive(false);
            prevBtn[0].SetActive(false);
            prevBtn[1].SetActive(false);
            // A first episode that is also the last hides the next side too.
            if (currentEpisode >= EpisodeDB_R.instance.EpisodeList.Count - 1)
            {
                nextAlbum.gameObject.SetActive(false);
                nextBtn[0].SetActive(false);
                nextBtn[1].SetActive(false);
            }
        }
        else if (currentEpisode >= EpisodeDB_R.instance.EpisodeList.Count - 1)
        {
            nextAlbum.sprite = null;
            nextAlbum.gameObject.SetActive(false);
            nextBtn[0].SetActive(false);
            nextBtn[1].SetActive(false);
            ChangeData(true, false);
        }
        else
        {
            prevAlbum.gameObject.SetActive(true);
            nextAlbum.gameObject.SetActive(true);
            prevBtn[0].SetActive(true);
            nextBtn[0].SetActive(true);
            prevBtn[1].SetActive(true);
            nextBtn[1].SetActive(true);
        }

        // Picks which neighbour sprites to load using the same cases; ChangeData reads index - 1
        // and index + 1, so a flag is set only where that neighbour exists.
        if (currentEpisode - 1 < 1)
        {
            ChangeData(false, currentEpisode < EpisodeDB_R.instance.EpisodeList.Count - 1);
        }
        else if (currentEpisode >= EpisodeDB_R.instance.EpisodeList.Count - 1)
        {
            ChangeData(true, false);
        }
        else
        {
            ChangeData(true, true);
        }
    }

    /// <summary>
    /// Prev DB로 이동 //
    /// </summary>
    public void MovePrevEpisode()
    {
        // Callers must not step past the first episode: the prev buttons are hidden there, and
        // this method does no bound check.
        currentEpisode--;
        if (currentEpisode - 1 < 1)
        {
            prevAlbum.sprite = null;
            prevAlbum.gameObject.SetActive(false);
            prevBtn[0].SetActive(false);
            prevBtn[1].SetActive(false);
            // Coming back from the last episode, the next side shows again.
            nextAlbum.gameObject.SetActive(true);
            nextBtn[0].SetActive(true);
            nextBtn[1].SetActive(true);
            // The next neighbour exists because the index just came down from a higher one.
            ChangeData(false, true);
        }
        else
        {
            prevAlbum.gameObject.SetActive(true);
            nextAlbum.gameObject.SetActive(true);
            prevBtn[0].SetActive(true);
            nextBtn[0].SetActive(true);
            prevBtn[1].SetActive(true);
            nextBtn[1].SetActive(true);
            ChangeData(true, true);
        }
    }

    /// <summary>
    /// Next DB로 이동 //
    /// </summary>
    public void MoveNextEpisode()
    {
        currentEpisode++;
        // With Count 5, moving from 3 to 4 gives 5 >= 5, so 4 is treated as the last episode and
        // its next side hides.
        if (currentEpisode + 1 >= EpisodeDB_R.instance.EpisodeList.Count)
        {
            nextAlbum.sprite = null;
            nextAlbum.gameObject.SetActive(false);
            nextBtn[0].SetActive(false);
            nextBtn[1].SetActive(false);
            // Coming from the first episode, the prev side shows again.
            prevAlbum.gameObject.SetActive(true);
            prevBtn[0].SetActive(true);
            prevBtn[1].SetActive(true);
            ChangeData(true, false);

        }
        else
        {
            prevAlbum.gameObject.SetActive(true);
            nextAlbum.gameObject.SetActive(true);
            prevBtn[0].SetActive(true);
            nextBtn[0].SetActive(true);
            prevBtn[1].SetActive(true);
            nextBtn[1].SetActive(true);
            ChangeData(true, true);
        }
    }

    /// <summary>
    /// 전 앨범, 현 앨범, 다음 앨범 데이터 변경 //
    /// </summary>
    public void ChangeData(bool prev, bool next)
    {
        // Above the player's level, the lock overlay shows the required level and the play icon
        // swaps to the lock sprite; SetNativeSize resizes the image to that sprite.
        if(EpisodeDB_R.instance.EpisodeList[currentEpisode].reqLevel > PlayerDBManager_R.Instance.level)
        {
            locked.SetActive(true);
            reqLevel.text = EpisodeDB_R.instance.EpisodeList[currentEpisode].reqLevel.ToString();
            played.sprite = lockSprite;
            played.SetNativeSize();
        }
        else
        {
            locked.SetActive(false);
            played.sprite = playSprite;
            played.SetNativeSize();
        }
        currentAlbum.sprite = EpisodeDB_R.instance.EpisodeList[currentEpisode].LoadAlbum();
        episodeName.text = EpisodeDB_R.instance.EpisodeList[currentEpisode].Name;
        // Shows the raw list index as the episode number.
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
}

/*
 * Plays an episode's story script. The text is split on '#' into blocks and each block into lines,
 * and the first line of a block decides what it does. A first line containing "BG" sets the
 * background and moves straight on, and one containing "F" runs the fade animation and continues
 * after fadeTime. Any other first line is a speaker name, and the rest of the block is typed out
 * one line at a time, advanced by OnNext. After the last block, OnBack saves and returns to the
 * album scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryViewer_R : MonoBehaviour
{
    public bool faded;
    public bool readed;

    public Image bg;
    public Image[] standingPos;
    public GameObject next;

    public Text names;
    public Text content;

    public Sprite[] standSprite;
    public Sprite[] bgSprite;

    public TextAsset storytext;
    [TextArea]
    public string[] sortStr;
    [TextArea]
    public List<string> reading;

    public int totalCnt;
    public int personCnt;
    public int episodeNum;

    public Animator ani;

    public float textSpeed = 0.4f;
    public float fadeTime = 2f;

    void Start ()
    {
        SoundManager_R.Instance.StopBGM();

        episodeNum = PlayerDBManager_R.Instance.episode;
        storytext = EpisodeDB_R.instance.EpisodeList[episodeNum].LoadText();
        // Starts at -1 because NextPersonContent increments before reading, so the first block is
        // 0.
        totalCnt = -1;
        sortStr = storytext.text.Split('#');
        NextPersonContent();
    }

    public void OnNext()
    {
        SoundManager_R.Instance.PlayTouchBGS();
        NextContent();
    }

    public void OnBack()
    {
        PlayerDBManager_R.Instance.SavePlayerData();
        SoundManager_R.Instance.LoadMainBGM();
        SoundManager_R.Instance.PlayTouchBGS();
        SceneManager_R.Instance.AlbumScene();
    }

    public void OnFastRead()
    {
        // Stopping by name works because ReadText is always started with its name string.
        StopCoroutine("ReadText");
        SetText(reading[personCnt]);
        readed = false;
        next.SetActive(true);
    }

    IEnumerator Fade()
    {
        next.SetActive(false);
        ani.SetTrigger("fade");
        yield return new WaitForSeconds(fadeTime);
        NextPersonContent();
    }

    IEnumerator ReadText(string content)
    {
        readed = true;
        next.SetActive(false);
        string total = string.Empty;
        // One character per textSpeed seconds; at 0.4 a ten-character line takes 4 s.
        for (int i = 0; i < content.Length; i++)
        {
            total += content.Substring(i, 1);
            SetText(total);
            yield return new WaitForSeconds(textSpeed);
        }
        readed = false;
        next.SetActive(true);
    }

    public void NextContent()
    {
        // Index 0 holds the block's header, so the first spoken line is at 1.
        personCnt++;
        // Count is tested first so the check short-circuits before reading past the end; an empty
        // piece also ends the block.
        if((reading.Count == personCnt) || (reading[personCnt] == string.Empty))
        {
            NextPersonContent();
        }
        else
        {
            StartCoroutine("ReadText", reading[personCnt]);
        }
    }

    public void NextPersonContent()
    {
        reading.Clear();
        totalCnt++;
        if(totalCnt != sortStr.Length)
        {
            personCnt = 0;
            // Newlines are turned into backslashes so one split handles both; pieces that are
            // empty or only a line break are then removed.
            reading.AddRange(sortStr[totalCnt].Replace("\n","\\").Split('\\'));

            for(int i = 0; i < reading.Count; i++)
            {
                if ((reading[i] == string.Empty) || (reading[i] == "\n") || (reading[i] == null) || (reading[i] == "\r"))
                {
                    reading.RemoveAt(i);
                    // Steps back so the piece that moves into i is tested too.
                    i--;
                }
            }
            // Matching is by substring, so a header containing F anywhere is taken as a fade
            // unless it also contains BG.
            if (reading[0].Contains("BG"))
            {
                SetBG(reading[0]);
                // Recurses at once so the next block runs without waiting for input.
                NextPersonContent();
            }
            else if (reading[0].Contains("F"))
            {
                StartCoroutine("Fade");
            }
            else
            {
                SetName(reading[0]);
                NextContent();
            }
        }
        else
        {
            OnBack();
        }
    }

    void SetName(string name)
    {
        // A header containing N clears the name and leaves the portraits as they are.
        if (name.Contains("N"))
            names.text = string.Empty;
        else
        {
            names.text = name;
            SetStand(name);
        }
    }

    void SetText(string str)
    {
        content.text = str;
    }

    void SetBG(string str)
    {
        string value = str.Replace("BG", string.Empty);
        value = value.Trim();
        // E.g. "BG 3" becomes "3" and shows bgSprite[3]; a bad number or index is swallowed and
        // the previous background stays.
        try
        {
            bg.sprite = bgSprite[int.Parse(value)];
        }
        catch (System.Exception)
        {
        }
    }

    void SetStand(string name)
    {
        // The first match wins, so names that contain another checked name are tested before it.
        // standingPos[0] and [1] are the two portrait slots, and unmatched names change neither.
        if (name.Contains("벨라"))
        {
            standingPos[1].sprite = standSprite[3];
            standingPos[1].SetNativeSize();
        }
        else if (name.Contains("시온아빠"))
        {
            standingPos[1].sprite = standSprite[7];
            standingPos[1].SetNativeSize();
        }
        else if (name.Contains("어린시온"))
        {
            standingPos[0].sprite = standSprite[11];
            standingPos[0].SetNativeSize();
        }
        else if (name.Contains("형석"))
        {
            standingPos[0].sprite = standSprite[8];
            standingPos[0].SetNativeSize();
        }
        else if (name.Contains("인성"))
        {
            standingPos[1].sprite = standSprite[5];
            standingPos[1].SetNativeSize();
        }
        else if (name.Contains("앨리스"))
        {
            standingPos[0].sprite = standSprite[0];
            standingPos[0].SetNativeSize();
        }
        else if (name.Contains("이브"))
        {
            standingPos[1].sprite = standSprite[6];
            standingPos[1].SetNativeSize();
        }
        else if (name.Contains("아일"))
        {
            standingPos[1].sprite = standSprite[1];
            standingPos[1].SetNativeSize();
        }
        else if (name.Contains("시온"))
        {
            standingPos[0].sprite = standSprite[12];
            standingPos[0].SetNativeSize();
        }
        else if (name.Contains("실비아"))
        {
            standingPos[0].sprite = standSprite[10];
            standingPos[0].SetNativeSize();
        }
        else if (name.Contains("이토"))
        {
            standingPos[1].sprite = standSprite[9];
            standingPos[1].SetNativeSize();
        }
    }
}

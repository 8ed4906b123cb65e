/*
 * Plays music and sound effects from one persistent object: audioList[0] carries background music
 * and previews, audioList[1] plays touch sounds, and note-hit and sync sounds go through
 * AudioCenter IDs loaded in Start. Volumes come from a four-part PlayerPrefs string in the order
 * all, play, touch, bgm. bgmOriginalVolume is the level that the fades in Update ramp to or from.
 * Switching away from mainBGM saves its playback time so LoadMainBGM can resume it.
 */
using System.Collections;
using UnityEngine;

public class SoundManager_R : MonoBehaviour
{
    private static SoundManager_R _instance;

    public static SoundManager_R Instance
    {
        get
        {
            if (!_instance)
            {
                //1. 하이어라키에서 싱글톤 오브젝트를 찾는다.
                _instance = FindObjectOfType(typeof(SoundManager_R)) as SoundManager_R;

                //2. 못 찾으면.. 생성한다.
                if (!_instance)
                {
                    var obj = new GameObject("SoundManager");

                    // Adds the two sources first: Awake runs during AddComponent and fills
                    // audioList from them.
                    for (int i = 0; i < 2; i++)
                    {
                        obj.AddComponent<AudioSource>();
                    }
                    _instance = obj.AddComponent<SoundManager_R>();
                }
            }
            return _instance;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        audioList = GetComponents<AudioSource>();
    }

    private void Start()
    {
        // Saving right after loading writes the default string back on the first run.
        LoadSoundSetting();
        SaveSoundSetting();
        LoadMainBGM();

        defaultSync = -0.19f;
        sndIDSync = AudioCenter.loadSound("Sync");
        sndIDSquare = AudioCenter.loadSound("Square");
    }

    private void Update()
    {
        if(fadeState != 0)
        {
            fadeTimer += Time.deltaTime;

            if(fadeState > 0) // FADE IN
            {
                // Ramps linearly: with an original volume of 0.4, a quarter second into the 0.5
                // second fade gives 0.2.
                audioList[0].volume = bgmOriginalVolume * fadeTimer / fadeInLength;

                if (fadeTimer >= fadeInLength)
                {
                    audioList[0].volume = bgmOriginalVolume;
                    fadeState = 0;
                }
            }
            else // FADE OUT
            {
                // Ramps down over fadeOutLength, reaching 0 at the end.
                audioList[0].volume = bgmOriginalVolume * (1.0f - fadeTimer / fadeOutLength);

                if (fadeTimer >= fadeOutLength)
                {
                    audioList[0].volume = 0;
                    fadeState = 0;
                }
            }
        }

        // Plays at most one hit sound per frame, for the best judgement queued since the last
        // Update.
        if(playNoteHitJudgement != 0)
        {
            // Judgement 1 plays at full play volume, 2 at 0.67 and 3 at 0.34 of it.
            float s = play * (1.0f - 0.33f * (playNoteHitJudgement - 1));
            AudioCenter.playSound(sndIDSquare, s);
            playNoteHitJudgement = 0;
        }
    }
    /// <summary>
    /// 로드 메인 BGM //
    /// </summary>
    public void LoadMainBGM()
    {
        // Resumes the main track from where it was left, but only when switching back to it from
        // another clip. The time is set once the main track is back, as the swap resets it.
        bool resume = audioList[0].clip != mainBGM;

        PlayBGM(mainBGM);

        if (resume)
        {
            audioList[0].time = mainBGMSavedTime;
        }
    }

    /// <summary>
    /// BGM 재생 //
    /// </summary>
    public void PlayBGM(AudioClip song)
    {
        // Saves the main track's position only when leaving it for another clip.
        if(audioList[0].clip == mainBGM && song != mainBGM)
        {
            mainBGMSavedTime = audioList[0].time;
        }

        audioList[0].Stop();
        audioList[0].clip = song;
        audioList[0].Play();
    }

    public void PlayPrevBGM(AudioClip song, float min, float max)
    {
        if (audioList[0].clip == mainBGM)
        {
            mainBGMSavedTime = audioList[0].time;
        }

        audioList[0].Stop();
        audioList[0].clip = song;
        audioList[0].time = min;
        audioList[0].Play();
        // Stops the preview after max - min seconds of DSP time from now.
        audioList[0].SetScheduledEndTime(AudioSettings.dspTime + (max - min));
    }

    public void SetBGMVol()
    {
        audioList[0].volume = all * bgm;
        // Kept as the fade target, since fades overwrite the source volume.
        bgmOriginalVolume = all * bgm;
    }

    /// <summary>
    /// BGM 멈춤 //
    /// </summary>
    public void StopBGM()
    {
        audioList[0].Stop();
    }

    /// <summary>
    /// 터치 시 재생될 음악 //
    /// </summary>
    public void PlayTouchBGS()
    {
        audioList[1].PlayOneShot(touchBGS);
    }

    public void PlayNoteHit(int _judgement)
    {
        // Keeps the lowest nonzero judgement reported this frame; 0 means nothing is queued.
        if(playNoteHitJudgement == 0 || _judgement < playNoteHitJudgement)
        {
            playNoteHitJudgement = _judgement;
        }
    }

    public void PlaySyncTest()
    {
        AudioCenter.playSound(sndIDSync, play);
    }

    /// <summary>
    /// 화면 터치 시 소리 볼륨 조절 //
    /// </summary>
    public void SetBGSVol()
    {
        audioList[1].volume = all * touch;
    }

    public void LoadSoundSetting()
    {
        string svol = PlayerPrefs.GetString("PlayerData_SoundVol", "0.5|0.5|0.5|0.5");
        try
        {
            string[] split = svol.Split('|');
            // TryParse leaves a field at 0 when its part fails; a string with fewer than four
            // parts throws, is logged, and keeps earlier values for the fields not yet reached.
            float.TryParse(split[0], out this.all);
            float.TryParse(split[1], out this.play);
            float.TryParse(split[2], out this.touch);
            float.TryParse(split[3], out this.bgm);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
        SetBGMVol();
        SetBGSVol();
    }

    public void SaveSoundSetting()
    {
        PlayerPrefs.SetString("PlayerData_SoundVol", all.ToString() + "|" + play.ToString() + "|" + touch.ToString() + "|" + bgm.ToString());
    }

    public IEnumerator LoopPrev(Music_R music)
    {
        // Loops until the coroutine is stopped; with min 30 and max 45 the clip plays 15 seconds,
        // the fade-out starts after 14, and the next pass begins 1.5 seconds after that.
        while (true)
        {
            isPrevPlayed = true;
            PlayPrevBGM(music.LoadAudio(), music.PrevAudioMin, music.PrevAudioMax);
            BGMFadeIn();
            yield return new WaitForSeconds(music.PrevAudioMax - music.PrevAudioMin - fadeOutLength);
            BGMFadeOut();
            yield return new WaitForSeconds(fadeOutLength + 0.5f);
        }
    }

    public void BGMFadeIn()
    {
        fadeTimer = 0;
        fadeState = 1;
        audioList[0].volume = 0;
    }
    public void BGMFadeOut()
    {
        fadeTimer = 0;
        fadeState = -1;
        // Starts from the full target level so the fade-out does not jump.
        audioList[0].volume = bgmOriginalVolume;
    }

    public AudioClip mainBGM;
    public AudioSource[] audioList;
    public AudioClip touchBGS;
    public AudioClip syncTestTic;
    public AudioClip[] noteHit;
    public float all;
    public float play;
    public float touch;
    public float bgm;
    public float mainBGMSavedTime = 0;
    public float defaultSync;
    public bool isPrevPlayed;

    public int sndIDSync;
    public int sndIDSquare;
    
    private int playNoteHitJudgement;

    /// <summary>
    /// 1 fades in, -1 fades out, 0 is idle.
    /// </summary>
    private int fadeState = 0;
    private float fadeTimer = 0;   
    private float bgmOriginalVolume = 1.0f;
    private float fadeInLength = 0.5f;
    private float fadeOutLength = 1.0f;
}

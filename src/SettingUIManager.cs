/*
 * Drives the settings screen, switching between four panels and writing the sync offset and
 * volumes into the shared player and sound records. While the sync panel is shown, Update moves a
 * test note down once per bar with the saved offset applied, and fades the background music out.
 * Hiding the panel fades the music back in, and isBGMFadeOut keeps each fade to one call per
 * change. Leaving through OnBack or OnRebuild restores faded music, saves both records, then
 * changes scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingUIManager : MonoBehaviour
{
    public float aniDelay = 0.5f;
    public GameObject syncObj;
    public GameObject soundObj;
    public GameObject couponObj;
    public GameObject aboutObj;

    public Text syncText;
    /// <summary>
    /// Step per button press; across the -10 to 10 range a step of 0.1 spans 200 presses.
    /// </summary>
    public float upgradeSync = 0.1f;
    public GameObject syncNextButton;
    public GameObject syncPrevButton;

    public float syncBpm = 120f;
    public GameObject syncNote;
    public float syncTime;
    public float nowBeat;
    /// <summary>
    /// The note travels from this local height down to noteJudgementY over one bar.
    /// </summary>
    private float noteSpawnY = 0f - 600f;
    private float noteJudgementY = 0f - 992f;
    /// <summary>
    /// Set once the click has played in the first eighth of a bar, so it sounds once per bar rather
    /// than every frame.
    /// </summary>
    private bool tic;

    private bool isBGMFadeOut;
    public Slider[] sliders;

    public InputField couponInputField;
    private void Start()
    {
        // A zero change only refreshes the label and button state from the saved sync.
        SyncChange(0f);
        SetSliderValue();
        PlayerDBManager_R.Instance.SetTextData();
    }

    void Update()
    {
        if (syncObj.activeSelf)
        {
            SyncUpdate();
            if (isBGMFadeOut == false)
            {
                SoundManager_R.Instance.BGMFadeOut();
                isBGMFadeOut = true;
            }
        }
        else
        {
            if (isBGMFadeOut)
            {
                SoundManager_R.Instance.BGMFadeIn();
                isBGMFadeOut = false;
            }
        }
    }

    public void OnSync()
    {
        syncObj.SetActive(true);
        soundObj.SetActive(false);
        couponObj.SetActive(false);
        aboutObj.SetActive(false);
        // Restarts the test bar so the note begins at the top.
        syncTime = 0f;
        nowBeat = 0f;
    }

    public void OnChangeSync(int num)
    {
        SoundManager_R.Instance.PlayTouchBGS();
        switch (num)
        {
            case -1:
                SyncChange(-upgradeSync);
                break;
            case 1:
                SyncChange(upgradeSync);
                break;
            default:
                break;
        }
    }

    void SyncChange(float value)
    {
        // E.g. 9.95 + 0.1 clamps to 10, which hides the next button; a button hidden at a limit
        // comes back once a later change leaves the value strictly inside the range.
        PlayerDBManager_R.Instance.sync = Mathf.Clamp(PlayerDBManager_R.Instance.sync + value, -10f, 10f);
        if (PlayerDBManager_R.Instance.sync >= 10f)
        {
            syncNextButton.SetActive(false);
        }
        else if(PlayerDBManager_R.Instance.sync <= -10f)
        {
            syncPrevButton.SetActive(false);
        }
        else
        {
            syncNextButton.SetActive(true);
            syncPrevButton.SetActive(true);
        }
        syncText.text = string.Format("{0:F1}", PlayerDBManager_R.Instance.sync);
    }

    void SyncUpdate()
    {
        syncTime += Time.deltaTime;
        float beatPerSec = syncBpm / 60f;
        float secPerBeat = 60f / syncBpm;
        // nowBeat counts eighths of a beat within a 4-beat bar, so it runs 0 to 32; at 120 BPM a
        // bar lasts 2 s and each unit 0.0625 s.
        nowBeat = (syncTime % (secPerBeat * 4)) / (secPerBeat / 8);

        Vector3 localPos = syncNote.transform.localPosition;
        // Sync in tenths of a second is converted to the same units: at 120 BPM, sync 1.0 is 0.1
        // s, which is 1.6 units.
        float shiftValue = (PlayerDBManager_R.Instance.sync * 0.1f) * (beatPerSec * 8);
        float calcNoteReading = (nowBeat + shiftValue) % 32;

        // A negative offset can push the reading below zero; adding 32 wraps it to the end of the
        // bar.
        if (calcNoteReading < 0) calcNoteReading = 32 + calcNoteReading;

        float readTemp = noteJudgementY - noteSpawnY;
        // Linear from spawn at reading 0 to judgement at 32, e.g. reading 16 places the note at
        // -796.
        localPos.y = noteSpawnY + (readTemp * ( calcNoteReading % 32 / 32));
        syncNote.transform.localPosition = localPos;

        // Plays the click as the bar starts and re-arms when nowBeat reaches 1.
        if (((int)nowBeat == 0) && (tic == false)) { SoundManager_R.Instance.PlaySyncTest(); tic = true; }
        else if ((int)nowBeat == 1) tic = false;
    }

    public void OnSound()
    {
        syncObj.SetActive(false);
        soundObj.SetActive(true);
        couponObj.SetActive(false);
        aboutObj.SetActive(false);
    }

    void SetSliderValue()
    {
        // Slider order must match OnChangeSoundVolume: 0 all, 1 play, 2 touch, 3 bgm.
        sliders[0].value = SoundManager_R.Instance.all;
        sliders[1].value = SoundManager_R.Instance.play;
        sliders[2].value = SoundManager_R.Instance.touch;
        sliders[3].value = SoundManager_R.Instance.bgm;
    }

    public void OnChangeSoundVolume(int id)
    {
        switch (id)
        {
            case 0:
                SoundManager_R.Instance.all = sliders[id].value;
                break;
            case 1:
                SoundManager_R.Instance.play = sliders[id].value;
                break;
            case 2:
                SoundManager_R.Instance.touch = sliders[id].value;
                break;
            case 3:
                SoundManager_R.Instance.bgm = sliders[id].value;
                break;
            default:
                break;
        }
        // Both volume setters run whichever slider moved.
        SoundManager_R.Instance.SetBGMVol();
        SoundManager_R.Instance.SetBGSVol();
    }

    public void OnCoupon()
    {
        syncObj.SetActive(false);
        soundObj.SetActive(false);
        couponObj.SetActive(true);
        aboutObj.SetActive(false);
    }

    public void OnCheckCoupon()
    {
        CouponDB_R.instance.CheckValue(couponInputField.text);
    }

    public void OnAbout()
    {
        syncObj.SetActive(false);
        soundObj.SetActive(false);
        couponObj.SetActive(false);
        aboutObj.SetActive(true);
    }

    public void OnRebuild()
    {
        // Music is restored only if the sync panel faded it, and settings are saved before the
        // scene changes.
        if (isBGMFadeOut)
        {
            SoundManager_R.Instance.BGMFadeIn();
        }
        SoundManager_R.Instance.SaveSoundSetting();
        PlayerDBManager_R.Instance.SavePlayerData();
        SoundManager_R.Instance.PlayTouchBGS();
        SceneManager_R.Instance.ReBuildScene();
    }

    public void OnBack()
    {
        if (isBGMFadeOut)
        {
            SoundManager_R.Instance.BGMFadeIn();
        }
        SoundManager_R.Instance.SaveSoundSetting();
        PlayerDBManager_R.Instance.SavePlayerData();
        SoundManager_R.Instance.PlayTouchBGS();
        SceneManager_R.Instance.MainScene();
    }
}

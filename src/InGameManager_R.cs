/*
 * Runs one play of a chart. Start reads the chosen song and difficulty from PlayerDBManager_R,
 * deserializes the chart XML into noteList, and applies the hard, ghost and mirror mods. It then
 * derives the timing rates and starts audio, spawning and judging. Each frame, Update advances the
 * song clock `time` by frame delta, splits it into nowJoint and nowBeat, drives NoteSpawn,
 * NoteJudgement and the score text, and finally moves to the result scene. Note objects read their
 * positions from the static instance's shared joint, beat, sync and speed values, and report hits
 * through JudgeNoteObject, which keeps score, combo and judgement counts.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using System.Xml;
using System.Xml.Serialization;

public class InGameManager_R : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the first instance only, and read by every note object and by
    /// JointLineObject.
    /// </summary>
    public static InGameManager_R instance;

    // BGM
    public int difficultLabel;
    /// <summary>
    /// Chart level number taken from musicData.LevelList at index difficultLabel, shown in the UI.
    /// </summary>
    public int difficultLevel;
    /// <summary>
    /// Sync offset in seconds: the player's setting times 0.1, plus the sound manager default, plus
    /// the chart's offset.
    /// </summary>
    public float sync;
    /// <summary>
    /// sync converted to beats; it is added to the current beat in every Y calculation, so a larger
    /// sync places notes lower.
    /// </summary>
    public float syncBeat;
    /// <summary>
    /// Parsed from musicData.Bpm with the invariant culture. Every rate and beat conversion divides
    /// by it.
    /// </summary>
    public float bpm;
    public float judgePercent;
    public int score;
    public int combo;
    /// <summary>
    /// Counts per judgement, indexed as in ShowResultScene: 0 miss, 1 square, 2 great, 3 good.
    /// </summary>
    public int[] judgements;
    public Music_R musicData;

    /// <summary>
    /// Points per judgement grade. maxScore assumes every counted hit is a square.
    /// </summary>
    public static int scoreSquare = 1000;
    public static int scoreGreat = 600;
    public static int scoreGood = 400;

    // Note Mod
    public bool ghostMode;

    // Note
    public float speed = 3.5f;
    /// <summary>
    /// The song clock in seconds. It starts negative as a lead-in, and StartRoutine holds the audio
    /// stopped until it reaches 0.
    /// </summary>
    public float time = -3f;

    public int nowJoint;                // The number of current joint
    public float nowBeat;               // The current beat of current joint

    public float jointRate;             // Time for one joint to endure
    public float beatRate;              // Time for one beat to endure

    public float jointOffsetBeat;       // Beat difference between current beat and joint line spawn beat

    public float oneBeatLength;         // Length of one beat;
                                        // ( diff * 32 * oneBeatLength = distance to endure )

    public static float[,] sideXLimit = new float[,]
    {
        {3.89f, -20.82f},
        {3.5f, -21.17f},
        {3.85f, -20.93f},
        {3.54f, -21.34f}
    };      // [0][0] and [0][1] is limitations of right most and left most of first side respectively

    /// <summary>
    /// Overwritten in Start with 7.3 minus NoteJudgement.noteJudgementY.
    /// </summary>
    public static float lineLength = 7.3f;              // lineLength = Y distance of whole line

    /// <summary>
    /// Recomputed in Start and every Update as one judgeGood window below the judgement line; notes
    /// below it are judged missed.
    /// </summary>
    public static float noteDisappearLine = -133.45f;
    public static float noteWidth = 8.27f;
    /// <summary>
    /// Y where ghost-mode fading reaches zero alpha; ghostModeHidingLength is the fade span above
    /// it.
    /// </summary>
    public static float ghostModeHideY = -100;
    public static float ghostModeHidingLength = 30;

    public Color[] difficultColor;
    public Sprite[] difficultBackground;
    public Sprite[] comboSprite;

    public Material dongsiMaterial;

    public List<INote> noteList;
    public List<INoteObject> noteObjectList = new List<INoteObject>();

    /// <summary>
    /// Indexed by difficultLabel, so labels must be 0 to 2.
    /// </summary>
    private string[] difficultString = new string[] { "BASIC", "HARD", "PRO" };

    /// <summary>
    /// Set by CalculateNoteCountAndScore; used as the denominator of judgePercent.
    /// </summary>
    private int maxScore;
    private int totalNoteCount;
    private AudioClip song;

    public NoteFormat noteData;

    // UI
    public Text uiSongName;
    public Text uiArtistName;
    public Text uiScore;
    public Text uiJudgePercent;
    public Text uiDifficultLevel;
    public Text uiDifficultLabel;
    public Image uiDifficultBackground;
    public Image uiSongAlbum;
    public Image uiSongBackground;
    public Text uiComboCount;
    public Image uiComboLabel;
    public Animator uiComboAnimator;
    public GameObject uiPausedCanvas;
    public GameObject uiPausedBackground;
    public Text uiPausedCountdown;
    public Button uiPauseButton;
    public bool tutorialMode = false;

    public GameObject uiFullComboEffect;

    // Side
    public GameObject[] side;
    public GameObject swipeLine;
    public GameObject jointLine;

    /// <summary>
    /// Set only at the end of a successful Start; Update does nothing until then.
    /// </summary>
    private bool initialiezed = false;
    private bool showCombo = true;
    private bool gamePaused = false;

    // The note spawns at z -30.2 and rotates 180 degrees around the Y and Z axis
    public static float noteObjectZ = -30.2f;
    public static Quaternion noteObjectRotation = Quaternion.Euler(0, 180, 180);

    /// <summary>
    /// Static, so it survives scene changes; set when a non-tutorial play reaches its end.
    /// </summary>
    public static bool playFinished = false;

    // Testing or debugging param
    public bool developerMode = true;
    public bool debugMode = true;
    public bool autoMode = true;

    /// <summary>
    /// Keeps the first manager as the singleton; later instances never replace it.
    /// </summary>
    void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
    }


    /// <summary>
    /// The order matters. The judgement windows must be final before noteDisappearLine uses
    /// judgeGood. Mirror mode must rewrite noteList before NoteSpawn starts. bpm must be parsed
    /// before beatRate and syncBeat.
    /// </summary>
    void Start()
    {
        Application.targetFrameRate = 60;

        // Play BGM
        SoundManager_R.Instance.StopBGM();

        // A playCount of -1 marks a first launch; it forces the tutorial chart and is reset to 0.
        if (PlayerDBManager_R.Instance.playCount == -1)
        {
            tutorialMode = true;
            PlayerDBManager_R.Instance.playCount = 0;
        }

        // Load MusicData
        int playingIndex = 0;
        if(tutorialMode)
        {
            playingIndex = -1;
        }
        else if (developerMode)
        {
            // Developer mode forces song id 1 at difficulty 0 with background and hard mode on,
            // and writes these back to the player data.
            playingIndex = 1;
            PlayerDBManager_R.Instance.playingMusic = playingIndex;
        }
        else
        {
            playingIndex = PlayerDBManager_R.Instance.playingMusic;
        }
        // The tutorial uses id -1.
        musicData = MusicDB_R.instance.FindMusicWithID(playingIndex);

        // Select Difficulty
        if (tutorialMode)
        {
            difficultLabel = 0;
        }
        else if (developerMode)
        {
            difficultLabel = 0;
            PlayerDBManager_R.Instance.difficulty = difficultLabel;
            PlayerDBManager_R.Instance.showBG = true;
            PlayerDBManager_R.Instance.hardMod = true;
        }
        else
        {
            difficultLabel = PlayerDBManager_R.Instance.difficulty;
        }

        difficultLevel = musicData.LevelList[difficultLabel];
        speed = PlayerDBManager_R.Instance.speed;
        // A stored speed of zero or less falls back to 1; the tutorial always uses 2.
        if (speed <= 0)
        {
            speed = 1;
        }

        if (tutorialMode)
        {
            speed = 2;
        }

        // Set in-game param
        sync = PlayerDBManager_R.Instance.sync * 0.1f + SoundManager_R.Instance.defaultSync;
        // If parsing fails, bpm keeps its serialized value.
        float.TryParse(musicData.Bpm, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out bpm);

        string xmlData = musicData.LoadNoteData(difficultLabel).text;

        TranslateNoteData(xmlData);
        // A chart that failed to parse leaves noteData null; play then never advances.
        if (noteData == null)
        {
            return;
        }

        CalculateNoteCountAndScore();

        judgements = new int[4];

        // Set Judgement Delay
        NoteJudgement.judgeSquare = 0.0499f;
        NoteJudgement.judgeGreat = 0.0999f;
        NoteJudgement.judgeGood = 0.1499f;

        // Hard mode replaces the default windows just set above with narrower ones.
        if (PlayerDBManager_R.Instance.hardMod)
        {
            SetHardMode();
        }
        if (PlayerDBManager_R.Instance.ghostMod)
        {
            SetGhostMode();
        }
        if (PlayerDBManager_R.Instance.mirrorMod)
        {
            SetMirrorMode();
        }

        // Example at 120 bpm: beatRate = 60/120/8 = 0.0625 s per beat unit, so one joint of 32
        // units lasts 2 s.
        beatRate = 60 / bpm / 8;
        jointRate = beatRate * 32;

        // Distance from the judgement line to the top of the lane.
        lineLength = 7.3f - NoteJudgement.noteJudgementY;
        noteDisappearLine = NoteJudgement.noteJudgementY - oneBeatLength * TimeToBeat(NoteJudgement.judgeGood);

        // The chart's own offset is added before converting to beats.
        sync += noteData.offset;
        syncBeat = TimeToBeat(sync);

        // Update UI
        uiSongName.text = musicData.Name;
        uiArtistName.text = musicData.Composer;
        uiDifficultLevel.text = difficultLevel.ToString();
        uiDifficultLabel.text = difficultString[difficultLabel];
        uiDifficultLabel.color = difficultColor[difficultLabel];
        uiDifficultBackground.sprite = difficultBackground[difficultLabel];
        uiSongAlbum.sprite = musicData.LoadAlbumArt();
        // The album art doubles as the background only when the player enabled it.
        if (PlayerDBManager_R.Instance.showBG)
        {
            uiSongBackground.sprite = musicData.LoadAlbumArt();
        }
        // Hiding the UI disables the combo animator; showCombo then skips every combo-animation
        // and sprite update in JudgeNoteObject.
        if (!PlayerDBManager_R.Instance.showUI)
        {
            uiComboAnimator.gameObject.SetActive(false);
            showCombo = false;
        }

        song = musicData.LoadAudio();

        SoundManager_R.Instance.PlayBGM(song);

        if(tutorialMode)
        {
            TutorialManager.instance.Initialize();
        }

        // The spawner and judge start only after noteList and all rates exist.
        NoteSpawn.instance.NoteSpawnStart();
        NoteJudgement.instance.NoteJudgementStart();
        NoteSkinDB.instance.Initialize();

        // Started by name so that OnMusicSelectReleased and OnRestartReleased can stop it by the
        // same string.
        StartCoroutine("StartRoutine");

        initialiezed = true;
    }


    /// <summary>
    /// Time advances by frame delta, not from the audio position; resuming from pause copies `time`
    /// into the audio source to realign them.
    /// </summary>
    void Update()
    {
        if (!initialiezed)
        {
            return;
        }

        if (noteData == null)
        {
            return;
        }


        // Touch input is polled even while paused.
        TouchManager.instance.TouchUpdate();

        if (!gamePaused)
        {
            // After a full combo, the play runs 1.5 s past the end of the clip before finishing.
            float song_blank_time = PlayerDBManager_R.Instance.fullCombo ? 1.5f : 0;

            // The end check uses clip length plus the blank time; the tutorial restarts instead of
            // showing results.
            if (SoundManager_R.Instance.audioList[0].clip != null && time >= SoundManager_R.Instance.audioList[0].clip.length + song_blank_time)
            {
                if(tutorialMode)
                {
                    OnRestartReleased();
                }
                else
                {
                    PlayerDBManager_R.Instance.playCount++;
                    playFinished = true;
                    ShowResultScene();
                    return;
                }
            }
            else if (SoundManager_R.Instance.audioList[0].clip != null && time >= SoundManager_R.Instance.audioList[0].clip.length && SoundManager_R.Instance.audioList[0].isPlaying)
            {
                // Once past the clip length, audio is stopped; that frame does not advance time.
                // Later frames see it not playing and keep advancing into the blank time.
                SoundManager_R.Instance.audioList[0].Stop();
            }
            else
            {
                time += Time.deltaTime;
            }
        }
        else
        {
            return;
        }

        // Example: time 5 s with jointRate 2 s gives joint 2, and nowBeat = (5 % 2) / 0.0625 = 16.
        nowJoint = (int)(time / jointRate);
        nowBeat = (time % jointRate) / beatRate;
        // At 120 bpm, 4 * 48 * 0.5 = 96, so one beat spans lineLength / 96, scaled by speed.
        oneBeatLength = lineLength / (4 * 48 * (60 / bpm)) * speed;
        noteDisappearLine = NoteJudgement.noteJudgementY - oneBeatLength * TimeToBeat(NoteJudgement.judgeGood);

        if(tutorialMode)
        {
            TutorialManager.instance.Tick();
        }

        NoteSpawn.instance.NoteSpawnUpdate();
        NoteJudgement.instance.NoteJudgementUpdate();

        // Check full combo
        //      true :  full combo play
        //      false : not full combo play
        if (combo >= totalNoteCount)
        {
            // The flag is rewritten each frame from the live combo; with no notes it is true at
            // once. The effect plays once, because it is only started while inactive.
            PlayerDBManager_R.Instance.fullCombo = true;
            if (!uiFullComboEffect.activeSelf)
            {
                if (!tutorialMode)
                {
                    uiFullComboEffect.SetActive(true);
                    uiFullComboEffect.GetComponent<Animator>().Play("Eff");
                }
            }
        }
        else
        {
            PlayerDBManager_R.Instance.fullCombo = false;
        }

        // Set UI
        string scoreText = score.ToString("D8");
        // Zero-padded to 8 digits; the leading zeros are greyed by closing the colour tag before
        // the real digits. Example: 1234 becomes "<color=#808080ff>0000</color>1234".
        if (score > 0)
        {
            string score_character = score.ToString();
            scoreText = scoreText.Replace(score_character, "</color>" + score_character);
            scoreText = "<color=#808080ff>" + scoreText;
        }
        else
        {
            // A zero score is shown entirely grey.
            scoreText = "<color=#808080ff>00000000</color>";
        }

        uiScore.text = scoreText;

        // Percentage of the best possible score. If maxScore is 0, the float division yields NaN
        // or infinity.
        judgePercent = (float)score / (float)maxScore * 100;
        uiJudgePercent.text = judgePercent.ToString("F1") + "%";
    }

    /// <summary>
    /// Runs during the negative lead-in. It keeps the song clip assigned but stopped, then starts
    /// audio from 0 and snaps time to exactly 0, so chart time and audio begin together.
    /// </summary>
    IEnumerator StartRoutine()
    {
        while (time < 0)
        {
            if(song == null)
            {
                song = musicData.LoadAudio();
            }
            if (SoundManager_R.Instance.audioList[0].clip != song && song != null)
            {
                SoundManager_R.Instance.audioList[0].clip = song;
            }
            // Stopped every frame so the audio from PlayBGM in Start cannot run ahead of the chart
            // clock.
            SoundManager_R.Instance.audioList[0].Stop();
            yield return null;
        }

        SoundManager_R.Instance.audioList[0].time = 0;
        SoundManager_R.Instance.audioList[0].Play();
        time = 0;
    }

    /// <summary>
    /// Counts judgements rather than list entries. Every note in noteList counts once, and each
    /// extra judged part adds one count and one square score.
    /// </summary>
    void CalculateNoteCountAndScore()
    {
        totalNoteCount = noteList.Count;
        maxScore = totalNoteCount * scoreSquare;

        for (int i = 0; i < noteList.Count; i++)
        {
            INote note = noteList[i];
            var noteType = note.GetType();
            // A long note is judged twice, at its head and its end.
            if (noteType == typeof(LongNote))
            {
                totalNoteCount++;
                maxScore += scoreSquare;
            }
            else if (noteType == typeof(NormalNote) && ((NormalNote)note).link != null)
            {
                // The loop adds one per note that still has a following link. Example: a head
                // linked to two notes adds 2, for 3 in total.
                for (NormalNote link = (NormalNote)note; link.link != null; link = (NormalNote)link.link)
                {
                    maxScore += scoreSquare;
                    totalNoteCount++;
                }
            }
            else if (noteType == typeof(ExtendsNote))
            {
                ExtendsNote extendsNote = (ExtendsNote)note;
                // An extends note with length adds one for its end; otherwise its link chain is
                // counted like a normal note's.
                if (extendsNote.length > 0)
                {
                    totalNoteCount++;
                    maxScore += scoreSquare;
                }
                else if (extendsNote.link != null)
                {
                    for (; extendsNote.link != null; extendsNote = (ExtendsNote)extendsNote.link)
                    {
                        maxScore += scoreSquare;
                        totalNoteCount++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parses the chart text into noteData and noteList. Empty input or any parse exception leaves
    /// both unchanged, which Start treats as a failed chart.
    /// </summary>
    void TranslateNoteData(string xmlData)
    {
        // Guards against the chart text being null or empty.
        if (xmlData == null || xmlData == "")
        {
            return;
        }

        try
        {
            XmlDocument xmlDocument = new XmlDocument();
            // A null XmlResolver stops the parser from resolving external resources; the reader
            // below does the same.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(xmlData);

            // The text is first loaded as an XmlDocument, and its OuterXml is what the serializer
            // reads.
            string xmlString = xmlDocument.OuterXml;

            using (StringReader read = new StringReader(xmlString))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(NoteFormat));

                using (XmlReader reader = new XmlTextReader(read) { XmlResolver = null })
                {
                    noteData = (NoteFormat)serializer.Deserialize(reader);
                    reader.Close();
                }

                read.Close();
            }

            // noteList is the same list object as noteData.noteList, so the mods below change the
            // chart data itself.
            noteList = noteData.noteList;
        }
        catch (Exception e)
        {
            // Errors are only logged.
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Absolute distance in beat units between two notes. Example: joint 1 beat 4 against joint 2
    /// beat 0 gives |64 - 36| = 28.
    /// </summary>
    public float GetBeatDistance(INote _n1, INote _n2)
    {
        return Mathf.Abs((_n2.joint * 32 + _n2.beat) - (_n1.joint * 32 + _n1.beat));
    }

    /// <summary>
    /// Recomputes the rates and syncBeat for a new tempo; sync itself stays in seconds.
    /// </summary>
    private void ChangeBpm(float _bpm)
    {
        bpm = _bpm;

        beatRate = 60 / bpm / 8;
        jointRate = beatRate * 32;

        syncBeat = TimeToBeat(sync);
    }

    /// <summary>
    /// Maps a lane value to its side: 0 to under 4 is side 0, 4 to under 8 side 1, 8 to under 12
    /// side 2, 12 to under 16 side 3.
    /// </summary>
    public static int LineToSideNumber(float _line)
    {
        // Line has to be bigger than 0
        if (_line < 4)
        {
            return 0;
        }
        else if (_line < 8)
        {
            return 1;
        }
        else if (_line < 12)
        {
            return 2;
        }
        else if (_line < 16)
        {
            return 3;
        }

        // Values of 16 or more, and negatives, fall back to side 0.
        return 0;
    }

    /// <summary>
    /// Returns the X for a note on its side. _size 4 gives the side centre and sizes 3 and 2 offset
    /// from it. Size 1 steps across the side in thirds, and 0 or any other size returns 0.
    /// </summary>
    public static float CalculateNoteX(INoteObject _note, int _size)
    {
        int sideNumber = LineToSideNumber(_note.line);
        float x = 0;

        // w runs from sideXLimit[s,0] to sideXLimit[s,1], and c is the midpoint between those
        // limits.
        float w = sideXLimit[sideNumber, 1] - sideXLimit[sideNumber, 0];
        float c = sideXLimit[sideNumber, 0] + (w / 2);

        switch (_size)
        {
            case 4:
                {
                    x = c;
                    break;
                }
            case 3:
                {
                    // A remainder of 0 gives c - w/6, and 1 gives c + w/6.
                    x = c + (w / 3) * (_note.line % 4 - 0.5f);
                    break;
                }
            case 2:
                {
                    // Remainders 0, 1 and 2 give c - w/3, c and c + w/3.
                    x = c + (w / 1.5f) / 2 * (_note.line % 4 - 1);

                    break;
                }
            case 1:
                {
                    x = sideXLimit[sideNumber, 0] + (_note.line - (float)sideNumber * 4) / 3 * (sideXLimit[sideNumber, 1] - sideXLimit[sideNumber, 0]);

                    break;
                }
            case 0:
                {
                    break;
                }
        }

        return x;
    }

    /// <summary>
    /// Same placement as the INoteObject overload, taking the lane value directly.
    /// </summary>
    public static float CalculateNoteX(float _line, int _size)
    {
        int sideNumber = LineToSideNumber(_line);
        float x = 0;

        float w = sideXLimit[sideNumber, 1] - sideXLimit[sideNumber, 0];
        float c = sideXLimit[sideNumber, 0] + (w / 2);

        switch (_size)
        {
            case 4:
                {
                    x = c;
                    break;
                }
            case 3:
                {
                    x = c + (w / 3) * (_line % 4 - 0.5f);
                    break;
                }
            case 2:
                {
                    x = c + (w / 1.5f) / 2 * (_line % 4 - 1);

                    break;
                }
            case 1:
                {
                    x = sideXLimit[sideNumber, 0] + (_line - (float)sideNumber * 4) / 3 * (sideXLimit[sideNumber, 1] - sideXLimit[sideNumber, 0]);

                    break;
                }
            case 0:
                {
                    break;
                }
        }

        return x;
    }

    /// <summary>
    /// Y of a note relative to the judgement line. Example: a note at joint 3 beat 0, with now
    /// joint 2 beat 16 and syncBeat 0, is 96 - 80 = 16 beats away, so it sits 16 * oneBeatLength
    /// above the line; a negative result means it has passed.
    /// </summary>
    public float CalculateNoteY(INote _note)
    {
        float jointDifference = _note.joint * 32 + _note.beat - (nowJoint * 32 + nowBeat + syncBeat);
        float displacementLine = oneBeatLength * jointDifference;
        float yCoord = NoteJudgement.noteJudgementY + displacementLine;
        return yCoord;
    }

    /// <summary>
    /// Same as above for a spawned note object.
    /// </summary>
    public float CalculateNoteY(INoteObject _note)
    {
        float jointDifference = _note.joint * 32 + _note.beat - (nowJoint * 32 + nowBeat + syncBeat);
        float displacementLine = oneBeatLength * jointDifference;
        float yCoord = NoteJudgement.noteJudgementY + displacementLine;
        return yCoord;
    }

    /// <summary>
    /// Same as above for a raw joint and beat, as used for long-note ends.
    /// </summary>
    public float CalculateNoteY(int _joint, float _beat)
    {
        float jointDifference = _joint * 32 + _beat - (nowJoint * 32 + nowBeat + syncBeat);
        float displacementLine = oneBeatLength * jointDifference;
        float yCoord = NoteJudgement.noteJudgementY + displacementLine;
        return yCoord;
    }

    /// <summary>
    /// Like CalculateNoteY for beat 0 of a joint, but subtracting jointOffsetBeat from the current
    /// beat places the line jointOffsetBeat beats later.
    /// </summary>
    public float CalculateJointLineY(JointLineObject _jl)
    {
        float jointDifference = (_jl.joint) * 32 - (nowJoint * 32 + nowBeat + syncBeat - jointOffsetBeat);
        float displacementLine = oneBeatLength * jointDifference;
        float yCoord = NoteJudgement.noteJudgementY + displacementLine;
        return yCoord;
    }

    public float CalculateJointLineY(int _joint)
    {
        float jointDifference = (_joint) * 32 - (nowJoint * 32 + nowBeat + syncBeat - jointOffsetBeat);
        float displacementLine = oneBeatLength * jointDifference;
        float yCoord = NoteJudgement.noteJudgementY + displacementLine;
        return yCoord;
    }

    // Time to Beat conversion
    public float TimeToBeat(float _time)
    {
        // Beat units are eighths of a BPM beat. Example: at 120 bpm, 0.5 s is 0.5 * 16 = 8 units.
        return _time * (bpm / 60 * 8) ;
    }

    public float BeatToTime(float _beat)
    {
        // Inverse of TimeToBeat.
        return _beat / (bpm / 60 * 8);
    }

    // Judgement
    public void JudgeNoteObject(INoteObject _note, int _judgement, bool _deleteNote = true, bool _noteHitSound = true)
    {
        // _judgement must be 0 to 3, because it indexes judgements and comboSprite. A slide bit
        // scores a flat scoreSquare / 10 for any hit, regardless of grade.
        if(_note.GetType() == typeof(SlideBitObject))
        {
            if(_judgement > 0)
            {
                score += scoreSquare / 10;
            }
        }
        else
        {
            // A miss (0) adds nothing.
            switch (_judgement)
            {
                case 1:
                    {
                        score += scoreSquare;
                        break;
                    }
                case 2:
                    {
                        score += scoreGreat;
                        break;
                    }
                case 3:
                    {
                        score += scoreGood;
                        break;
                    }
            }
        }

        if (_judgement > 0)
        {
            if (showCombo)
            {
                uiComboAnimator.Play("InGameComboNormal", 0, 0);
            }

            // Any hit increments the combo before showing it; a miss resets it to 0.
            uiComboCount.text = "" + ++combo;
            EffectManager.instance.CreateEffect(_note);

            if(_noteHitSound)
            {
                SoundManager_R.Instance.PlayNoteHit(_judgement);
            }
        }
        else
        {
            if(showCombo)
            {
                uiComboAnimator.Play("InGameComboMiss", 0, 0);
            }
            combo = 0;
        }

        if (showCombo)
        {
            // The combo label sprite is chosen by the judgement index.
            uiComboLabel.sprite = comboSprite[_judgement];
        }

        judgements[_judgement]++;

        // Pass false to keep the object alive, as the long-note head does while being held.
        if (_deleteNote)
        {
            _note.gameObject.SetActive(false);
            noteObjectList.Remove(_note);
        }
    }

    /// <summary>
    /// Copies the final score, percentage and per-judgement counts into the player data before
    /// switching scenes.
    /// </summary>
    void ShowResultScene()
    {
        PlayerDBManager_R.Instance.score = score;
        PlayerDBManager_R.Instance.judge = judgePercent;
        PlayerDBManager_R.Instance.missJudge = judgements[0];
        PlayerDBManager_R.Instance.squareJudge = judgements[1];
        PlayerDBManager_R.Instance.greatJudge = judgements[2];
        PlayerDBManager_R.Instance.goodJudge = judgements[3];

        SoundManager_R.Instance.StopBGM();
        SceneManager_R.Instance.ResultScene();
    }

    void SetMirrorMode()
    {
        for (int i = 0; i < noteList.Count; i++)
        {
            INote note = noteList[i];
            var noteType = note.GetType();
            if (noteType == typeof(SwipeNote))
            {
                SwipeNote swipeNote = (SwipeNote)note;
                // Swipe notes keep their lane; only right and left swap, and any other direction
                // becomes right.
                swipeNote.direction = (swipeNote.direction == "right") ? "left" : "right";
            }
            else
            {
                if (noteType == typeof(NormalNote) && ((NormalNote)note).link != null)
                {
                    NormalNote link = (NormalNote)((NormalNote)note).link;
                    while (link != null)
                    {
                        // Linked normal notes are mirrored with width 1.
                        int size = 1;
                        int side = LineToSideNumber(link.line);
                        int symmetric_side = side < 2 ? 2 + side : side - 2;
                        float remainder = link.line % 4;
                        float new_remainder = 4 - remainder - size;
                        link.line = 4 * symmetric_side + new_remainder;
                        link = (NormalNote)link.link;

                    }
                }
                else if (noteType == typeof(ExtendsNote) && ((ExtendsNote)note).link != null)
                {
                    ExtendsNote link = (ExtendsNote)((ExtendsNote)note).link;
                    while (link != null)
                    {
                        // Extends-note width is its size plus one.
                        int size = link.size + 1;
                        int side = LineToSideNumber(link.line);
                        int symmetric_side = side < 2 ? 2 + side : side - 2;
                        float remainder = link.line % 4;
                        float new_remainder = 4 - remainder - size;
                        link.line = 4 * symmetric_side + new_remainder;

                        link = (ExtendsNote)link.link;
                    }
                }
                // The head of each non-swipe note is mirrored last, with width 1 unless it is an
                // extends note.
                int s = 1;
                if (noteType == typeof(ExtendsNote))
                {
                    s = ((ExtendsNote)note).size + 1;
                }
                int si = LineToSideNumber(note.line);
                int sym_side = si < 2 ? 2 + si : si - 2;
                float rem = note.line % 4;
                float new_rem = 4 - rem - s;
                note.line = 4 * sym_side + new_rem;
            }
        }
    }

    /// <summary>
    /// Narrower judgement windows, applied before noteDisappearLine is derived.
    /// </summary>
    void SetHardMode()
    {
        NoteJudgement.judgeSquare = 0.0166f;
        NoteJudgement.judgeGreat = 0.0499f;
        NoteJudgement.judgeGood = 0.0833f;
    }

    /// <summary>
    /// Only sets the flag; note objects read it to fade themselves.
    /// </summary>
    void SetGhostMode()
    {
        ghostMode = true;
    }

    // Pause & Resume
    private IEnumerator PauseResumeCoroutine()
    {
        // Hides the pause menu, locks the pause button and counts down from 3 before audio
        // resumes; gamePaused stays true until the end, so the clock stays frozen.
        float countdownTime = 3;
        uiPausedCanvas.SetActive(false);
        uiPauseButton.interactable = false;
        uiPausedCountdown.gameObject.SetActive(true);

        while (countdownTime > 0)
        {
            countdownTime -= Time.deltaTime;
            // Ceiling keeps the display at 3 until a full second has passed; for example, 2.4 s
            // left shows 3.
            uiPausedCountdown.text = ((int)Mathf.Ceil(countdownTime)).ToString();
            yield return null;
        }

        SoundManager_R.Instance.audioList[0].UnPause();
        // Seeks the audio to the chart clock so both resume at the same point.
        SoundManager_R.Instance.audioList[0].time = time;

        uiPauseButton.interactable = true;
        uiPausedBackground.SetActive(false);
        uiPausedCountdown.gameObject.SetActive(false);
        // Cleared last, after the UI is restored, which restarts the clock in Update.
        gamePaused = false;
    }

    // Button function
    public void OnPauseButtonReleased()
    {
        // In the tutorial, the button toggles pause immediately, with no menu or countdown.
        if(tutorialMode)
        {
            gamePaused = !gamePaused;
            if (gamePaused)
            {
                SoundManager_R.Instance.audioList[0].Pause();
            }
            else
            {
                SoundManager_R.Instance.audioList[0].UnPause();
                SoundManager_R.Instance.audioList[0].time = time;
            }
        }
        else
        {
            if (!gamePaused)
            {
                gamePaused = true;
                SoundManager_R.Instance.audioList[0].Pause();
                uiPausedCanvas.SetActive(true);
                uiPausedBackground.SetActive(true);
            }
            else
            {
                // A second press during pause starts the countdown; the pause menu also hides
                // then.
                StartCoroutine(PauseResumeCoroutine());
            }
        }
    }

    /// <summary>
    /// Stops the lead-in routine and the song, then returns to the scene the play was entered from.
    /// </summary>
    public void OnMusicSelectReleased()
    {
        // Stopping by name works because StartRoutine was started with its name.
        StopCoroutine("StartRoutine");

        SoundManager_R.Instance.StopBGM();
        // Entry mode 1 returns to free play and reloads the main BGM; any other value goes to
        // music select.
        if (PlayerDBManager_R.Instance.howJoinInGame == 1)
        {
            SoundManager_R.Instance.audioList[0].time = 0;
            SoundManager_R.Instance.LoadMainBGM();
            SceneManager_R.Instance.FreePlayScene();
        }
        else
        {
            SceneManager_R.Instance.MusicSelectScene();
        }
    }

    /// <summary>
    /// Reloads the in-game scene, which runs Start again from the lead-in.
    /// </summary>
    public void OnRestartReleased()
    {
        StopCoroutine("StartRoutine");

        SoundManager_R.Instance.StopBGM();
        SceneManager_R.Instance.InGameScene();
    }
}

/// <summary>
/// A joint marker that follows the chart clock each frame and removes itself once far past the
/// judgement line.
/// </summary>
public class JointLineObject : MonoBehaviour
{
    public int joint;

    private void Update()
    {
        // The joint Y from the manager is applied as local Z.
        Vector3 newPosition = new Vector3(0, 0, InGameManager_R.instance.CalculateJointLineY(this));
        transform.localPosition = newPosition;

        // Destroyed once its local Z falls below -150.
        if (newPosition.z < -150f)
        {
            Destroy(gameObject);
        }
    }
}

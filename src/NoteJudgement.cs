/*
 * Turns each frame's touches into note judgements. NoteJudgementUpdate checks every active touch
 * against InGameManager_R's list of spawned note objects. Swipe notes inside the timing window are
 * collected and judged once the touch swipes the matching way. Long and slide notes being held are
 * flagged as still pressed, and slide notes that reach the judgement line are started. Other
 * tappable notes compete to become the touch's targetedNote, which is judged only on the frame the
 * touch begins. CalculateNoteJudgement grades timing by comparing a note's scheduled time with the
 * song clock: 1 is best, 2 and 3 are weaker hits, and 0 is outside every window.
 */
using UnityEngine;

public class NoteJudgement : MonoBehaviour
{
    // instance variable
    public static NoteJudgement instance;

    // judge time   
    public static float judgeSquare = 0.0499f;
    /// <summary>
    /// The windows are upper bounds on the absolute gap between a note's time from BeatToTime and
    /// InGameManager_R.time. A gap of 0.07 exceeds judgeSquare but not judgeGreat, so it grades 2,
    /// and anything above judgeGood grades 0.
    /// </summary>
    public static float judgeGreat = 0.0999f;
    public static float judgeGood = 0.1499f;

    // touch margin
    public static float noteTouchMargin = 5.5f;

    // note judgement line
    public static float noteJudgementY = -128.63f;

    // miss delay
    public static float deleteDelayIfMissed = 4;

    /// <summary>
    /// Only the first instance to wake is stored, so later instances leave instance pointing at the
    /// first one.
    /// </summary>
    void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
    }

    public void NoteJudgementStart()
    {

    }

    public void NoteJudgementUpdate()
    {
        InGameManager_R inGameManager = InGameManager_R.instance;

        // Nothing runs when no finger is down, so held long and slide notes get no stay flag on
        // that frame.
        if (TouchManager.instance.touchCount > 0)
        {
            // Slots up to maxTouchCount are scanned and null slots are skipped, so a touch keeps
            // its index while other fingers lift.
            for (int i = 0; i < TouchManager.maxTouchCount; i++)
            {
                TouchInfo touch = TouchManager.instance.touches[i];
                // Chosen per touch: the in-window swipe note with the smallest local z, which is
                // where SwipeNoteObject stores its scroll position.
                SwipeNoteObject swipeNote = null;

                if (touch == null)
                    continue;

                // touch state detect
                for (int j = 0; j < inGameManager.noteObjectList.Count; j++)
                {
                    INoteObject note = inGameManager.noteObjectList[j];
                    System.Type type = note.GetType();

                    if (type == typeof(SwipeNoteObject))
                    {
                        if (!IsNoteInGoodJudge(note))
                            continue;

                        if (swipeNote == null)
                        {
                            swipeNote = (SwipeNoteObject)note;
                        }
                        else if (note.transform.localPosition.z < swipeNote.transform.localPosition.z)
                        {
                            swipeNote = (SwipeNoteObject)note;
                        }
                    }
                    else if (type == typeof(LongNoteObject) && ((LongNoteObject)note).touched)
                    {
                        // Only long notes that a tap has already started reach this branch; an
                        // untouched long note falls through to the tap branch below.
                        if (!touch.sideTouched || note.side != touch.sideNumber)
                            continue;

                        float dist = Mathf.Abs(touch.sidePosition.x - note.transform.localPosition.x);

                        // Reach is half the note's width plus noteTouchMargin. With noteWidth *
                        // size of 20, the finger must be within 10 + 5.5 = 15.5 of the note's
                        // centre x.
                        if (dist <= (InGameManager_R.noteWidth * note.size) * 0.5f + noteTouchMargin)
                        {
                            ((LongNoteObject)note).stay = true;
                        }
                    }

                    //slide process
                    else if (type == typeof(SlideNoteObject))
                    {

                        // Slides skip the timing-window test; only the side and the horizontal
                        // reach matter.
                        if (!touch.sideTouched || note.side != touch.sideNumber)
                        continue;

                    SlideNoteObject slideNote = (SlideNoteObject)note;

                    float dist = Mathf.Abs(touch.sidePosition.x - slideNote.transform.localPosition.x);

                    if (dist > (InGameManager_R.noteWidth * slideNote.size) * 0.5f + noteTouchMargin)
                            continue;

                    // A held slide just refreshes stay. An untouched slide starts only once it has
                    // reached the judgement line, so touching it early does nothing.
                    if (slideNote.touched)
                        {
                            slideNote.stay = true;
                        }
                        else if (slideNote.transform.localPosition.y <= noteJudgementY)
                        {
                    slideNote.touched = true;
                    slideNote.stay = true;
                    // Beat positions are joint * 32 + beat throughout, so joint 2, beat 5 gives
                    // 69. This value seeds the hold-effect timer in SlideNoteObject.
                    slideNote.lastEffectedBeat = InGameManager_R.instance.nowJoint * 32f + InGameManager_R.instance.nowBeat;

                    SoundManager_R.Instance.PlayNoteHit(1); //SFX on touch
                }
                }
                else
                    {
                        // Remaining notes, including long notes not yet started, become tap
                        // candidates if they are on the touched side, within reach and inside the
                        // judgeGood window.
                        if (!touch.sideTouched || note.side != touch.sideNumber || !IsNoteInGoodJudge(note))
                            continue;

                        float dist = Mathf.Abs(touch.sidePosition.x - note.transform.localPosition.x);

                        if (dist > (InGameManager_R.noteWidth * note.size) * 0.5f + noteTouchMargin)
                            continue;

                        // targetedNote survives across frames until it is judged, so each frame's
                        // candidates compete with the one already held.
                        if (touch.targetedNote == null)
                        {
                            touch.targetedNote = note;
                        }
                        else
                        {
                            float noteY = note.transform.localPosition.y;
                            float targetY = touch.targetedNote.transform.localPosition.y;

                            // Lower y is nearer to or past the judgement line, so the earliest
                            // note wins.
                            if (noteY < targetY)
                            {
                                touch.targetedNote = note;
                            }
                            else if (noteY == targetY)
                            {
                                // On equal y the closer edge wins: dist1 and dist2 are distances
                                // from the touch to each note's edge, and they are negative when
                                // the touch is inside the note.
                                float dist1 = dist - (InGameManager_R.noteWidth * note.size) * 0.5f;
                                float dist2 = Mathf.Abs(touch.sidePosition.x - touch.targetedNote.transform.localPosition.x);
                                dist2 = dist2 - (InGameManager_R.noteWidth * touch.targetedNote.size) * 0.5f;

                                if (dist1 < dist2)
                                    touch.targetedNote = note;
                            }
                        }
                    }
                }

                // Swipe notes are judged on the gesture, not on touch began. A matching direction
                // judges and destroys the note; a mismatch leaves it for later frames.
                if (swipeNote != null)
                {
                    if (swipeNote.isSingle)
                    {
                        int direction;
                        // Single swipes compare one of four diagonal codes, while the other kind
                        // compares only left versus right.
                        if (touch.CheckSwipeSingle(out direction))
                        {
                            if (swipeNote.direction == direction)
                            {
                                inGameManager.JudgeNoteObject(swipeNote, CalculateNoteJudgement(swipeNote), true, true);
                                Destroy(swipeNote.gameObject);
                            }
                        }
                    }
                    else
                    {
                        bool right;
                        if (touch.CheckSwipe(out right))
                        {
                            if (swipeNote.right == right)
                            {
                                inGameManager.JudgeNoteObject(swipeNote, CalculateNoteJudgement(swipeNote), true, true);
                                Destroy(swipeNote.gameObject);
                            }
                        }
                    }
                }

                // Taps are judged only on the frame the touch begins, so sliding a finger onto a
                // note does not hit it.
                if (touch.targetedNote != null && touch.state == TouchState.Began)
                {
                    INoteObject note = touch.targetedNote;
                    System.Type type = note.GetType();

                    // A long note is graded on press but stays alive with touched and stay set, so
                    // it can run its hold. Its third JudgeNoteObject argument is false, where
                    // every other tap passes true.
                    if (type == typeof(LongNoteObject))
                    {
                        LongNoteObject lNoteObject = (LongNoteObject)note;
                        inGameManager.JudgeNoteObject(lNoteObject, CalculateNoteJudgement(lNoteObject), false, true);
                        lNoteObject.stay = true;
                        lNoteObject.touched = true;
                        lNoteObject.lastEffectedBeat = inGameManager.nowJoint * 32f + inGameManager.nowBeat;
                    }
                    else
                    {
                        inGameManager.JudgeNoteObject(note, CalculateNoteJudgement(note), true, true);
                        Destroy(note.gameObject);
                    }

                    // Cleared so the next press picks a fresh target.
                    touch.targetedNote = null;
                }
            }
        }
    }

    private INoteObject CompareNoteBeat(INoteObject _n1, INoteObject _n2)
    {
        // Returns the earlier of two notes by joint * 32 + beat; on a tie the first note is
        // returned.
        if (_n1.joint * 32f + _n1.beat <= _n2.joint * 32f + _n2.beat)
            return _n1;
        else
            return _n2;
    }

    private int CalculateNoteJudgement(INoteObject _note)
    {
        // Started long and slide notes always grade 1, so they stay in the window while held.
        if (_note.GetType() == typeof(LongNoteObject) && ((LongNoteObject)_note).touched)
            return 1;

        if (_note.GetType() == typeof(SlideNoteObject) && ((SlideNoteObject)_note).touched)
            return 1;

        InGameManager_R inGameManager = InGameManager_R.instance;
        
        // syncBeat is subtracted before conversion, which offsets the chart against the song
        // clock.
        float timing = inGameManager.BeatToTime(_note.joint * 32f + _note.beat - inGameManager.syncBeat);
        float dist = Mathf.Abs(timing - inGameManager.time);

        if (dist <= judgeSquare)
            return 1;
        else if (dist <= judgeGreat)
            return 2;
        else if (dist <= judgeGood)
            return 3;
        else
            return 0;
    }

    /// <summary>
    /// Applies the same grading to a raw joint and beat instead of a note object.
    /// </summary>
    private int CalculateNoteJudgement(int _joint, float _beat)
    {
        InGameManager_R inGameManager = InGameManager_R.instance;

        float timing = inGameManager.BeatToTime(_joint * 32f + _beat - inGameManager.syncBeat);
        float dist = Mathf.Abs(timing - inGameManager.time);

        if (dist <= judgeSquare)
            return 1;
        else if (dist <= judgeGreat)
            return 2;
        else if (dist <= judgeGood)
            return 3;
        else
            return 0;
    }

    private bool IsNoteInGoodJudge(INoteObject _note)
    {
        // True for grades 1 to 3, which includes any started long or slide note.
        if (CalculateNoteJudgement(_note) > 0)
            return true;
        else
            return false;
    }
}

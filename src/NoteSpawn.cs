/*
 * Creates note objects from the chart as they come into range. Each frame, NoteSpawnUpdate takes
 * every entry in InGameManager_R.noteList whose computed Y is within the preload distance and
 * instantiates a prefab for it under its side's transform. It copies position data onto the
 * object, adds it to noteObjectList and removes the entry from noteList. Linked notes become slide
 * objects: the chain's next note is re-queued or, at the chain's end, spawned as a separate end
 * object. Objects created in the frame are then compared by beat position to flag simultaneous
 * notes, and the next bar line is spawned once it is in range. NoteSpawnStart must run first to
 * set the preload distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoteSpawn : MonoBehaviour
{
    // instance variable
    public static NoteSpawn instance;
    
    // prefab
    public GameObject prefabNormalNoteObject;
    public GameObject prefabLongNoteObject;
    public GameObject prefabSlideNoteObject;
    public GameObject prefabSlideBitObject;
    public GameObject prefabSwipeNoteObject;
    public GameObject prefabSwipeNoteSingleObject;
    public GameObject prefabJointLineObject;

    /// <summary>
    /// Holds objects spawned this frame plus slide objects from earlier frames that are not yet
    /// flagged simultaneous. It is used only for the dongsi pass.
    /// </summary>
    public List<INoteObject> spawned = new List<INoteObject>();

    // spawn y-axis prediction area
    // value will be modified in NoteSpawnStart
    private float notePreloadInterval = -120;

    // spawn jointLine id
    private int nextJointLine = 1;

    void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
    }

    public void NoteSpawnStart()
    {
        // Notes whose computed Y is at or below this value are spawned. With noteJudgementY of
        // -128.63, the value is 138.63.
        notePreloadInterval = 10.0f - NoteJudgement.noteJudgementY;
    }

    public void NoteSpawnUpdate()
    {
        InGameManager_R inGameManager = InGameManager_R.instance;

        // i is the live bound and j the index. Removing an entry decrements both so the entry that
        // shifts in is not skipped, and appending a linked note raises i so that note is checked
        // in this same pass.
        for (int i = inGameManager.noteList.Count, j = 0; j < i; j++)
        {
            INote note = inGameManager.noteList[j];

            // spawn area prediction
            try
            {
                // Only notes within range are spawned; notes further off are left for a later
                // frame.
                if (inGameManager.CalculateNoteY(note) <= notePreloadInterval)
                {
                    System.Type type = note.GetType();
                    GameObject noteObject = null;
                    INoteObject iNoteObject = null;

                    // For ExtendsNote a positive length yields a long note, even when a link is
                    // also present.
                    if (type == typeof(ExtendsNote))
                    {
                        ExtendsNote normalNote = (ExtendsNote)note;

                        if (normalNote.length > 0)
                        {
                            noteObject = Instantiate(prefabLongNoteObject, inGameManager.side[InGameManager_R.LineToSideNumber(note.line)].transform);
                            iNoteObject = noteObject.GetComponent<LongNoteObject>();

                            ExtendsNote exNote = (ExtendsNote)note;
                            LongNoteObject longNote = (LongNoteObject)iNoteObject;
                            longNote.length = exNote.length;
                        }
                        // slide if normalnote
                        else if (normalNote.link != null)
                        {
                            ExtendsNote nextNote = (ExtendsNote)normalNote.link;
                            // Marks the next note as a continuation, so when it is spawned in turn
                            // its slide object gets firstSlide false.
                            nextNote.firstSlide = false;


                            noteObject = Instantiate(prefabSlideNoteObject, inGameManager.side[InGameManager_R.LineToSideNumber(note.line)].transform);
                            iNoteObject = noteObject.GetComponent<SlideNoteObject>();

                            SlideNoteObject slideNoteObject = (SlideNoteObject)iNoteObject;
                            slideNoteObject.firstSlide = normalNote.firstSlide;
                            // slideLength is the beat distance to the next note, and targetLine is
                            // where the slide ends horizontally.
                            slideNoteObject.slideLength = inGameManager.GetBeatDistance(normalNote, nextNote);
                            slideNoteObject.targetLine = nextNote.line;

                            // A middle link is queued back into noteList so it spawns its own
                            // segment. The last link instead gets a bare end object with
                            // slideLength 0, which the segment judges and destroys along with
                            // itself.
                            if (nextNote.link != null)
                            {
                                inGameManager.noteList.Add(nextNote);
                                i++;
                            }
                            else
                            {
                                GameObject endNoteObject = Instantiate(prefabSlideNoteObject, inGameManager.side[InGameManager_R.LineToSideNumber(nextNote.line)].transform);
                                SlideNoteObject endSlideNoteObject = endNoteObject.GetComponent<SlideNoteObject>();

                                // Division-24 beats are rescaled to 32 units per joint by dividing
                                // by 24 and multiplying by 32.
                                if (nextNote.division == 24)
                                {
                                    endSlideNoteObject.beat = nextNote.beat / 24 * 32f;
                                }
                                else
                                {
                                    endSlideNoteObject.beat = nextNote.beat;
                                }
  
                                endSlideNoteObject.joint = nextNote.joint;
                                endSlideNoteObject.line = nextNote.line;
                                // Object size is chart size plus one, matching the spawned note
                                // below.
                                endSlideNoteObject.size = nextNote.size + 1;
                                endSlideNoteObject.side = InGameManager_R.LineToSideNumber(nextNote.line);

                                // The end object is registered directly, so it never passes
                                // through noteList.
                                inGameManager.noteObjectList.Add(endSlideNoteObject);
                                spawned.Add(endSlideNoteObject);

                                slideNoteObject.endSlideNote = endSlideNoteObject;
                            }
                        }
                        else
                        {
                            noteObject = Instantiate(prefabNormalNoteObject, inGameManager.side[InGameManager_R.LineToSideNumber(note.line)].transform);
                            iNoteObject = noteObject.GetComponent<NormalNoteObject>();
                        }

                        

                        // Applies to long, slide and normal objects from this branch alike.
                        iNoteObject.size = normalNote.size + 1;
                    }
                    else if(type == typeof(SwipeNote))
                    {
                        SwipeNote swipe = (SwipeNote)note;
                        int dir = 0;

                        // A numeric direction makes a single swipe with that code. Any other
                        // string makes a two-way swipe, which points right only for exactly
                        // "right".
                        bool s = int.TryParse(swipe.direction, out dir);

                        if (s)
                        {
                            // Swipe notes are parented to the shared swipe line rather than to a
                            // side.
                            noteObject = Instantiate(prefabSwipeNoteSingleObject, inGameManager.swipeLine.transform);
                        }
                        else
                        {
                            noteObject = Instantiate(prefabSwipeNoteObject, inGameManager.swipeLine.transform);
                        }
                        iNoteObject = noteObject.GetComponent<SwipeNoteObject>();

                        SwipeNoteObject sNoteObject = (SwipeNoteObject)iNoteObject;
                        sNoteObject.isSingle = s;
                        sNoteObject.direction = dir;
                        sNoteObject.right = swipe.direction == "right" ? true : false;

                        note.line = 0;
                    }
                    else if (type == typeof(LongNote))
                    {
                        // For LongNote the chart's size field becomes the hold length, and no size
                        // is copied onto the object here.
                        noteObject = Instantiate(prefabLongNoteObject, inGameManager.side[InGameManager_R.LineToSideNumber(note.line)].transform);
                        iNoteObject = noteObject.GetComponent<LongNoteObject>();

                        LongNote longNote = (LongNote)note;
                        LongNoteObject longNoteObject = (LongNoteObject)iNoteObject;
                        longNoteObject.length = longNote.size;
                    }
                    else
                    {
                        // Any other type is cast to NormalNote. A type that is not one throws, and
                        // the catch below drops it.
                        NormalNote nNote = (NormalNote)note;

                        // slide if slidenote
                        if (nNote.link != null)
                        {
                            // Uses the same slide-chain handling as the ExtendsNote branch above.
                            NormalNote nextNote = (NormalNote)nNote.link;
                            nextNote.firstSlide = false;


                            noteObject = Instantiate(prefabSlideNoteObject, inGameManager.side[InGameManager_R.LineToSideNumber(note.line)].transform);
                            iNoteObject = noteObject.GetComponent<SlideNoteObject>();

                            SlideNoteObject slideNoteObject = (SlideNoteObject)iNoteObject;
                            slideNoteObject.firstSlide = nNote.firstSlide;
                            slideNoteObject.slideLength = inGameManager.GetBeatDistance(nNote, nextNote);
                            slideNoteObject.targetLine = nextNote.line;

                            if (nextNote.link != null)
                            {
                                inGameManager.noteList.Add(nextNote);
                                i++;
                            }
                            else
                            {
                                GameObject endNoteObject = Instantiate(prefabSlideNoteObject, inGameManager.side[InGameManager_R.LineToSideNumber(nextNote.line)].transform);
                                SlideNoteObject endSlideNoteObject = endNoteObject.GetComponent<SlideNoteObject>();

                                if (nextNote.division == 24)
                                {
                                    endSlideNoteObject.beat = nextNote.beat / 24 * 32f;
                                }
                                else
                                {
                                    endSlideNoteObject.beat = nextNote.beat;
                                }

                                endSlideNoteObject.joint = nextNote.joint;
                                endSlideNoteObject.line = nextNote.line;
                                endSlideNoteObject.side = InGameManager_R.LineToSideNumber(nextNote.line);

                                inGameManager.noteObjectList.Add(endSlideNoteObject);
                                spawned.Add(endSlideNoteObject);

                                slideNoteObject.endSlideNote = endSlideNoteObject;
                            }
                        }
                        else
                        {
                            noteObject = Instantiate(prefabNormalNoteObject, inGameManager.side[InGameManager_R.LineToSideNumber(note.line)].transform);
                            iNoteObject = noteObject.GetComponent<NormalNoteObject>();
                        }
                    }

                    // Shared tail for every type: it sets timing, line and side, registers the
                    // object, then removes the chart entry.
                    if (note.division == 24)
                    {
                        iNoteObject.beat = note.beat / 24 * 32f;
                    }
                    else
                    {
                        iNoteObject.beat = note.beat;
                    }
                    
                    iNoteObject.joint = note.joint;
                    iNoteObject.line = note.line;
                    iNoteObject.side = InGameManager_R.LineToSideNumber(note.line);

                    inGameManager.noteObjectList.Add(iNoteObject);
                    spawned.Add(iNoteObject);

                    // j-- pairs with the loop's j++ so the next entry, now at j, is checked, and
                    // i-- tracks the shorter list.
                    inGameManager.noteList.RemoveAt(j--);
                    i--;
                }
            }
            catch (System.Exception e)
            {
                // A note that throws is logged and dropped, so it does not fail again on every
                // frame.
                Debug.LogError(e);
                inGameManager.noteList.RemoveAt(j--);
                i--;
            }
        }


        // Every pair with equal joint * 32 + beat is flagged dongsi. For example, joint 1 beat 0
        // and joint 0 beat 32 both give 32.
        for (int i = 0; i<spawned.Count; i++)
        {
            for(int j=i+1; j<spawned.Count; j++)
            {
                float note1Pos = spawned[i].joint * 32f + spawned[i].beat;
                float note2Pos = spawned[j].joint * 32f + spawned[j].beat;

                if (note1Pos == note2Pos)
                {
                    spawned[i].dongsi = true;
                    spawned[j].dongsi = true;                
                }
            }
        }

        // Keeps only slide objects not yet flagged, so a slide can still be marked simultaneous by
        // notes spawned on a later frame. Everything else leaves the list.
        for (int i = 0; i < spawned.Count; i++)
        {
            if (spawned[i].GetType() != typeof(SlideNoteObject))
            {
                spawned.RemoveAt(i--);
            }
            else if (spawned[i].dongsi)
            {
                spawned.RemoveAt(i--);
            }
        }

        // spawn jointline if prealoadinterval beyond
        if (inGameManager.CalculateJointLineY(nextJointLine) <= notePreloadInterval)
        {
            // At most one bar line is created per frame, parented under jointLine.
            GameObject jointLineObject = Instantiate(prefabJointLineObject, inGameManager.jointLine.transform);
            JointLineObject obj = jointLineObject.GetComponent<JointLineObject>();
            // nextJointLine starts at 1. The post-increment gives the object the current number
            // and moves the next range check to the following joint.
            obj.joint = nextJointLine++;
        }

    }

}

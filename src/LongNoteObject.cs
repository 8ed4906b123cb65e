/*
 * Drives a hold note. Start works out where it ends, in joint and beat, from its start beat and
 * length, and applies the skins. Until it is touched, Update draws the body and tail at full
 * length and waits for a hit or a miss. Once touched, the head is pinned to the judgement line and
 * the body shrinks to the beats remaining. The hold needs `stay` set again every frame; a hold
 * that lapses for too long is a miss. Reaching the end scores a square, and ghost mode fades the
 * tail near the hide line.
 */
using UnityEngine;

public class LongNoteObject : INoteObject
{
    public GameObject longNoteBody;
    public GameObject longNoteTail;

    /// <summary>
    /// Hold length in beat units.
    /// </summary>
    public float length;

    /// <summary>
    /// Set once the head has been hit; switches Update to the holding branch.
    /// </summary>
    public bool touched = false;
    public float beatDifference;

    public int endJoint;
    public float endBeat;

    /// <summary>
    /// Beat count of the last hold effect; it spaces effects by EffectManager.continueEffectDelay.
    /// </summary>
    public float lastEffectedBeat;

    /// <summary>
    /// Must be set true from outside on every held frame; it is cleared at the end of each touched
    /// update.
    /// </summary>
    public bool stay = false;
    private bool missed = false;
    private float missedBeat;

    private MeshRenderer mrTail;
    private MeshRenderer mrBody;

    /// <summary>
    /// Replaced in Start by the object's own Y scale; it converts world lengths into the children's
    /// local lengths.
    /// </summary>
    float yscale = 4.772902f;

    public override void Start()
    {
        base.Start();
        yscale = transform.localScale.y;

        endBeat = beat + length;
        endJoint = joint;

        // Carries whole joints out of endBeat. Example: beat 28 plus length 10 gives 38, which
        // becomes beat 6 of the next joint.
        while (endBeat >= 32)
        {
            endBeat -= 32;
            endJoint++;
        }

        mrTail = longNoteTail.GetComponent<MeshRenderer>();
        // The body's mesh is its first child.
        mrBody = longNoteBody.transform.GetChild(0).GetComponent<MeshRenderer>();

        Texture headSkin = NoteSkinDB.instance.usingSkin.longNoteHead;
        Texture bodySkin = NoteSkinDB.instance.usingSkin.longNoteBody;
        if (headSkin != null)
        {
            meshRenderer.material.mainTexture = headSkin;
            mrTail.material.mainTexture = headSkin;
        }
        if (bodySkin != null)
        {
            mrBody.material.mainTexture = bodySkin;
        }
        // For simultaneous notes, the head material is replaced and the simultaneous-note skin
        // goes on the head and tail, while the body keeps its skin.
        if (dongsi)
        {
            meshRenderer.material = InGameManager_R.instance.dongsiMaterial;
            Texture dongsiSkin = NoteSkinDB.instance.usingSkin.dongsiNote;
            if (dongsiSkin != null)
            {
                meshRenderer.material.mainTexture = dongsiSkin;
                mrTail.material.mainTexture = dongsiSkin;
            }
        }
    }

    public override void Update()
    {
        base.Update();

        Vector3 newPosition = transform.localPosition;

        // Holding branch: the head stays on the judgement line while the end keeps falling toward
        // it.
        if (touched == true)
        {
            newPosition.y = NoteJudgement.noteJudgementY;
            transform.localPosition = newPosition;

            // Beats left until the end reaches the line, clamped at 0.
            beatDifference = endJoint * 32 + endBeat - (InGameManager_R.instance.nowJoint * 32 + InGameManager_R.instance.nowBeat + InGameManager_R.instance.syncBeat);

            if(beatDifference <= 0)
            {
                beatDifference = 0;
            }

            // The tail sits newLength below the head, and the body's Y scale is a tenth of that
            // length.
            float newLength = beatDifference * InGameManager_R.instance.oneBeatLength / yscale;
            Vector3 newTailPosition = longNoteTail.transform.localPosition;
            newTailPosition.y = -newLength;
            longNoteTail.transform.localPosition = newTailPosition;

            Vector3 newLocalScale = longNoteBody.transform.localScale;
            newLocalScale.y = newLength / 10;
            longNoteBody.transform.localScale = newLocalScale;

            // Reaching the end is judged square, the note's second judgement after the head.
            if (beatDifference <= 0)
            {
                InGameManager_R.instance.JudgeNoteObject(this, 1);
                Destroy(gameObject);
            }
            else
            {
                // Despite the name, this is a count of beat units, not seconds.
                float nowTime = InGameManager_R.instance.nowJoint * 32 + InGameManager_R.instance.nowBeat;

                if (InGameManager_R.instance.autoMode)
                {
                    stay = true;
                }

                // The first unheld frame records when the hold lapsed; holding again clears it.
                if (!stay && !missed)
                {
                    missed = true;
                    missedBeat = nowTime;
                }
                else if(stay)
                {
                    missed = false;
                }

                // Held lapse longer than NoteJudgement.deleteDelayIfMissed beats is judged a miss
                // and removes the note.
                if(missed && nowTime - missedBeat >= NoteJudgement.deleteDelayIfMissed)
                {
                    InGameManager_R.instance.JudgeNoteObject(this, 0);
                    Destroy(gameObject);
                }

                if(stay && nowTime - lastEffectedBeat >= EffectManager.continueEffectDelay)
                {
                    EffectManager.instance.CreateEffect(this);
                    lastEffectedBeat = nowTime;
                }
            }

            // Cleared so that the next frame counts as held only if it is set again.
            stay = false;
        }
        else
        {
            // Before the touch, the drawn length is the full span from start to end.
            float newLength = (endJoint * 32 + endBeat - (joint * 32 + beat)) * InGameManager_R.instance.oneBeatLength / yscale;
            Vector3 newTailPosition = longNoteTail.transform.localPosition;
            newTailPosition.y = -newLength;
            longNoteTail.transform.localPosition = newTailPosition;

            Vector3 newLocalScale = longNoteBody.transform.localScale;
            newLocalScale.y = newLength / 10;
            longNoteBody.transform.localScale = newLocalScale;

            // Auto mode hits the head at the line without deleting the note, then tracks the hold.
            if (InGameManager_R.instance.autoMode && newPosition.y <= NoteJudgement.noteJudgementY)
            {
                touched = true;
                lastEffectedBeat = InGameManager_R.instance.nowJoint * 32 + InGameManager_R.instance.nowBeat;
                InGameManager_R.instance.JudgeNoteObject(this, 1, false);
            }
            else if (newPosition.y < InGameManager_R.noteDisappearLine)
            {
                // An untouched head that passes the disappear line is a miss, and the whole note
                // is removed.
                InGameManager_R.instance.JudgeNoteObject(this, 0);
                InGameManager_R.instance.judgements[0]++;
                Destroy(gameObject);
            }
        }

        // Ghost mode fades the tail as the note's end nears the hide line, and the body follows
        // the head's tint.
        if(InGameManager_R.instance.ghostMode)
        {
            float ghostModeHideYModified = InGameManager_R.ghostModeHideY + InGameManager_R.ghostModeHidingLength;
            float endPosY = InGameManager_R.instance.CalculateNoteY(endJoint, endBeat);
            // Example: with hide Y -100 and length 30, fading starts at -70. An end at -85 gives
            // 15 / 30 = 0.5, which is applied as alpha 0.25.
            if(endPosY <= ghostModeHideYModified)
            {
                float progressing = endPosY - InGameManager_R.ghostModeHideY;
                float alpha = Mathf.Clamp(progressing / InGameManager_R.ghostModeHidingLength, 0, 1);
                
                mrTail.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, alpha / 2));
            }

            // The body copies the head material's current _TintColor.
            Color headColor = meshRenderer.material.GetColor("_TintColor");
            mrBody.material.SetColor("_TintColor", headColor);
        }
    }
}

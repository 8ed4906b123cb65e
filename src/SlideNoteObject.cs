/*
 * Drives one slide segment. Until touched it scrolls with the chart. Once NoteJudgement or auto
 * mode sets touched, it is held at the judgement line and moves from line to targetLine as the
 * song advances, and stay must be set on every frame it is held. Finishing the slide judges the
 * segment and its end object as hits. Losing the hold for deleteDelayIfMissed beats, or passing
 * the disappear line untouched, judges both as misses. A line renderer draws the segment toward
 * its end point.
 */
using UnityEngine;

public class SlideNoteObject : INoteObject
{
    public float targetLine;
    public float slideLength;
    public bool firstSlide;
    /// <summary>
    /// Set when the slide starts; from then on NoteJudgement grades it 1 without checking timing.
    /// </summary>
    public bool touched;
    /// <summary>
    /// Per-frame hold flag, cleared at the end of each touched Update.
    /// </summary>
    public bool stay;
    public float lastEffectedBeat;
    /// <summary>
    /// Present only on the last segment of a chain; the end object is judged and destroyed together
    /// with this segment.
    /// </summary>
    public SlideNoteObject endSlideNote = null;

    private bool missed;
    /// <summary>
    /// Beat at which the hold was last lost; it is reset each time the hold is lost again.
    /// </summary>
    private float missedBeat;

    private LineRenderer lineRenderer;

    // Use this for initialization
    public override void Start()
    {
        base.Start();
        lineRenderer = GetComponent<LineRenderer>();

        Texture head = NoteSkinDB.instance.usingSkin.slideNoteHead;
        Texture line = NoteSkinDB.instance.usingSkin.slideNoteLine;

        // Skin textures are applied only when they are set; otherwise the prefab's textures stay.
        if (head != null)
        {
            meshRenderer.material.mainTexture = head;
        }
        if (line != null)
        {
            lineRenderer.material.mainTexture = line;
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        Vector3 localPos = transform.localPosition;

        if (touched)
        {
            // Beats left until the end of the slide, with syncBeat added to the clock. For beat 0,
            // slideLength 8 and a clock of 6, the result is 2.
            float remainBeat = joint * 32f + beat + slideLength - (InGameManager_R.instance.nowJoint * 32f + InGameManager_R.instance.nowBeat + InGameManager_R.instance.syncBeat);

            if (remainBeat <= 0)
                remainBeat = 0;

            float newLine = line;
            if (slideLength > 0)
                newLine = line + (targetLine - line) * (1 - (remainBeat / slideLength));

            localPos.x = InGameManager_R.CalculateNoteX(newLine, size);
            // Held slides are pinned to the judgement line instead of scrolling.
            localPos.y = NoteJudgement.noteJudgementY;

            transform.localPosition = localPos;

            if (remainBeat <= 0)
            {
                if (endSlideNote != null)
                {
                    InGameManager_R.instance.JudgeNoteObject(endSlideNote, 1, true, true);
                    Destroy(endSlideNote.gameObject);
                }

                InGameManager_R.instance.JudgeNoteObject(this, 1, true, false);
                Destroy(gameObject);
            }
            else
            {
                float currBeat = InGameManager_R.instance.nowJoint * 32f + InGameManager_R.instance.nowBeat;
                // Hit effects repeat every continueEffectDelay beats while the slide runs.
                if (currBeat - lastEffectedBeat >= EffectManager.continueEffectDelay)
                {
                    EffectManager.instance.CreateEffect(this);
                    lastEffectedBeat = currBeat;
                }

                if (InGameManager_R.instance.autoMode)
                    stay = true;
                // The first frame without stay starts the miss timer, and a held frame clears it,
                // so releasing again restarts the count.
                if (!stay && !missed)
                {
                    missed = true;
                    missedBeat = currBeat;
                }
                else if (stay)
                {
                    missed = false;
                }

                // With deleteDelayIfMissed of 4, a slide released at beat 40 and not held again is
                // judged 0 at beat 44.
                if (missed && currBeat - missedBeat >= NoteJudgement.deleteDelayIfMissed)
                {
                    if (endSlideNote != null)
                    {
                        InGameManager_R.instance.JudgeNoteObject(endSlideNote, 0, true, false);
                        Destroy(endSlideNote.gameObject);
                    }
                    InGameManager_R.instance.JudgeNoteObject(this, 0, true, false);
                    Destroy(gameObject);
                }
            }

            // Cleared so the hold must be reasserted on every frame.
            stay = false;
        }
        else
        {
            // End objects have slideLength 0, so they never start themselves; their segment judges
            // them instead.
            if (InGameManager_R.instance.autoMode && localPos.y <= NoteJudgement.noteJudgementY && slideLength > 0)
            {
                touched = true;
                lastEffectedBeat = InGameManager_R.instance.nowJoint * 32f + InGameManager_R.instance.nowBeat;

                SoundManager_R.Instance.PlayNoteHit(1);
            }
            else if (localPos.y < InGameManager_R.noteDisappearLine)
            {
                if (endSlideNote != null)
                {
                    InGameManager_R.instance.JudgeNoteObject(endSlideNote, 0, true, false);
                    Destroy(endSlideNote.gameObject);
                }
                InGameManager_R.instance.JudgeNoteObject(this, 0, true, false);
                Destroy(gameObject);
            }
        }

        if (slideLength > 0)
        {
            // The line starts slightly behind the head on z and is converted to world space.
            Vector3 localLinePos = transform.localPosition + new Vector3(0, 0, 0.1f);
            Vector3 pos1 = InGameManager_R.instance.side[side].transform.TransformPoint(localLinePos);
                      
            Vector3[] pos = new Vector3[] { pos1, CalculateLineEndPosition() };
            lineRenderer.SetPositions(pos);

            if (InGameManager_R.instance.ghostMode)
            {
                // Ghost fade: alpha rises from 0 at ghostModeHideY to 1 at ghostModeHideY +
                // ghostModeHidingLength, and the tint uses half of it, so the halfway point gives
                // 0.25.
                float hideUntil = InGameManager_R.ghostModeHideY + InGameManager_R.ghostModeHidingLength;

                if (localPos.y <= hideUntil)
                {
                    float currY = localPos.y - InGameManager_R.ghostModeHideY;
                    float alpha = Mathf.Clamp(currY / InGameManager_R.ghostModeHidingLength, 0, 1);

                    lineRenderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, alpha / 2));
                }
            }
        }
    }

    private Vector3 CalculateLineEndPosition()
    {
        // advance note position calculate
        float beat = this.beat + slideLength;
        // Wraps past 32 into later joints: beat 28 plus slideLength 8 gives 36, which is local
        // beat 4 in joint + 1.
        float localBeat = beat % 32f;
        int joint = this.joint + (int)(beat / 32f);

        Vector3 localLinePos = new Vector3(InGameManager_R.CalculateNoteX(targetLine, size), InGameManager_R.instance.CalculateNoteY(joint, localBeat), InGameManager_R.noteObjectZ + 0.1f);
        Vector3 pos2 = InGameManager_R.instance.side[side].transform.TransformPoint(localLinePos);

        return pos2;
    }
}

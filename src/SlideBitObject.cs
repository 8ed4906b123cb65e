/*
 * A slide fragment that judges itself. In auto mode it scores 1 on reaching the judgement line;
 * otherwise it scores 0 once past the disappear line. It destroys itself in both cases.
 */
using UnityEngine;

public class SlideBitObject : INoteObject
{
    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        Vector3 localPos = transform.localPosition;

        if (InGameManager_R.instance.autoMode && localPos.y <= NoteJudgement.noteJudgementY)
        {
            InGameManager_R.instance.JudgeNoteObject(this, 1, true, true);
            Destroy(gameObject);
        }
        else if (localPos.y < InGameManager_R.noteDisappearLine)
        {
            InGameManager_R.instance.JudgeNoteObject(this, 0, true, true);
            Destroy(gameObject);
        }
    }
}

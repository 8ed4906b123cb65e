/*
 * Applies the normal or simultaneous-note skin at start. Each frame after the base update, it
 * auto-hits at the judgement line in auto mode, or is judged a miss and destroyed once below
 * InGameManager_R.noteDisappearLine.
 */
using UnityEngine;

public class NormalNoteObject : INoteObject
{
    public override void Start()
    {
        base.Start();

        Texture normalSkin = NoteSkinDB.instance.usingSkin.normalNote;
        if(normalSkin != null)
        {
            meshRenderer.material.mainTexture = normalSkin;
        }
        if (dongsi)
        {
            meshRenderer.material = InGameManager_R.instance.dongsiMaterial;
            Texture dongsiSkin = NoteSkinDB.instance.usingSkin.dongsiNote;
            if (dongsiSkin != null)
            {
                meshRenderer.material.mainTexture = dongsiSkin;
            }
        }
    }

    public override void Update()
    {
        base.Update();

        Vector3 newPosition = transform.localPosition;

        // Auto mode scores a square as soon as the note reaches the line.
        if (InGameManager_R.instance.autoMode && newPosition.y <= NoteJudgement.noteJudgementY)
        {
            InGameManager_R.instance.JudgeNoteObject(this, 1);
            Destroy(gameObject);
        }
        else if(newPosition.y < InGameManager_R.noteDisappearLine)
        {
            InGameManager_R.instance.JudgeNoteObject(this, 0);
            Destroy(gameObject);
        }
    }
}

/*
 * Shows a swipe note on the swipe line. It orients and skins itself from its direction data, moves
 * along local z each frame, and judges itself in auto mode or when it passes the disappear line.
 */
using UnityEngine;

public class SwipeNoteObject : INoteObject
{
    public bool isSingle;
    public bool right = true;
    public int direction;

    private SpriteRenderer spriteRenderer;

	// Use this for initialization
	public override void Start ()
    {
        if (isSingle)
        {
            // Rotates by -90 degrees per code, so codes 0 to 3 turn the sprite 0, -90, -180 and
            // -270 degrees.
            transform.Rotate(0, 0, -90 * direction);
        }
        else if (!right)
        {
            // Two-way swipes pointing left mirror the right-facing prefab.
            Vector3 scale = transform.localScale;
            scale.x = scale.x * -1;
            transform.localScale = scale;
        }

        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        Sprite sprite = null;

        if (isSingle)
        {
            sprite = NoteSkinDB.instance.usingSkin.swipeNoteSingle;
        }
        else
        {
            sprite = NoteSkinDB.instance.usingSkin.swipeNote;
        }

        if (sprite != null)
        {
            spriteRenderer.sprite = sprite;
        }
    }

	// Update is called once per frame
	public override void Update ()
    {
        base.Update();
        // Scroll position is stored in z, which is why NoteJudgement compares swipe notes by z.
        Vector3 localPos = new Vector3(0, 0, InGameManager_R.instance.CalculateNoteY(this));

        transform.localPosition = localPos;

        if (InGameManager_R.instance.autoMode && localPos.z <= NoteJudgement.noteJudgementY)
        {
            InGameManager_R.instance.JudgeNoteObject(this, 1, true, true);
            Destroy(gameObject);
        }
        else if (localPos.z < InGameManager_R.noteDisappearLine)
        {
            InGameManager_R.instance.JudgeNoteObject(this, 0, true, true);

            Destroy(gameObject);
        }

        if (InGameManager_R.instance.ghostMode)
        {
            float hideUntil = InGameManager_R.ghostModeHideY + InGameManager_R.ghostModeHidingLength;

            // Same fade as the slide line but at full alpha: 0 at ghostModeHideY, rising to 1 over
            // ghostModeHidingLength.
            if (localPos.z <= hideUntil)
            {
                float currY = localPos.z - InGameManager_R.ghostModeHideY;
                float alpha = Mathf.Clamp(currY / InGameManager_R.ghostModeHidingLength, 0, 1);

                spriteRenderer.color = new Color(1, 1, 1, alpha);
            }
        }
    }
}

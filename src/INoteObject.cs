/*
 * Serves as the base component for notes during play. Start places the note on the shared z plane,
 * widens its x scale by size, applies the shared rotation and caches the renderer for notes that
 * are not swipes. Update recomputes x and y from InGameManager_R every frame. In ghost mode it
 * fades non-swipe notes as they near the hide line.
 */
using UnityEngine;

public class INoteObject : MonoBehaviour 
{
    public int joint;
    public float beat;
    public float line;
    public int size = 1;

    public int side;

    public bool dongsi = false;

    protected MeshRenderer meshRenderer = null;

    public virtual void Start()
    {
        Vector3 tempPos = transform.localPosition;
        Vector3 tempSize = transform.localScale;

        tempPos.z = InGameManager_R.noteObjectZ;
        // A base x scale of 0.5 with size 3 becomes 1.5.
        tempSize.x = tempSize.x * size;

        transform.localPosition = tempPos;
        transform.localScale = tempSize;
        transform.localRotation = InGameManager_R.noteObjectRotation;

        // This exact-type check matches the one in Update, so the renderer is only used on notes
        // that cached one.
        if (this.GetType() != typeof(SwipeNoteObject))
        {
            meshRenderer = GetComponent<MeshRenderer>();
        }
    }

    public virtual void Update()
    {
        var pos = transform.localPosition;

        pos.x = InGameManager_R.CalculateNoteX(this, size);
        pos.y = InGameManager_R.instance.CalculateNoteY(this);

        transform.localPosition = pos;

        if (InGameManager_R.instance.ghostMode && this.GetType() != typeof(SwipeNoteObject))
        {
            float topY = InGameManager_R.ghostModeHideY + InGameManager_R.ghostModeHidingLength;
            float alpha;

            // Only notes at or below topY are tinted. With hideY 2 and length 4, y 4 gives t 2 and
            // alpha 0.5, written as a tint alpha of 0.25.
            if (pos.y <= topY)
            {
                float t = pos.y - InGameManager_R.ghostModeHideY;
                alpha = Mathf.Clamp(t / InGameManager_R.ghostModeHidingLength, 0, 1);

                meshRenderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, alpha / 2));
            }
        }
    }
}

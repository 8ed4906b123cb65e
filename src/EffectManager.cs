/*
 * Spawns hit effects on a UI canvas at the screen spot where a note is judged. EffectManager's
 * Start measures the canvas against the screen and reads the worn effect skin, so it must run
 * before CreateEffect. CreateEffect projects the note's position from its side object through the
 * main camera into canvas-centred units, picks a prefab by note type, sets scale and position,
 * then hands the skin number to the spawned Effect. That Effect's Start runs after CreateEffect
 * returns, so it sees that skin number, plays the matching animator state and destroys itself
 * after effectTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class Effect : MonoBehaviour
{
    public float effectTime = 0.5f;
    public int skinNumber = 1;

    private void Start()
    {
        // Searches the object itself as well as its children, so the animator may sit on the
        // effect's root.
        var animator = GetComponentInChildren<Animator>();

        // The state name comes from the skin number: skinNumber 3 plays "Skin_3".
        animator.Play("Skin_" + skinNumber.ToString());

        // The delayed Destroy removes the whole effect object effectTime seconds after it appears.
        Destroy(gameObject, effectTime);
    }
}
 
public class EffectManager : MonoBehaviour
{
    public static EffectManager instance;

    public static float continueEffectDelay = 4.0f;

    private static float effectDefaultScale = 0.9f;
    /// <summary>
    /// Extra scale per unit of note size beyond 1, used when the effect scale is computed in
    /// CreateEffect.
    /// </summary>
    private static float effectAdditionalScale;
    private static float swipeEffectScale = 2.0f;

    public GameObject effectCanvas;
    public GameObject effectNormal;
    public GameObject effectDongsi;
    public GameObject effectLong;
    public GameObject effectSlide;
    public GameObject effectSwipe;
	
	private Rect canvasRect;
	private Vector3 screenSize;
	private Vector3 screenRatio; // screenRatio = screenSize / canvasSize

    private int effectSkinNumber = 1;

    private void Awake()
    {
        // Only the first instance is kept; a later EffectManager does not replace it.
        if (!instance)
        {
            instance = this;
        }
    }

    void Start()
    {
		canvasRect = effectCanvas.GetComponent<RectTransform>().rect;
		screenSize = new Vector3(Screen.width, Screen.height, 0.0f);
		// For example, a 1920x1080 screen over a 1280x720 canvas gives a ratio of 1.5 on both
		// axes.
		screenRatio = new Vector3(screenSize.x / canvasRect.width, screenSize.y / canvasRect.height, 1.0f);

        // Without the skin database the effect keeps skin 1.
        if (SkinItemDB_R.instance != null)
        {
            effectSkinNumber = SkinItemDB_R.instance.FindSkinItemWithID(PlayerDBManager_R.Instance.wearEffect).InGameID;
        }
	}

	public void CreateEffect(INoteObject _note) // create effect in UI
	{
		GameObject tempEffect = null;

		var tempPos = _note.transform.localPosition;
		tempPos.y = NoteJudgement.noteJudgementY; // set note's y position while judgement

		GameObject side = InGameManager_R.instance.side[_note.side];
		// The note's local point on its side object becomes a world point, then screen pixels.
		var tempEffectPos = side.transform.TransformPoint(tempPos);
		var tempScreenPos = Camera.main.WorldToScreenPoint(tempEffectPos);

		// Pixels are divided into canvas units and shifted so the canvas centre is the origin: x
		// 960 on that 1920 screen gives 640 - 640 = 0.
		tempScreenPos.x = tempScreenPos.x / screenRatio.x - canvasRect.width / 2.0f;
		tempScreenPos.y = tempScreenPos.y / screenRatio.y - canvasRect.height / 2.0f;
		tempScreenPos.z = 0.0f;

		// Swipe and slide are checked before dongsi, so they keep their own effect even when
		// dongsi is set. Dongsi is checked before long, so a dongsi long note gets the dongsi
		// effect. GetType matches exact types only.
		if (_note.GetType() == typeof(SwipeNoteObject))
		{
			tempEffect = Instantiate(effectSwipe, effectCanvas.transform);
		}
        else if (_note.GetType() == typeof(SlideNoteObject))
        {
            tempEffect = Instantiate(effectSlide, effectCanvas.transform);
        }
        else if (_note.dongsi == true)
        {
            tempEffect = Instantiate(effectDongsi, effectCanvas.transform);
        }
        else if (_note.GetType() == typeof(LongNoteObject))
		{
			tempEffect = Instantiate(effectLong, effectCanvas.transform);
		}
		else
		{
			tempEffect = Instantiate(effectNormal, effectCanvas.transform);
		}

		// Size 1 gives the default 0.9; size 3 gives 0.9 + 2 * effectAdditionalScale.
		float tempScale = effectDefaultScale + (_note.size - 1) * effectAdditionalScale;

		tempEffect.transform.localScale = new Vector3(tempScale, tempScale, tempScale);
		tempEffect.transform.localPosition = tempScreenPos;

		// Swipe effects replace both the position and the scale set above.
		if (_note.GetType() == typeof(SwipeNoteObject))
		{
			SwipeNoteObject tempSwipe = (SwipeNoteObject)_note;

			if (tempSwipe.isSingle)
			{
				int tempSide = tempSwipe.direction;
				// The x becomes the midpoint of the two limits for the swipe's direction, which
				// also picks the side. Limits 4 and -2 give -2 + 3 = 1.
				tempPos.x = InGameManager_R.sideXLimit[tempSide, 1] + (InGameManager_R.sideXLimit[tempSide, 0] - InGameManager_R.sideXLimit[tempSide, 1]) / 2;
				tempPos.z = InGameManager_R.noteObjectZ;

				side = InGameManager_R.instance.side[tempSide];
				tempEffectPos = side.transform.TransformPoint(tempPos);
				tempScreenPos = Camera.main.WorldToScreenPoint(tempEffectPos);

				tempScreenPos.x = tempScreenPos.x / screenRatio.x - canvasRect.width / 2.0f;
				tempScreenPos.y = tempScreenPos.y / screenRatio.y - canvasRect.height / 2.0f;
				tempScreenPos.z = 0.0f;

				tempEffect.transform.localPosition = tempScreenPos;
			}
			else
			{
				// Other swipes go to a fixed spot at half the screen height in canvas units minus
				// 100. Height 1080 with ratio 1.5 gives 360 - 100 = 260, and a left swipe is
				// mirrored to -260.
				float tempScreenX = (screenSize.y / 2) / screenRatio.y - 100;

				if (!tempSwipe.right)
				{
					tempScreenX *= -1;
				}

				tempEffect.transform.localPosition = new Vector3(tempScreenX, 0.0f, 0.0f);
			}

			tempEffect.transform.localScale = new Vector3(swipeEffectScale, swipeEffectScale, swipeEffectScale);
		}

		// The Effect component is looked for on the clone's root object.
		Effect effect = tempEffect.GetComponent<Effect>();
		effect.skinNumber = effectSkinNumber;
	}
}

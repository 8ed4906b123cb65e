/*
 * Tracks up to eleven touch contacts in a fixed array and gives each a Press, Stay or Release
 * state along with its start, previous and current positions. Each call to TouchUpdate first drops
 * the contacts that were left in Release, then reads the new input, so a released contact stays
 * readable until the next call. Where touch is not supported, the left mouse button drives slot 0
 * instead. Start scales the swipe thresholds to the screen height, and OnGUI prints each live slot
 * when developer mode is on.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour {

    public static TouchManager instance;

    public static float maxSideTouchZLimit = -24;
    public static float minSideTouchZLimit = -41;

    public static int maxTouchCount = 11;

    public int touchCount;
    public Camera touchCamera;

    public float swipeDefaultMinDistance = 60;
    public float swipeDefaultMinDeltaDistance = 30;

    public float swipeMinDistance = 30;
    public float swipeMinDeltaDistance = 5;

    /// <summary>
    /// Slots are indexed by finger id, not by position in Input.touches. A null slot means that
    /// finger has no contact.
    /// </summary>
    public TouchInfo[] touches = new TouchInfo[maxTouchCount];

    void Awake()
    {
        // The first instance to wake keeps the static reference, and later instances do not
        // replace it.
        if (TouchManager.instance == null)
            TouchManager.instance = this;
    }

    void Start()
    {
        Input.multiTouchEnabled = true;

        for(int i = 0; i < maxTouchCount; i++)
            touches[i] = null;

        touchCount = 0;

        // For example, with a screen height of 1200, f is 2, so swipeMinDistance becomes 120 and
        // swipeMinDeltaDistance becomes 60. This overwrites whatever was set for these fields
        // before Start.
        float f = Screen.height / 600.0f;

        swipeMinDistance = swipeDefaultMinDistance * f;
        swipeMinDeltaDistance = swipeDefaultMinDeltaDistance * f;
    }

    public void TouchUpdate()
    {
        if (Input.touchSupported)
        {
            // Clearing happens before the new input is read, so a Release state set on the
            // previous call is seen for exactly one update.
            for (int i = 0; i < maxTouchCount; i++)
            {
                if (touches[i] == null)
                    continue;

                if (touches[i].state == TouchState.Release)
                    touches[i] = null;

            }

            // This is the number of touches that Unity reports, not the number of non-null slots.
            touchCount = Input.touchCount;

            for (int i = 0; i < touchCount; i++)
            {
                var t = Input.touches[i];
                int fingerId = t.fingerId;
                
                // A new touch begins with lastPosition equal to position, and no delta is computed
                // on its first update.
                if (t.phase == TouchPhase.Began)
                {

                    TouchInfo newTouch = new TouchInfo();
                    newTouch.lastPosition = t.position;
                    newTouch.position = t.position;
                    newTouch.startPosition = newTouch.position;
                    newTouch.SetSidePosition();

                    newTouch.state = TouchState.Press;

                    touches[fingerId] = newTouch;

                }
                else
                {
                    // The old position is moved into lastPosition before the new one is stored, so
                    // both hold values from consecutive updates.
                    touches[fingerId].lastPosition = touches[fingerId].position;
                    touches[fingerId].position = t.position;

                    touches[fingerId].SetTouchDelatDistance();
                    touches[fingerId].SetSidePosition();

                    // Ended and Canceled are treated the same way, and the slot is cleared on the
                    // next call.
                    if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                    {
                        touches[fingerId].state = TouchState.Release;
                    }
                    else if (t.phase == TouchPhase.Stationary || t.phase == TouchPhase.Moved)
                    {
                        touches[fingerId].state = TouchState.Stay;
                    }
                }
            }
        }
        else
        {
            if (Input.GetMouseButton(0))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    TouchInfo newTouch = new TouchInfo();

                    newTouch.startPosition = Input.mousePosition;

                    newTouch.state = TouchState.Press;

                    touches[0] = newTouch;
                }
                else
                {
                    touches[0].state = TouchState.Stay;
                }

                touches[0].lastPosition = touches[0].position;
                touches[0].position = Input.mousePosition;

                touches[0].SetTouchDelatDistance();
                touches[0].SetSidePosition();

                touchCount = 1;
            }

            else if (Input.GetMouseButtonUp(0))
            {

                // The button was let go during this update, so the final position is recorded and
                // the slot stays readable as Release for one call.
                touches[0].lastPosition = touches[0].position;
                touches[0].position = Input.mousePosition;

                touches[0].SetTouchDelatDistance();
                touches[0].SetSidePosition();

                touches[0].state = TouchState.Release;

                touchCount = 1;
            }
            
            else
            {
                // When no button is involved, slot 0 is cleared straight away instead of waiting
                // for the Release pass.
                touches[0] = null;
                touchCount = 0;
            }
        }
    }

    void OnGUI()
    {
        if(InGameManager_R.instance.developerMode)
        {
            for (int i = 0; i < maxTouchCount; i++)
            {
                if (touches[i] != null)
                {
                    string s = string.Empty;

                    s = "ID: " + i + ", Pos: " + touches[i].position + ", Side: " + touches[i].sideNumber + " - " + touches[i].sidePosition + " = " + touches[i].sideTouched + "\n";

                    GUIStyle gs = new GUIStyle();
                    gs.fontSize = 45;

                    // Each slot is drawn in its own 100-pixel row, so slot 3 appears at y = 300.
                    GUI.Label(new Rect(0, 100 * i, 1000, 100), s, gs);
                }
            }
        }


    }

}

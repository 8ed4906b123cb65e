/*
 * Holds one touch's per-frame state and interprets it. The swipe checks read the last frame's
 * motion, and SetSidePosition maps the screen point onto one of the four sides that NoteJudgement
 * tests notes against.
 */
using UnityEngine;

public class TouchInfo
{
    public Vector3 position = Vector3.zero;
    public Vector3 lastPosition = Vector3.zero;
    public Vector3 startPosition = Vector3.zero;
    public Vector3 sidePosition = Vector3.zero;
    public int sideNumber;
    public bool sideTouched;
    public float touchDeltaDistance;
    public TouchState state;
    /// <summary>
    /// Tap candidate chosen by NoteJudgement, kept until the touch's began frame judges it.
    /// </summary>
    public INoteObject targetedNote = null;

    public bool CheckSwipe(out bool _right)
    {
        _right = true;

        // No swipe is reported on the first frame of a touch.
        if (state == TouchState.Began)
            return false;
            
        float touchDistance = Vector3.Distance(position, startPosition);

        // A swipe needs both enough total travel from the start and enough movement in the last
        // frame. Direction comes from the last frame only, and no x movement counts as right.
        if (Mathf.Abs(touchDistance) >= TouchManager.instance.swipeMinDistance)
        {
            if (touchDeltaDistance >= TouchManager.instance.swipeMinDeltaDistance)
            {
                if (lastPosition.x > position.x)
                {
                    _right = false;
                }

                return true;
            }
        }

        return false;
    }

    public bool CheckSwipeSingle(out int _direction)
    {
        _direction = 0;

        if (state == TouchState.Began)
            return false;

        float touchDistance = Vector3.Distance(position, startPosition);

        if (Mathf.Abs(touchDistance) >= TouchManager.instance.swipeMinDistance)
        {
            if (touchDeltaDistance >= TouchManager.instance.swipeMinDeltaDistance)
            {
                // Codes are 0 for down-left, 1 for up-left, 2 for up-right and 3 for down-right;
                // equal y counts as up.
                if (lastPosition.x > position.x)
                {
                    if (lastPosition.y > position.y) // ↙
                    {
                        _direction = 0;
                    }
                    else // ↖
                    {
                        _direction = 1;
                    }
                }
                else
                {
                    if (lastPosition.y > position.y) // ↘
                    {
                        _direction = 3;
                    }
                    else // ↗
                    {
                        _direction = 2;
                    }
                }

                return true;
            }
        }

        return false;
    }

    public void SetSidePosition()
    {
        Vector2 half = new Vector2(Screen.width / 2, Screen.height/2);
        Vector3 worldTouchPos = TouchManager.instance.touchCamera.ScreenToWorldPoint(position);

        // Screen quadrants with the origin at the bottom left: 0 is lower left, 1 upper left, 2
        // upper right and 3 lower right. Points on the midlines go to the upper or right quadrant.
        if (position.x<half.x && position.y<half.y)
        {
            sideNumber = 0;
        }
        else if (position.x < half.x && position.y >= half.y)
        {
            sideNumber = 1;
        }
        else if (position.x >= half.x && position.y >= half.y)
        {
            sideNumber = 2;
        }
        else
        {
            sideNumber = 3;
        }

        // The touch counts for its side only if its local z there falls within TouchManager's
        // limits.
        sidePosition = InGameManager_R.instance.side[sideNumber].transform.InverseTransformPoint(worldTouchPos);
        if (sidePosition.z >= TouchManager.minSideTouchZLimit && sidePosition.z<= TouchManager.maxSideTouchZLimit)
        {
            sideTouched = true;
        }
        else
        {
            sideTouched = false;
        }
    }

    public void SetTouchDelatDistance()
    {
        // Movement since the previous frame, read by both swipe checks.
        touchDeltaDistance = Mathf.Abs(Vector3.Distance(lastPosition, position));
    }


}

/*
 * Turns device input into steering and jumping for the current stone, according to the saved
 * OperatorMode. Mode 0 steers by tilt and jumps on any touch, while mode 1 steers and jumps by
 * screen areas. Only the first three fingers are read, and touches over UI are ignored. Update is
 * a plain method on a singleton that is not a MonoBehaviour, so a caller must drive it each frame.
 */
using UnityEngine;

public class ControllerManager
{
    private ControllerManager()
    {

    }

    public static ControllerManager Instance = new ControllerManager();

    public float GetSteerSpeed()
    {
        float speed = DataCenter.Instance.GetSteerSpeed();
        var gameData = DataCenter.Instance.GetGameData();
        if (gameData.OperatorMode == 0)
        {
            float InputFactor = Input.acceleration.x;
            float inputFactor = Mathf.Abs(InputFactor);
            float testFactor = 0.15f;
            float result;
            // Tilt below 0.15 acts as a dead zone that ramps linearly up to full speed. For
            // example, x = -0.06 gives 0.4 of speed with a negative sign, and any tilt of 0.15 or
            // more gives full speed.
            if (inputFactor < testFactor)
            {
                result = Mathf.Lerp(0, speed, inputFactor / testFactor);
            }
            else
            {
                result = speed;
            }
            return result * Mathf.Sign(InputFactor);
        }
        else if (gameData.OperatorMode == 1)
        {
            Vector3 touchPosition;
            int deltaDegree;
            // Fingers are tried in order, and the first one inside a steering area decides. A
            // nonzero result from GetTouchSteerArea scales the steer speed.
            if (IsTouchingScreen(out touchPosition, 0))
            {
                deltaDegree = Utility.GetTouchSteerArea(touchPosition);
                if (deltaDegree != 0)
                {
                    return deltaDegree * speed;
                }
            }
            if (IsTouchingScreen(out touchPosition, 1))
            {
                deltaDegree = Utility.GetTouchSteerArea(touchPosition);
                if (deltaDegree != 0)
                {
                    return deltaDegree * speed;
                }
            }
            if (IsTouchingScreen(out touchPosition, 2))
            {
                deltaDegree = Utility.GetTouchSteerArea(touchPosition);
                if (deltaDegree != 0)
                {
                    return deltaDegree * speed;
                }
            }
            return 0;
        }
        return 0;
    }

    public void Update()
    {
        var gameData = DataCenter.Instance.GetGameData();
        if (gameData.OperatorMode == 0)
        {
            Vector3 TouchPosition;
            if (IsTouchingScreen(out TouchPosition, 0) || IsTouchingScreen(out TouchPosition, 1) || IsTouchingScreen(out TouchPosition, 2))
            {
                // Jump is called on every frame that a non-UI touch is held, not only when the
                // touch begins.
                GameManager.Instance.CurrentStone.Jump();
            }
        }
        else if (gameData.OperatorMode == 1)
        {
            bool InJumpArea = false;
            Vector3 TouchPosition;
            // Short-circuiting stops checking further fingers once one of them is in the jump
            // area.
            InJumpArea = InJumpArea || (IsTouchingScreen(out TouchPosition, 0) && Utility.IsTouchingJumpArea(TouchPosition));
            InJumpArea = InJumpArea || (IsTouchingScreen(out TouchPosition, 1) && Utility.IsTouchingJumpArea(TouchPosition));
            InJumpArea = InJumpArea || (IsTouchingScreen(out TouchPosition, 2) && Utility.IsTouchingJumpArea(TouchPosition));

            if (InJumpArea)
            {
                GameManager.Instance.CurrentStone.Jump();
            }
        }

    }

    public bool IsTouchingScreen(out Vector3 touchPosition, int fingerIndex)
    {
        bool isTouching = false;
        touchPosition = Vector3.zero;
        if (Input.touchCount > fingerIndex)
        {
            var touch = Input.GetTouch(fingerIndex);
            isTouching = true;
            touchPosition = touch.position;
        }

        // When the touch is over UI this returns false, yet touchPosition still holds the finger's
        // position.
        if (isTouching && !Utility.IsTouchingUI(touchPosition))
        {
            return true;
        }

        return false;
    }

    public bool IsTapScreen()
    {
        if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                
            }
            // Counts a tap when the first finger is released or cancelled, not when it is pressed.
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                return true;
            }
            return false;
        }
        return false;
    }
}

using UnityEngine;

/**
 * This script allows you to spin a 3d model around with an iPhone-style SwipeSample.
 * Simply drag a left-right motion across the screen to spin the model in that direction.
 * It uses a basic dampening and rotation scalar to modify the "feel" of the spin.
 */

public class ModelSpin : MonoBehaviour
{
    // Public members to modify iPhone input response
    public float rotationRate = 0.2f;
    /// <summary>
    /// Speed is multiplied by 0.95 every frame. For example, 10 degrees per frame drops to about 6
    /// after 10 frames.
    /// </summary>
    private float rotationDampening = 0.95f;

    // Private vars for internal physics simulation
    private Vector2 lastTouchPos;
    private int staticTouchCount;
    private float rotationSpeedX;
    private float rotationSpeedY;
    private bool touchSpinActive = false;

    void Update()
    {
        // Check for input
        if (Input.touchCount == 1)
        {
            Touch touch = Input.touches[0];

            // We've got input, add to our rotation speed
            touchSpinActive = true;

            if (touch.phase == TouchPhase.Moved)
            {
                staticTouchCount = 0;

                // Determine the change in motion for left/right and up/down rotation
                rotationSpeedX = (touch.position.x - lastTouchPos.x) * rotationRate;
                rotationSpeedY = (touch.position.y - lastTouchPos.y) * rotationRate;

                lastTouchPos.x = touch.position.x;
                lastTouchPos.y = touch.position.y;
            }
            else if (touch.phase == TouchPhase.Began)
            {
                lastTouchPos.x = touch.position.x;
                lastTouchPos.y = touch.position.y;
            }
            else if (touch.phase == TouchPhase.Stationary)
            {
                // A touch held still for two frames stops the spin. A single stationary frame is
                // ignored.
                staticTouchCount++;

                if (staticTouchCount > 1)
                {
                    touchSpinActive = false;
                }
            }
            else if (touch.phase == TouchPhase.Ended && staticTouchCount > 0)
            {
                staticTouchCount = 0;
                touchSpinActive = false;
            }
        }

        if (touchSpinActive)
        {
            // Rotate (world-space) around the y-axis (left/right) and x-axis (up/down)
            transform.Rotate(rotationSpeedY, rotationSpeedX, 0, Space.World);

            // Rotate by our dampening factor
            rotationSpeedX *= rotationDampening;
            rotationSpeedY *= rotationDampening;

            // if we are slow enough
            if (rotationSpeedX * rotationSpeedX < 0.05 && rotationSpeedY * rotationSpeedY < 0.05)
            {
                touchSpinActive = false;
            }
        }
    }
}

/*
 * Moves the main camera vertically over the level map in one of two modes chosen each frame in
 * Update: gliding toward a target set by SetTarget, or, when no target is pending, scrolling by
 * one-finger drag with momentum that decays over time. A target of Vector3.zero means "no target",
 * so reaching a target or calling SetPosition hands control back to scrolling. Scroll limits and
 * Start's orthographic size switch between a landscape and a portrait set depending on whether the
 * screen is wider than tall.
 */
using UnityEngine;

public class LevelSelectionCameraManagerScript : MonoBehaviour
{
    public float CameraMoveSpeed;
    public float ScrollSpeed;
    public float Inertia;
    public float CurrentScrollSpeed;
    public float CAM_MAX_Y;
    public float CAM_MIN_Y;
    public float CAM_MAX_Y_LANDSCAPE;
    public float CAM_MIN_Y_LANDSCAPE;
    public float MIN_GESTURE_TRESHOLD;
    private Vector3 m_gestureLastPosition;
    private Vector3 m_cameraTargetPosition;
    public float MAX_SCROLL_SPEED;

    /// <summary>
    /// True whenever no glide is pending, because the target field is reset to Vector3.zero on
    /// arrival and by SetPosition.
    /// </summary>
    public bool CameraReachedPosition { get { return m_cameraTargetPosition == Vector3.zero; } }
    public float BottomLimit { get { return Screen.width > Screen.height ? CAM_MIN_Y_LANDSCAPE : CAM_MIN_Y; } }
    public float TopLimit { get { return Screen.width > Screen.height ? CAM_MAX_Y_LANDSCAPE : CAM_MAX_Y; } }


    void Start()
    {
        if (Screen.width > Screen.height)
        {
            GetComponent<Camera>().orthographicSize = 4;
        }
        else
        {
            GetComponent<Camera>().orthographicSize = 10;
        }
    }


    void Update()
    {
        if (m_cameraTargetPosition != Vector3.zero)
        {
            // MoveTowards advances at most deltaTime * CameraMoveSpeed per frame, e.g. speed 10 at
            // 0.02 s moves 0.2 units, and never overshoots.
            Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, m_cameraTargetPosition, Time.deltaTime * CameraMoveSpeed);
            if(Vector3.Distance(Camera.main.transform.position, m_cameraTargetPosition) == 0)
            {
                // Clearing the target here makes the next Update fall through to HandleScrolling.
                Camera.main.transform.position = m_cameraTargetPosition;
                m_cameraTargetPosition = Vector3.zero;
            }
        }
        else
        {
            HandleScrolling();
        }
    }

    private void HandleScrolling()
    {
        bool beganTouch = Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
        bool movingTouch = false;
        // Stays Vector3.one when there is no touch, which is not zero and so does not affect the
        // zero check in the drag branch.
        Vector3 touchPosition = Vector3.one;

        if (Input.touchCount > 0)
        {
            touchPosition = Input.GetTouch(0).position;
            movingTouch = Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved;
        }
        // Momentum, drag and movement only run while no UI panel is open and the hovered object is
        // outside the NGUI layer; otherwise the camera and speed stay frozen.
        if (!UIPanelsManagerScript.IsAnyPanelVisible && UICamera.hoveredObject != null && UICamera.hoveredObject.layer != LayerMask.NameToLayer("NGUI"))
        {
            // Decays speed toward zero without crossing it, e.g. 0.5 with Inertia 2 over 0.1 s
            // becomes 0.3.
            if (CurrentScrollSpeed > 0)
            {
                CurrentScrollSpeed -= Inertia * Time.deltaTime;
                if (CurrentScrollSpeed < 0)
                {
                    CurrentScrollSpeed = 0;
                }
            }
            else if (CurrentScrollSpeed < 0)
            {
                CurrentScrollSpeed += Inertia * Time.deltaTime;
                if (CurrentScrollSpeed > 0)
                {
                    CurrentScrollSpeed = 0;
                }
            }

            if (beganTouch)
            {
                m_gestureLastPosition = touchPosition;
            }
            else if (movingTouch && touchPosition != Vector3.zero && Mathf.Abs(touchPosition.y - m_gestureLastPosition.y) > MIN_GESTURE_TRESHOLD)
            {
                // A finger moving up 20 px with ScrollSpeed 0.05 at 0.02 s gives +0.02, which the
                // subtraction below turns into a downward camera step.
                CurrentScrollSpeed = -(m_gestureLastPosition.y - touchPosition.y) * ScrollSpeed * Time.deltaTime;
                m_gestureLastPosition = touchPosition;
            }
            

            CurrentScrollSpeed = Mathf.Clamp(CurrentScrollSpeed, -MAX_SCROLL_SPEED, MAX_SCROLL_SPEED);
            
             
            Vector3 pos = Camera.main.transform.position;

            pos.y -= CurrentScrollSpeed;

            pos.y = Mathf.Clamp(pos.y, BottomLimit, TopLimit);

            // Hitting a limit kills speed that pushes further out, so no momentum is left to carry
            // over.
            if (pos.y == BottomLimit && CurrentScrollSpeed > 0)
            {
                CurrentScrollSpeed = 0;
            }
            else if (pos.y == TopLimit && CurrentScrollSpeed < 0)
            {
                CurrentScrollSpeed = 0;
            }

            Camera.main.transform.position = pos;
        }
    }

    /// <summary>
    /// Snaps the camera to the clamped start height with x forced to 0, then stores a clamped
    /// destination at the camera's z for Update to glide toward.
    /// </summary>
    public void SetTarget(Vector3 p_from, Vector3 p_target)
    {
        Vector3 cam = Camera.main.transform.position;
        cam.x = 0;
        cam.y = Mathf.Clamp(p_from.y, BottomLimit, TopLimit);
        Camera.main.transform.position = cam;

        m_cameraTargetPosition.x = 0;
        m_cameraTargetPosition.y = Mathf.Clamp(p_target.y, BottomLimit, TopLimit);
        m_cameraTargetPosition.z = Camera.main.transform.position.z;
    }

    /// <summary>
    /// Jumps immediately, keeping x and z, and cancels any pending glide.
    /// </summary>
    public void SetPosition(Vector3 p_newPosition)
    {
        Vector3 cam = Camera.main.transform.position;
        cam.y = Mathf.Clamp(p_newPosition.y, BottomLimit, TopLimit);
        Camera.main.transform.position = cam;

        m_cameraTargetPosition = Vector3.zero;
    }
}

using UnityEngine;

/// <summary>
/// This script allows you to place an object on a panel that changes its scale based on changes to the
/// camera's rectangle. The whole idea is to have the panel itself always fit the screen, while the camera
/// can be anchored to it with this script, allowing the panel itself to be used for visuals, while the camera
/// uses it for clipping values.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;
    Camera mCam;
    
    void Start ()
    {
        mCam = camera;
        if (sourceCamera == null) sourceCamera = Camera.main;
    }
    
    void LateUpdate ()
    {
        if (topLeft != null && bottomRight != null)
        {
            Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
            
            // Screen y grows upward, so the bottom-right y is the bottom edge. Example: tl
            // (100,500), br (300,200) on a 400x600 screen gives x 0.25, y 0.33, width 0.5, height
            // 0.5.
            Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
                (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
            
            // Scaling by the height fraction keeps world units per pixel steady, so half the
            // screen height gives half of fullSize.
            float size = fullSize * rect.height;
            
            if (rect != mCam.rect) mCam.rect = rect;
            if (mCam.orthographicSize != size) mCam.orthographicSize = size;
        }
    }
}

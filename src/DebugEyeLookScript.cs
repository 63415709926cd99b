/*
 * Holding the left mouse button makes the eyes on this object follow the cursor's world position,
 * and releasing the button recenters them.
 */
using UnityEngine;

public class DebugEyeLookScript : MonoBehaviour
{
    EyesScript m_script;

    void Start()
    {
        m_script = GetComponent<EyesScript>();
    }

    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            m_script.LookAt(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
        else if (Input.GetMouseButtonUp(0))
        {
            m_script.ResetLook();
        }
    }
}

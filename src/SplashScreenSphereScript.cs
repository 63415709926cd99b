using UnityEngine;

/// <summary>
/// Spins the object around its X axis at Speed degrees per second.
/// </summary>
public class SplashScreenSphereScript : MonoBehaviour
{
    public float Speed;

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The smoothed delta time keeps the spin steady through frame-time spikes.
        transform.Rotate(Speed * Time.smoothDeltaTime, 0, 0);
	}
}

/*
 * Moves two pupil objects toward a world point, each kept within PupilMaxMoveRadius of the resting
 * position recorded in Start. ResetLook puts them back at those positions.
 */
using UnityEngine;

public class EyesScript : MonoBehaviour
{
    public GameObject PupilLeft;
    public GameObject PupilRight;

    public float PupilMaxMoveRadius;

    private Vector3 PupilLeftDefaultPositon;
    private Vector3 PupilRightDefaultPositon;

    // Use this for initialization
    private void Start()
    {
        this.PupilLeftDefaultPositon = PupilLeft.transform.position;
        this.PupilRightDefaultPositon = PupilRight.transform.position;
    }

    // Update is called once per frame
    private void Update()
    {
    }
    
    public void LookAt( Vector3 p_position )
    {
        Debug.Log(this.PupilLeft.transform.position + " / " + p_position);
        // Each pupil moves from its stored default rather than its current position, so repeated
        // calls never drift. For example, with a radius of 0.2 and a target 5 units away, the
        // pupil sits 0.2 toward the target.
        this.PupilLeft.transform.position = Vector3.MoveTowards(this.PupilLeftDefaultPositon, p_position, PupilMaxMoveRadius);
        this.PupilRight.transform.position = Vector3.MoveTowards(this.PupilRightDefaultPositon, p_position, PupilMaxMoveRadius);
    }

    public void ResetLook()
    {
        this.PupilLeft.transform.position = this.PupilLeftDefaultPositon;
        this.PupilRight.transform.position = this.PupilRightDefaultPositon;
    }
}

/*
 * Drives a rotating fill gauge for score progress. UpdateProgress turns a score into a target
 * angle, and Update turns the filler toward it at FillSpeed degrees per second, lighting each star
 * whose angle it passes. Filling goes from EmptyAngle down to FullAngle, so a lower angle means
 * more progress.
 */
using UnityEngine;

public class StarFillerScript : MonoBehaviour {

	public GameObject StarExplodeEffect;

	public GameObject[] Stars;

	public GameObject StarFiller;
	public float[] StarsAngle;
	public float FullAngle;
	public float EmptyAngle;
	private float m_angleToReach;

	public float FillSpeed;

	private float FullAngleDiff
	{
		get
		{
			return FullAngle-EmptyAngle;
		}
	}

	public bool IsFillingOver
	{
		get 
		{
			if(StarFiller != null)
			{
				float currentAngle = StarFiller.transform.localRotation.eulerAngles.z;

				// Euler z comes back between 0 and 360. These two shifts move it into the span
				// between FullAngle and EmptyAngle, so the comparison with the target works across
				// the wrap.
				if(currentAngle > EmptyAngle + FillSpeed)
				{
					currentAngle -= 360;
				}

				if(currentAngle < FullAngle - FillSpeed)
				{
					currentAngle+=360;
				}
	
				// Filling lowers the angle, so the gauge is done once it is at or below the
				// target.
				return currentAngle <= m_angleToReach;
			}
			else
			{
				return true;
			}
		}
	}

	// Use this for initialization
	void Start () {
		Reset();
	}

	public void Reset()
	{
		if(StarFiller != null)
		{
			StarFiller.transform.localRotation = Quaternion.Euler(0,0,EmptyAngle);
			for (int i = 0; i < Stars.Length; i++) {

				if (Stars[i] != null)
				{
					Stars[i].SetActive(false);
				}
			}
				
			m_angleToReach = EmptyAngle;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(StarFiller != null)
		{
			float currentAngle = StarFiller.transform.localRotation.eulerAngles.z;

			if(currentAngle > EmptyAngle + FillSpeed)
			{
				currentAngle -= 360;
			}
			
			if(currentAngle < FullAngle - FillSpeed)
			{
				currentAngle+=360;
			}

			// The filler only moves toward more fill. A lower target never turns it back; only
			// Reset does.
			if(currentAngle > m_angleToReach)
			{
				
				currentAngle -= FillSpeed * Time.deltaTime;
				StarFiller.transform.localRotation = Quaternion.Euler(0,0,currentAngle);
				
				// Check when a new star angle is passed to light it up
				for (int i = 0; i < 3; i++) {
					
					// Assumes at least three stars and three star angles.
					if(currentAngle < StarsAngle[i] && Stars[i] != null && !Stars[i].activeSelf)
					{
						LightUpStar(i);
					}
				}
			}
			
		}
	}
	
	public void UpdateProgress(int p_score, int[] p_starsScoreRequirements)
	{
		float angle = EmptyAngle;

		for (int i = 0; i < 3; i++) {

			if(p_score < p_starsScoreRequirements[i])
			{
				// The ratio is taken from zero, not from the previous star. E.g. score 1500 with a
				// second threshold of 2000 sits three quarters of the way from EmptyAngle to the
				// second star's angle.
				float diff = p_score / (float)p_starsScoreRequirements[i];
				angle = EmptyAngle + diff * (StarsAngle[i] - EmptyAngle);
				break;
			}
		}

		if(p_score >= p_starsScoreRequirements[2])
		{
			// At or above the third threshold the ratio applies to the whole range, so a higher
			// score would go past FullAngle. The clamp below catches that.
			float diff = p_score /(float) p_starsScoreRequirements[2];
			angle = EmptyAngle + diff * FullAngleDiff;
		}



		// Keeps the target from going past FullAngle.
		if(angle < FullAngle)
		{
			angle = FullAngle;
		}

		m_angleToReach = angle;
	}
	
	public void LightUpStar(int p_starIndex)
	{
		GameObject currentStar = Stars[p_starIndex];
		currentStar.SetActive(true);

		// FX
		GameObject fxObject = NGUITools.AddChild(transform.parent.gameObject, StarExplodeEffect);
		fxObject.transform.position = currentStar.transform.position;
		fxObject.renderer.sortingOrder = 60;
		fxObject.transform.localScale = new Vector3(0.3f, 0.3f ,0.3f);

	}

}

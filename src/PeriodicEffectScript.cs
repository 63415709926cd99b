using UnityEngine;

/// <summary>
/// While enabled, instantiates Effect at this object's place every Period seconds.
/// </summary>
public class PeriodicEffectScript : MonoBehaviour {

	public GameObject Effect;
	public float Period;

	private float m_timer;

	void Update()
	{
		m_timer += Time.deltaTime;
		if(m_timer >= Period)
		{
			m_timer -= Period;
			Instantiate(Effect, transform.position, Quaternion.identity);
		}
	}
}

using UnityEngine;

/// <summary>
/// An effect copy that goes away after Seconds, as a particle effect ends.
/// </summary>
public class EffectLifetime : MonoBehaviour
{
	public float Seconds = 0.5f;
	float m_timer;

	void Update()
	{
		m_timer += Time.deltaTime;
		if (m_timer >= Seconds)
			Destroy(gameObject);
	}
}

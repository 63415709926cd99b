using UnityEngine;

/// <summary>
/// Plays one-shot sound effects on the object's AudioSource while sound effects are on.
/// </summary>
public class SoundEffectManagerScript : MonoBehaviour {

	public void PlaySound(AudioClip p_clip)
	{
		PlaySound(p_clip, 1.0f);
	}

	public void PlaySound(AudioClip p_clip, float p_volume)
	{
		if(UserData.Current.IsSoundEffectOn)
		{
			// The slot machine adds this component at run time, so the source may be missing.
			AudioSource source = GetComponent<AudioSource>();
			if(source == null)
			{
				source = gameObject.AddComponent<AudioSource>();
			}
			source.PlayOneShot(p_clip, p_volume);
		}
	}
}

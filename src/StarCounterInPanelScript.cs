/*
 * Displays up to three star objects in a panel, either lit all at once or one at a time with an
 * effect and a sound.
 */
using UnityEngine;

public class StarCounterInPanelScript : MonoBehaviour
{
    public GameObject[] StarsObjects;
    public GameObject StarExplodeEffect;

    public AudioClip StarSound;

	// Use this for initialization
	void Start ()
    {
        ResetStars();
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public bool IsStarOn(int p_starIndex)
    {
        return StarsObjects[p_starIndex].activeSelf;
    }

    /// <summary>
    /// Lights one star and spawns the explode effect as a child at the star's position, drawn at
    /// sorting order 60 and scale 0.3.
    /// </summary>
    public void LightUpStar(int p_starIndex)
    {
        GameObject l_star = StarsObjects[p_starIndex];
        l_star.SetActive(true);

        GameObject l_particle = NGUITools.AddChild(gameObject, StarExplodeEffect);
        l_particle.transform.position = l_star.transform.position;
        l_particle.renderer.sortingOrder = 60;
        l_particle.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

        GameManagerScript.Instance.SoundManagerScript.PlaySound(StarSound);
    }

    /// <summary>
    /// Lights the first p_nbOfStars stars and hides the rest. For example, 2 lights stars 0 and 1;
    /// 0 or less hides all, and 3 or more lights all. StarsObjects needs at least three entries.
    /// </summary>
    public void LightUpStars(int p_nbOfStars)
    {
        for (int i = 0; i < 3; i++)
        {
            if (i < p_nbOfStars)
                StarsObjects[i].SetActive(true);
            else
                StarsObjects[i].SetActive(false);
        }
    }

    public void ResetStars()
    {
        for (int i = 0; i < 3; i++)
            StarsObjects[i].SetActive(false);
    }
}

/*
 * Subscribes to the biller-ready event before initialising Unibiller, then activates Sphero once
 * that event fires.
 */
using UnityEngine;
using AOT;

public class AdTestUnibillScript : MonoBehaviour
{
    public GameObject Sphero;

    void Start()
    {
        Unibiller.onBillerReady += onInitialised;
        Unibiller.Initialise(null);
    }

    void Update()
    {

    }

    private void onInitialised(UnibillState result)
    {
        Sphero.SetActive(true);
    }
}

/*
 * Reloads the whole cylinder at once. A click with the lock open, no single-round load running and
 * guncontrol.metakint below 1 sets metakint to bulletnumber at once, shows moonobj and holds
 * moontrig for 0.99 s. Shake adjusts shakeRotate at 1 s and puts it back at 1.13 s.
 */
using System;
using System.Collections;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;


public class moon : MonoBehaviour
{

	public GameObject moonobj;
	private Animator anime;
	
	
	void Start()
	{
	anime=moonobj.GetComponent<Animator>();
	moonobj.GetComponent<Renderer>().enabled = false;
	GetComponent<Renderer>().enabled = true;
	} 
	
	
	void OnMouseDown()
	{

		if (!guncontrol.metakplustrig && lockSC.locktrig && !guncontrol.metakplustrig && guncontrol.metakint < 1)
		{
			GetComponent<Renderer>().enabled = false;
			moonobj.GetComponent<Renderer>().enabled = true;
            guncontrol.moontrig = true;
			StartCoroutine("moonwait");
            StartCoroutine(Shake());
            // Set before the clip ends, so metakload already sees a full count and refuses during
            // the animation.
            guncontrol.metakint =guncontrol.bulletnumber;
			Debug.Log (guncontrol.metakint);
        }

	}

    IEnumerator Shake()
    {
        yield return new WaitForSeconds(1f);
        shakeRotate.rotateFloat = 0.09f;
        shakeRotate.rotate = -1f;
        yield return new WaitForSeconds(0.13f);
        shakeRotate.rotateFloat = 0.2f;
        shakeRotate.rotate = 0f;
    }

    IEnumerator moonwait()
	{
        anime.Play("moonload");
        yield return new WaitForSeconds(0.99f);
		moonobj.GetComponent<Renderer>().enabled = false;
		anime.Play("mooniddle");
		vibrate2();
        guncontrol.moontrig = false;
		GetComponent<Renderer>().enabled = true;
	}
	
	public void vibrate2()
	{
		Debug.Log ("vib2");

	}

}

/*
 * Loads one round when clicked. While the lock is open, moon is not loading and
 * guncontrol.metakint differs from bulletnumber, it hides its own renderer and plays metakload on
 * metakobj. It keeps metakplustrig set for 1 s, which moon checks before it loads.
 */
using System.Collections;
using UnityEngine;
public class metakload : MonoBehaviour {
	
	public static int metaktrig;
	public GameObject metakobj;
	private Animator anime;


	void Start () {

		anime= metakobj.GetComponent<Animator>();
		metakobj.GetComponent<Renderer>().enabled = false;
		GetComponent<Renderer>().enabled = true;
	} 
	
	void OnMouseDown() {
		if (!guncontrol.moontrig && guncontrol.metakint != guncontrol.bulletnumber) {

		if (lockSC.locktrig && !guncontrol.moontrig) {
			guncontrol.metakplustrig = true;
			GetComponent<Renderer>().enabled = false;
			StopCoroutine("metakwait");
			anime.Play("metakload");
			metakobj.GetComponent<Renderer>().enabled = true;
			StartCoroutine("metakwait");
		}
		}
		else {
		}
	}

	IEnumerator metakwait() {
		yield return new WaitForSeconds(1.0f); 
		metakobj.GetComponent<Renderer>().enabled = false;
		anime.Play("iddle");
		GetComponent<Renderer>().enabled = true;
		guncontrol.metakplustrig = false;
	}
}

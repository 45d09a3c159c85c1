/*
 * Shows a short muzzle-flash sequence whenever guncontrol.fireend is set: Update polls the flag,
 * clears it so one shot gives one sequence, and starts firespritewait.
 */
using System.Collections;
using UnityEngine;

public class gunflash : MonoBehaviour
{

	public GameObject flash1;
	public GameObject flash2; 
	private Animator anime;
	public GameObject animeSmoke;
	
	
	void Start()
	{
	anime=animeSmoke.GetComponent<Animator>();
	GetComponent<Renderer>().enabled = false;
	flash1.GetComponent<Renderer>().enabled = false;
	flash2.GetComponent<Renderer>().enabled = false;

	} 
	
	void Update(){
		
		if (guncontrol.fireend==true) {
			firesprite();
			guncontrol.fireend=false;
			}
	}
	
    public void firesprite()
    {
		StartCoroutine("firespritewait");
    }
	
	/// <summary>
	/// Shows flash2, this renderer and flash1 in turn, about 0.12 s in total, then starts the smoke
	/// clip; all three start hidden from Start.
	/// </summary>
	IEnumerator firespritewait()
	{
		flash2.GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(0.02f); // srednja vrednost
		flash2.GetComponent<Renderer>().enabled = false;
		yield return new WaitForSeconds(0.03f); // srednja vrednost
		GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(0.03f);    // srednja vrednost
		GetComponent<Renderer>().enabled = false;
		flash1.GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(0.04f); // srednja vrednost
		flash1.GetComponent<Renderer>().enabled = false;
		anime.Play("smokestart");
		
	}
}

/*
 * Moves the barrel rain effect under SplitGO2 and sets whether SplitGO is shown. Each enable
 * starts NadjiRain, which after 0.05 s finds BureRain by name, reparents it and mirrors its x
 * scale. After another 0.05 s it shows SplitGO only if main_init.checkKontrole_b[10] is true.
 */
using System.Collections;
using UnityEngine;
  
public class gunshake : MonoBehaviour {

	public GameObject BureRain;
	public GameObject SplitGO;
	public GameObject SplitGO2;
	Animator animeshake;
	EllipsoidParticleEmitter rain;


	void OnEnable () { 
		StartCoroutine ("NadjiRain");
	}

	void Start () {

		animeshake = GetComponent<Animator>();

		if (GameObject.Find("BureRain") != null) {

			BureRain = GameObject.Find("BureRain");
			rain = BureRain.GetComponent<EllipsoidParticleEmitter>();
		}

	}

	void BarrelRainOn() {

	if (main_init.checkKontrole_b [10]) {
	}
  }

	void BarrelRainOff() {
	  }

	IEnumerator NadjiRain () {
		yield return new WaitForSeconds(0.05f);
		if (GameObject.Find("BureRain") != null) {
			BureRain = GameObject.Find("BureRain");
			BureRain.transform.parent = SplitGO2.transform;
			rain = BureRain.GetComponent<EllipsoidParticleEmitter>();
			// A scale of -1 on x mirrors the effect inside its new parent.
			BureRain.transform.localScale = new Vector3 (-1, 1, 1);
		}

		yield return new WaitForSeconds(0.05f);
		if (main_init.checkKontrole_b [10]) {
			

				SplitGO.SetActive (true);
		}
		else{
				SplitGO.SetActive (false);
			}
	}




	IEnumerator gunshakewait() {
        yield return new WaitForSeconds(0.2f);
        animeshake.Play("iddlegun");
	}

}

/*
 * Handles the trigger. A mouse press, or holding Fire1 over the collider while no other control is
 * held, calls Pucaj. Pucaj picks trigger clips and sounds from the Colt and SingleShot modes and
 * the backtriger cock flags, then starts triggerWait. triggerWait may step guncontrol.metakid,
 * then sets metakminustrig and pulses RecoilOn about 0.065 s later, or 0.125 s later on a cocked
 * single-shot. OnMouseUp plays the release clips and clears pressed.
 */
using System;
using System.Collections;
using UnityEngine;

public class trigerscript : MonoBehaviour
{

		
    public static bool RecoilOn;

	public GameObject triggerObj;
	/// <summary>
	/// Seconds between shots from a held Fire1; pressed must also be false, and only OnMouseUp
	/// clears it, so holding alone fires once.
	/// </summary>
	public float fireRate = 2.1f;
	private float nextFire;
	public AudioSource TrigerAudioCock;
	public AudioSource TrigerAudioDryShot;
	public AudioSource TrigerAudioRelease;
	bool pressed;
	Animator animeTrigger;

    public bool Colt;
    public bool SingleShot;
			

	void Start()
	{		
		pressed = false;
		animeTrigger=triggerObj.GetComponent<Animator>();
        RecoilOn = false;

	}
	
	void Update()
	{
		if (guncontrol.trigger == true) {
			
			StartCoroutine ("okiwait");
		}
	}
	
	
	void OnMouseOver()
	{

        // Any of the five prstDole flags blocks firing here, so the trigger stays still while
        // another control is held down.
        if (Input.GetButton("Fire1") && Time.time > nextFire && !DragObjRev.prstDole && !chamber3d.prstDole && !backtriger.prstDole && !lockSC.prstDole && !gunempty.prstDole) 
		{
			nextFire = Time.time + fireRate;
			if (!pressed) 
			{
				pressed = true;
                Pucaj();
            }
        }
		}

    void Pucaj() {

                pressed = true;
                chamber3d.spinTap = false;
                StartCoroutine("triggerWait");

                if (!Colt && !SingleShot) { // Pokazivac Cock and Pucaj - NE ZA REVOLVERI
                    GameObject.Find("Indicator").GetComponent<SpriteRenderer>().enabled = true;
                }

                if (!SingleShot) {
                    if (!backtriger.cock) {
                        animeTrigger.Play("triggeranim");
                        if(Colt)
                            GameObject.Find("Oroz").GetComponent<Animator>().Play("orozCock");
                        TrigerAudioCock.Play();
                    } 

                    else {
                        animeTrigger.Play("triggerDoKraja");
                        TrigerAudioCock.Play();
                    }
                }	 else { // SingleShot
                    // With neither cocked nor half-cocked, a quiet dry shot plays with the decock
                    // clip. Half-cocked gives a quiet dry shot and a short pull. Fully cocked
                    // plays the full pull, and only with the lock open plays the dry shot at full
                    // volume.
                    if (!backtriger.cock &&  !backtriger.halfcock) {
                        animeTrigger.Play("triggerdecock");
                        TrigerAudioDryShot.volume = 0.35f;
                        TrigerAudioDryShot.Play();
                   } else if (backtriger.halfcock) {
                        TrigerAudioDryShot.volume = 0.35f;
                        TrigerAudioDryShot.Play();
                        animeTrigger.Play("triggerMalo");
                        GameObject.Find("Oroz").GetComponent<Animator>().Play("orozHalfCockMalo");
                  }
                    else if (backtriger.cock) {
                        animeTrigger.Play("triggeranim");
                        if(lockSC.locktrig) {
                            TrigerAudioDryShot.volume = 1f;
                            TrigerAudioDryShot.Play();
                        }
                    } else {

                        }
                    GameObject.Find("skripta").gameObject.SendMessage("PozHelp");
                }

    }

		void OnMouseDown()
		{
        // Unlike OnMouseOver, this path ignores nextFire and pressed, and only chamber3d.prstDole
        // blocks it.
        if (!chamber3d.prstDole) {
            Pucaj();
        }
		}
	
	IEnumerator triggerWait()
	{	
       // Applies outside single-shot mode when uncocked and with the lock closed. metakid steps
       // down by 60 and wraps: with 6 rounds 60 becomes 360, with 5 it becomes 300, and 180
       // becomes 120 either way. Other bulletnumber values leave it unchanged.
       if (!SingleShot && !backtriger.cock && !lockSC.locktrig) {
        if (!backtriger.backtrig1) {
                if (guncontrol.bulletnumber == 5) {
                    if (guncontrol.metakid <= 60) {
                        guncontrol.metakid = 300;
                   }
                   else {
                        guncontrol.metakid = guncontrol.metakid - 60;
                    }
                }
                if (guncontrol.bulletnumber == 6) {
                    if (guncontrol.metakid <= 60) {
                        guncontrol.metakid = 360;
                   }
                   else {
                        guncontrol.metakid = guncontrol.metakid - 60;
                    }
                }
            }
            backtriger.cock = false;
        }

        if (!Colt && !SingleShot) // Cock and Pucaj - NE KOD REVOLVERI
            GameObject.Find("CockInd").transform.localPosition = new Vector3(0, 0.05f, 0);


        yield return new WaitForSeconds(0.05f);
		if(Colt)
			GameObject.Find("Oroz").GetComponent<Animator>().Play("orozDecockF");

        if (SingleShot && backtriger.cock &&  !backtriger.halfcock &&  backtriger.backtrig1) {
                    GameObject.Find("Oroz").GetComponent<Animator>().Play("orozDecockF");
          
          yield return new WaitForSeconds(0.06f);

          backtriger.cock = false;
        }

         yield return new WaitForSeconds(0.015f);

        StartCoroutine("okiwait");
        // Sets guncontrol.metakminustrig and holds RecoilOn true for 0.15 s, after which both
        // backtriger cock flags are cleared for the next pull.
        guncontrol.metakminustrig = true;
        RecoilOn = true;
        yield return new WaitForSeconds(0.15f);
        RecoilOn = false;

        backtriger.backtrig1 = false;
        backtriger.cock = false;

	}



	IEnumerator okiwait()
	{
		yield break;
	}
	
	
	public void eff () {
		// Plays the eff_pucaj particle system found under the parent; any exception from the
		// global effect call is caught and ignored.
		transform.parent.transform.Find("eff_pucaj").GetComponent<ParticleSystem>().Play();
        try {
            _initScript_globalVar.a_PucajnEfekti();
        }
        catch (Exception) {}
        }

	
	void OnMouseUp()
	{
        // Half-cock gets its own release clips on the trigger and on Oroz; the release sound plays
        // at 0.3 volume in every case.
        if (!backtriger.halfcock) {
            animeTrigger.Play("triggeriddle");
        }
        else {
            animeTrigger.Play("triggerMaloBack");
            GameObject.Find("Oroz").GetComponent<Animator>().Play("orozHalfCockMaloBack");
        }
        TrigerAudioRelease.volume = 0.3f;
        TrigerAudioRelease.Play();
		pressed = false;
        if (!Colt && !SingleShot) {
            GameObject.Find("Indicator").GetComponent<SpriteRenderer>().enabled = false;
            GameObject.Find("CockInd").transform.localPosition = new Vector3(0, 0, 0);
        }
    }
	
	

}

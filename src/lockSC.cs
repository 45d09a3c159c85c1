/*
 * Opens and closes the cylinder lock on each press, by mouse or the LockState message. locktrig
 * holds the open state, which gunempty, metakload, moon and trigerscript read. Opening plays
 * BurenceOtv, steps guncontrol.metakid back by 60 outside single-lock mode, plays the clips for
 * each enabled mode and starts NeedHelp. Closing stops NeedHelp, steps metakid forward by 60 and
 * plays the clips for the first matching mode.
 */
using System.Collections;
using UnityEngine;

public class lockSC : MonoBehaviour {
	

	Transform player;
	bool stopHelp;
	public Vector2 helpPosition;
	int chambertrig;
	int P;
    public AudioSource BurenceOtv;
    public AudioSource BurenceZat;
    public static int chamberint;
    public GameObject chamberObj;
    public bool lockRotate;

    public static bool rotate;
    public bool lockColt;
    public bool lockSlide;
    public bool lockSingle;
    public static bool locktrig;
    public static bool prstDole;
    public bool BarrelSplit;
	Animator anime;
	Animator lockanime;

    /// <summary>
    /// Resets the shared flags; because locktrig has just been cleared, chamberstop is the clip
    /// played for the non-Colt, non-single modes.
    /// </summary>
    void Start () {
        rotate = false;
        stopHelp = false;
		locktrig = false;
        prstDole = false;
        BurenceZat.Play();
        
        anime = chamberObj.GetComponent<Animator> ();
        lockanime = GetComponent<Animator>();
        P = 0;
    if (!lockSingle) {
        if (!lockColt) {
            if (!locktrig) {
                anime.Play ("chamberstop");
            } else {
                anime.Play ("chamberstart");
            }
            }
        }
        else {
            lockanime.Play("locksingleBack");
        }

    }

	void LockState() {
        OnMouseDown();
    }

    void OnMouseUp()
    {
        prstDole = false;
    }


    void OnMouseDown() {

        prstDole = true;
        if (!locktrig) {

			StartCoroutine("NeedHelp");
            BurenceOtv.Play ();

            // After 24 or more shots, main_init.SarzerReklama is called and the shot count
            // restarts at zero.
            if (guncontrol.NoOfShots >= 24) {
                main_init.SarzerReklama();
                guncontrol.NoOfShots = 0;
            }
            if (!lockSingle) {
                // Opening steps down with a floor: 180 becomes 120, and 60 or less becomes 60.
                if (guncontrol.metakid > 60)
                {
                    guncontrol.metakid = guncontrol.metakid - 60;
                }
                else
                    guncontrol.metakid = 60;
            }

            // These mode checks are separate ifs, so every enabled mode plays its clips on
            // opening. Closing uses an else-if chain, so only the first matching mode acts, and
            // with no mode set locktrig stays true.
            if (lockColt) {
            	Debug.Log("coltlock");
                chambertrig = 1;
                locktrig = true;
                anime.Play("chamberstart");
                lockanime.Play("lockcolt");
			}
			if (lockSlide) {
                Debug.Log("slidelock");
                locktrig = true;
                chambertrig = 1;
                lockanime.Play("lockstart");
                anime.Play("chamberstop");
            }

            if (lockRotate) {
            chambertrig = 1;
            locktrig = true;
            anime.Play ("chamberstart");
            lockanime.Play("lockrotate");
            rotate = true;
			Debug.Log("Burence spusteno");
			}

            if (lockSingle) {
                chambertrig = 1;
                locktrig = true;
                lockanime.Play("locksingle");
                Debug.Log("!! locksingle  !!");
            }

        }
		else if (locktrig) {

   			// Stopped by the same name it was started with, so closing within 0.5 s of opening
   			// spawns no hint and leaves P unchanged.
   			StopCoroutine("NeedHelp");
			guncontrol.helpAnimRun = false;
			BurenceZat.Play ();

            if (!lockSingle) {
                // Closing steps up and wraps: 300 becomes 360, and 360 or more becomes 60.
                if (guncontrol.metakid < 360)
                {
                    guncontrol.metakid = guncontrol.metakid + 60;
                }
                else
                    guncontrol.metakid = 60;
            }

            if (lockColt) {
                 anime.Play("chamberBack");
                lockanime.Play("lockcoltidle");
                locktrig = false;
                chambertrig = 0;
                Debug.Log(" INVERSE ANIM ");
             }
			else if (lockSlide) {
                lockanime.Play("lockstop");
                Debug.Log("lockstop lockstop lockstop  2");
                locktrig = false;
                chambertrig = 0;
            }
            else if (lockRotate) {
                anime.Play ("chamberstop");
                lockanime.Play("lockrotatestop");
                locktrig = false;
                rotate = false;
                chambertrig = 0;
				Debug.Log("Burence podignuto");
			}
            else if (lockSingle) {
                lockanime.Play("locksingleBack");
                Debug.Log("locksingleBack");
                locktrig = false;
                chambertrig = 0;
            }
            else {
            }
        }
    }

    /// <summary>
    /// Runs only when guncontrol.metakint is above zero and fewer than three hints have run. After
    /// 0.5 s it spawns the HelpMe prefab, or HelpMeS with the HelpEmpty clip in single-lock mode,
    /// under EmptObj at helpPosition. P counts completed hints, and stopHelp blocks further ones
    /// after the third.
    /// </summary>
    IEnumerator NeedHelp() {

        if(guncontrol.metakint > 0 && !stopHelp) {

			yield return new WaitForSeconds (0.5f);
			if(!lockSingle) {
			player =GameObject.Find("EmptObj").transform;
			GameObject go = (GameObject)Instantiate(Resources.Load("HelpMe"),player.transform.localPosition,Quaternion.identity);
			go.transform.parent =player;
			go.transform.localPosition = helpPosition;
			go.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			}
			else {
				player =GameObject.Find("EmptObj").transform;
				GameObject go = (GameObject)Instantiate(Resources.Load("HelpMeS"),player.transform.localPosition,Quaternion.identity);
				go.transform.parent =player;
				go.transform.localPosition = helpPosition;
				go.transform.localScale = new Vector3(2f, 2f, 2f);
				GameObject.Find("touch_to_empty-chamber").GetComponent<Animator>().Play("HelpEmpty");
                // helpAnimRun stays true for 0.4 s; closing the lock also clears it.
                guncontrol.helpAnimRun = true;
                yield return new WaitForSeconds(0.4f);
                guncontrol.helpAnimRun = false;
            }
			P = P + 1;

		if (P == 3) {
			stopHelp = true;
		}
		}
		yield return null;
	}

}

/*
 * Runs the eject sequence. A press, by mouse or the ReloadBack message, sets prstDole and calls
 * PrazniAnim; in single-shot mode it does so only when backtriger.halfcock is set. PrazniAnim
 * proceeds only while lockSC.locktrig is set and no eject or drag animation is running. It then
 * poses RainGO by gun type and screen aspect, plays the gun and eject clips and starts gunwait.
 * gunwait clears guncontrol.emptytrig, restores RainGO, stops the clips and clears animRun last,
 * which lets the next eject in. Outside single-shot mode, shellwait and bulletwait also run and
 * play one sound per chamber whose state is 2 or 1.
 */
using System.Collections;
using UnityEngine;
public class gunempty : MonoBehaviour
{

    /// <summary>
    /// Played at the start of every eject and, outside single-shot mode, a second time 0.32 s later
    /// from gunwait.
    /// </summary>
    public AudioClip EjectingRodClip;
    public AudioClip EjectingRodClipBack;
	public AudioClip Puni;
	/// <summary>
	/// Prazni plays once per chamber with state 2 in shellwait; NijeSpusten plays whenever an eject
	/// is refused.
	/// </summary>
	public AudioSource Prazni;
	public AudioSource NijeSpusten;

    public GameObject gunobj;
    public GameObject emptyobj;
    /// <summary>
    /// anime runs the clips on gunobj and anime2 those on emptyobj; both are fetched in Start, so
    /// each object needs an Animator before the first eject.
    /// </summary>
    private Animator anime;
    private Animator anime2;
    /// <summary>
    /// True from the moment PrazniAnim accepts an eject until the last step of gunwait, so a second
    /// press in that window is refused with the NijeSpusten sound.
    /// </summary>
    private bool animRun;
    /// <summary>
    /// Static and shared by all instances; trigerscript refuses to fire from OnMouseOver while it
    /// is true.
    /// </summary>
    public static bool prstDole;
    /// <summary>
    /// Stays null when no object named RainGO exists, and then every pose change below is skipped.
    /// </summary>
    GameObject RainGO;

    public bool Python;
    public bool SingleShot;

    public static int brojac;
    public static int brojac2;

    void OnEnable() {
        // Repeated on each enable so a RainGO that appears after Start is still found; a failed
        // lookup keeps the reference already held.
        if (GameObject.Find("RainGO") != null) {
            RainGO = GameObject.Find("RainGO");
        }
    }

void Start()
    {
        if (GameObject.Find("RainGO") != null) {
            RainGO = GameObject.Find("RainGO");
        }

        prstDole = false;
        animRun = false;

        anime = gunobj.GetComponent<Animator>();
        anime2 = emptyobj.GetComponent<Animator>();

    }

	void ReloadBack() {
        OnMouseDown();
    }
	
	void ReloadFwd() {
        OnMouseUp();
    }

    void OnMouseUp()
    {
        prstDole = false;
    }


    void OnMouseDown()
    {
        prstDole = true;

        // In single-shot mode without half-cock, the refusal sound plays and PozHelp is sent to
        // the object named skripta instead of ejecting.
        if (!SingleShot) {
            PrazniAnim();
        }
        else {
            if (backtriger.halfcock) {
                PrazniAnim();
            }
            else {
                NijeSpusten.Play();
                GameObject.Find("skripta").gameObject.SendMessage("PozHelp");
            }
        }
    }

    void PrazniAnim()
    {
        // When this fails, the else at the end runs: the lock must be open and no eject or drag
        // animation may be running.
        if (lockSC.locktrig && !animRun && !DragObject.animRun && !DragObjRev.animRun)
        {
            guncontrol.emptytrig = true;
            animRun = true;
            if (RainGO != null) {
                if (Python) {
                    // Aspect is width over height: a 16:9 screen gives about 1.78 and takes the
                    // first pose, while a 4:3 screen gives 1.33 and takes the second.
                    if (Camera.main.aspect >= 1.55f) {
                        RainGO.transform.localEulerAngles = new Vector3 (-5f, 16f, 0f);
                        RainGO.transform.localPosition = new Vector3 (2.07f, 2.82f, -15.32f);
                    } else {
                        RainGO.transform.localEulerAngles = new Vector3 (8f, 352f, 0f);
                        RainGO.transform.localPosition = new Vector3 (-1.28f, -0.5f, -10f);
                    }
                }
                else if (SingleShot) {
                        if (Camera.main.aspect >= 1.55f) {
                            RainGO.transform.localEulerAngles = new Vector3 (5f, 335f, 0f);
                            RainGO.transform.localPosition = new Vector3 (-1.19f, 0.13f, -13.91f);
                        } else {
                            RainGO.transform.localEulerAngles = new Vector3 (5.5f, 342.06f, 0f);
                            RainGO.transform.localPosition = new Vector3 (-3.55f, -1f, -15.30f);
                 }
                 }
                else {
                    if (Camera.main.aspect >= 1.55f) {
                        RainGO.transform.localEulerAngles = new Vector3 (10f, 335f, 0f);
                    } else {
                        RainGO.transform.localEulerAngles = new Vector3 (8f, 342.06f, 0f);
                        RainGO.transform.localPosition = new Vector3 (-3.55f, -1f, -15.30f);
                    }
                }
            }

            anime.Play("gunanime");
            PlayerPrefs.Save ();
            GetComponent<AudioSource>().PlayOneShot(EjectingRodClip);
                Debug.Log("EjectingRodClip je  1");
            StartCoroutine("gunwait");
            // shellwait and bulletwait start in this same frame and count chambers before their
            // first yield, so their counts reflect the chamber states at the press.
            if (!SingleShot) {
                anime2.Play ("emptyanim");
                StartCoroutine ("shellwait");
                StartCoroutine ("bulletwait");
            }
            else {
                // Each guncontrol.bulletNState is paired with one metakid value, bullet2 with 30
                // up to bullet1 with 330. emptyanim plays only when metakid equals a chamber's
                // value and that chamber's state is nonzero. With metakid 90 and bullet3State 1 it
                // plays; with metakid 60 no case matches and the empty-barrel line is logged.
                GameObject.Find ("IglaBurence").GetComponent<Animation> ().Play("extractShell");
                    if (guncontrol.bullet2State != 0 && guncontrol.metakid == 30) {
                        anime2.Play ("emptyanim");
                        Debug.Log ("BulletInBarrel 2");
                    } else if (guncontrol.bullet3State != 0 && guncontrol.metakid == 90) {
                        anime2.Play ("emptyanim");
                        Debug.Log ("BulletInBarrel  3");
                    } else if (guncontrol.bullet4State != 0 && guncontrol.metakid == 150) {
                        anime2.Play ("emptyanim");
                        Debug.Log ("BulletInBarrel  4");
                    } else if (guncontrol.bullet5State != 0 && guncontrol.metakid == 210) {
                        anime2.Play ("emptyanim");
                        Debug.Log ("BulletInBarrel  5");
                    } else if (guncontrol.bullet6State != 0 && guncontrol.metakid == 270) {
                        anime2.Play ("emptyanim");
                        Debug.Log ("BulletInBarrel  6");
                    } else if (guncontrol.bullet1State != 0 && guncontrol.metakid == 330) {
                        anime2.Play ("emptyanim");
                        Debug.Log ("BulletInBarrel  1");
                    }
                    else {
                        Debug.Log ("!!!  EMPTY BARREL  !!!");
                    }
            }

        }
        else
        {
            NijeSpusten.Play();
                Debug.Log("Nije spusteno burence");
        }
    }

    /// <summary>
    /// Outside single-shot mode, emptytrig clears at 0.22 s, the second rod sound plays at 0.32 s,
    /// RainGO is restored at 0.82 s, the clips stop at 1.32 s and animRun clears at 1.52 s. In
    /// single-shot mode the waits shrink to 0.2 s and the tail waits are skipped, so everything
    /// ends at 0.72 s.
    /// </summary>
    IEnumerator gunwait()
    {
        yield return new WaitForSeconds(0.22f);
        guncontrol.emptytrig = false;

        yield return new WaitForSeconds(0.1f);
        if (!SingleShot) {
            GetComponent<AudioSource>().PlayOneShot(EjectingRodClip);
                Debug.Log("EjectingRodClip je  2");
        }

        if (!SingleShot) {
            yield return new WaitForSeconds(0.5f);
        }
        else {
            yield return new WaitForSeconds(0.2f);
        }


        // Same poses as in PrazniAnim with the pitch set back to zero; in the wide default case
        // only the rotation changes, so the position is kept.
        if (RainGO != null) {
            if (Python) {
                if (Camera.main.aspect >= 1.55f) {
                    RainGO.transform.localEulerAngles = new Vector3 (0f, 16f, 0f);
                    RainGO.transform.localPosition = new Vector3 (2.07f, 1.77f, -15.32f);
                } else {
                    RainGO.transform.localEulerAngles = new Vector3 (0f, 352f, 0f);
                    RainGO.transform.localPosition = new Vector3 (-1.28f, 0.89f, -10f);
                }
            }
            else if (SingleShot) {
                if (Camera.main.aspect >= 1.55f) {
                    RainGO.transform.localEulerAngles = new Vector3 (0f, 335f, 0f);
                    RainGO.transform.localPosition = new Vector3 (-1.19f, 0.13f, -13.91f);
                } else {
                    RainGO.transform.localEulerAngles = new Vector3 (0f, 342f, 0f);
                    RainGO.transform.localPosition = new Vector3 (-3.28f, 0.12f, -15.21f);
                }
            }
            else {
                if (Camera.main.aspect >= 1.55f) {
                    RainGO.transform.localEulerAngles = new Vector3 (0f, 335f, 0f);
                } else {
                    RainGO.transform.localEulerAngles = new Vector3 (0f, 342.06f, 0f);
                    RainGO.transform.localPosition = new Vector3 (-3.55f, 0.03f, -15.30f);
                }
            }
        }

        if (!SingleShot) {
            yield return new WaitForSeconds(0.5f);
        }
        else {
            yield return new WaitForSeconds(0.2f);
        }

        anime.Play("gunanime stop");
        if (!SingleShot) {
            anime2.Play ("emptyanim");
            // Each completed eject outside single-shot mode sets guncontrol.metakint to zero, the
            // value moon requires to be below 1 before it allows a reload.
            guncontrol.metakint = 0;
                Debug.Log ("metakint 0");
        }
        else {
            if (guncontrol.bullet2State != 0 && guncontrol.metakid == 30) {
                anime2.Play ("emptyanim");
                Debug.Log ("BulletInBarrel 2");
            } else if (guncontrol.bullet3State != 0 && guncontrol.metakid == 90) {
                anime2.Play ("emptyanim");
                Debug.Log ("BulletInBarrel  3");
            } else if (guncontrol.bullet4State != 0 && guncontrol.metakid == 150) {
                anime2.Play ("emptyanim");
                Debug.Log ("BulletInBarrel  4");
            } else if (guncontrol.bullet5State != 0 && guncontrol.metakid == 210) {
                anime2.Play ("emptyanim");
                Debug.Log ("BulletInBarrel  5");
            } else if (guncontrol.bullet6State != 0 && guncontrol.metakid == 270) {
                anime2.Play ("emptyanim");
                Debug.Log ("BulletInBarrel  6");
            } else if (guncontrol.bullet1State != 0 && guncontrol.metakid == 330) {
                anime2.Play ("emptyanim");
                Debug.Log ("BulletInBarrel  1");
            }
        }
        // Cleared here so the next eject counts from zero. shellwait and bulletwait copy them
        // before their loops, which can run past this point at a low frame rate.
        brojac = 0;
        brojac2 = 0;
        Debug.Log("metakint je " + guncontrol.metakint);
        if (!SingleShot) {
            yield return new WaitForSeconds(0.15f);
        }
        anime2.Play("emptystop");
        if (!SingleShot) {
            yield return new WaitForSeconds(0.05f);
        }
        // Cleared after the stop clips, so PrazniAnim cannot restart the clips while they are
        // still being stopped.
        animRun = false;

    }

	/// <summary>
	/// Counts chambers whose state is 2, then plays Prazni at 0.52 s and every 0.15 s after that;
	/// three such chambers give sounds at 0.52, 0.67 and 0.82 s.
	/// </summary>
	IEnumerator shellwait() {

        if (guncontrol.bullet1State == 2)
            brojac = brojac + 1;

        if (guncontrol.bullet2State == 2)
            brojac = brojac + 1;

        if (guncontrol.bullet3State == 2)
            brojac = brojac + 1;

        if (guncontrol.bullet4State == 2)
            brojac = brojac + 1;

        if (guncontrol.bullet5State == 2)
            brojac = brojac + 1;

        if (guncontrol.bullet6State == 2)
            brojac = brojac + 1;
        
		yield return new WaitForSeconds(0.37f);
		for (int i = 0, n = brojac; i < n; i++)
		{
		yield return new WaitForSeconds(0.15f);
        Prazni.Play();
		}
	}
	
	
	/// <summary>
	/// Same pattern for state 1 with Puni, starting at 0.40 s; two such chambers give sounds at
	/// 0.40 and 0.55 s.
	/// </summary>
	IEnumerator bulletwait() {

        if (guncontrol.bullet1State == 1)
            brojac2 = brojac2 + 1;

        if (guncontrol.bullet2State == 1)
            brojac2 = brojac2 + 1;

        if (guncontrol.bullet3State == 1)
            brojac2 = brojac2 + 1;

        if (guncontrol.bullet4State == 1)
            brojac2 = brojac2 + 1;

        if (guncontrol.bullet5State == 1)
            brojac2 = brojac2 + 1;

        if (guncontrol.bullet6State == 1)
            brojac2 = brojac2 + 1;

		yield return new WaitForSeconds(0.25f);

		for (int i = 0, n = brojac2; i < n; i++)
		{
            yield return new WaitForSeconds(0.15f);
            GetComponent<AudioSource>().PlayOneShot(Puni);
		}
    }
}

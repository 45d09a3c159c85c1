/*
 * Drives a reload handle that the mouse slides along its local x axis between two stops, while
 * Update clamps the position and keeps the state flags in step. Pulling back past XlockMax
 * chambers a round by setting reloaded; in gatling mode the pull also fires, through the particle
 * and casing coroutines and dec_bulets. Returning past the front stop, or releasing, sets
 * OnceReloaded when bullets remain, reloaded is set, the panel is closed and clip_script_MG.clip
 * is set. ReloadBack and ReloadFwd make the same flag changes through legacy animations. isOn,
 * reloaded, OnceReloaded and prstDole are static, so all instances share them, and Start resets
 * them.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (BoxCollider))]

public class gizmo_MG : MonoBehaviour 
{
	bool NaKlik = false;
	private Animation relAnim;
	public bool gatling;
	/// <summary>
	/// Mathf.Clamp in Update uses XlockMax as the lower bound and XlockMin as the upper, so pulling
	/// back moves x down toward XlockMax.
	/// </summary>
	public float XlockMin, XlockMax;
	/// <summary>
	/// Tracks whether the handle is at the front stop or in the rear band, so the back and forward
	/// sounds play once per stroke.
	/// </summary>
	public static bool isOn = false;

	private Vector3 screenPoint;
	private Vector3 offset;
	private float lockedYPosition;
	
	GameObject MetakEff;
	private Animator relButtonAnimator;
	GameObject objectB;

	public GameObject metakCev;

	public static bool reloaded = false, OnceReloaded = false;
	public AudioClip Gun_Reload_Back, Gun_Reload_Fwd,Bull_Fall;
	public bool Transp;
	private AudioSource aud;

	public static bool prstDole = false;
	bool rotiran = false, rotiran2 = false;

	/// <summary>
	/// Pick the reload sound volume: L2 gives 0.2, L3 gives 0.45 and L1 gives 0.7, checked in that
	/// order.
	/// </summary>
	bool L1, L2, L3;

	float Skala;
	GameObject Parent;

	void OnEnable() 
	{
		// Found by name on enable; BulletsAnim emits from its ParticleSystem.
		MetakEff = GameObject.Find("Meci");
	}

	void Start() 
		{
		// Needs at least five ancestor levels; the fifth one's x scale converts between world drag
		// offsets and this local position.
		Parent = gameObject.transform.parent.parent.parent.parent.parent.gameObject;
		Skala = Parent.GetComponent<Transform>().localScale.x;


		L1 = true;
		L2 = false;
		L3 = false;
		prstDole = false;
			rotiran = false;
		NaKlik = false;
		metakCev.GetComponent<SpriteRenderer> ().enabled = false;
		GameObject relButton = GameObject.Find ("rel_button");
		relButtonAnimator = relButton.GetComponent<Animator> ();
		aud = relButton.GetComponent<AudioSource> ();
		aud.pitch = 1.1f;
		reloaded = false;
		OnceReloaded = false;
		relAnim = relButton.GetComponent<Animation> ();
	}


	void Update() 
	{
		// With XlockMax = -1 and XlockMin = 0, this is x between -0.383 and -0.05 while isOn: the
		// handle has left the rear, so the quiet L2 state is chosen and isOn is cleared.
		if (transform.localPosition.x > XlockMax / 2.61) {
			
			if (transform.localPosition.x < XlockMin-0.05f && isOn) {
				L1 = false;
				L2 = true;
				L3 = false;
				isOn = false;
			}
		}


		// With XlockMax = -1, x between -1 and -0.781 while isOn is false puts the handle back in
		// the rear band.
		if (transform.localPosition.x > XlockMax) {
			if (transform.localPosition.x < XlockMax / 1.28 && !isOn) {
				L2 = false;
				L3 = true;
				L1 = false;
				isOn = true;
			}
		}


		// Mathf.Clamp takes min then max, so x stays in [XlockMax, XlockMin], and y and z are
		// pinned to 0.
		if (main_init.checkKontrole_b [3]) {
				transform.localPosition = new Vector3(Mathf.Clamp(transform.localPosition.x, XlockMax, XlockMin), 0f, 0f);
		} else {
				transform.localPosition = new Vector3(Mathf.Clamp(transform.localPosition.x, XlockMax, XlockMin), 0f, 0f);
		}


		if (bulletsNo_MG.Bullets == 0 && metakCev.GetComponent<SpriteRenderer>().enabled) 
		{
			metakCev.GetComponent<SpriteRenderer> ().enabled = false;
		}

	
	}

	void BulletsAnim()
	{
		MetakEff.GetComponent<ParticleSystem>().Emit(1);
	}

	void OnMouseDown()
	{
			shakeRotate.rotate = 0.25f;
			shakeRotate.rotateFloat = 0.05f;
		
			L2 = true;
		isOn = true;
			prstDole = true;
			// Freezes the reload button animation and this object's Animator while the mouse moves
			// the handle; OnMouseUp re-enables the Animator.
			relButtonAnimator.speed = 0;
				GetComponent<Animator> ().enabled = false;

			lockedYPosition = 0f;
			screenPoint = Camera.main.WorldToScreenPoint (gameObject.transform.position);
			// Offset between the handle, scaled to world units by Skala, and the cursor at the
			// handle's screen depth. The cursor's y is fixed at 0, so dragging keeps the grab
			// point and only horizontal mouse movement counts.
			offset = gameObject.transform.localPosition * Skala - Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, lockedYPosition, screenPoint.z));
	}
	
	void OnMouseDrag()
	{
			prstDole = true;
			Vector3 vec = new Vector3 (Input.mousePosition.x , lockedYPosition , screenPoint.z);
			Vector3 pom = Camera.main.ScreenToWorldPoint (vec) + offset;
			// Dividing by Skala turns the world result back into local units. The position is not
			// clamped until the next Update, so the checks below can see x beyond either stop.
			transform.localPosition = pom/Skala;


		if (transform.localPosition.x > XlockMax / 2.61) {
			if (transform.localPosition.x < XlockMin - 0.1f) {
				isOn = false;
				L1 = false;
				L2 = true;
				L3 = false;
			}
		}

		// The bands below are non-empty only when XlockMax is negative. With XlockMax = -1, the
		// first is -0.383 to -0.333 and the second is -0.769 to -0.625. Crossing each band gives
		// one shake: rotiran (rotiran2 for the second) blocks repeats until the handle leaves it.
		if(transform.localPosition.x >= XlockMax/2.61)
		{

			if( transform.localPosition.x < XlockMax /3)
			{
				isOn = false;

					if(!rotiran)
					{
						shakeRotate.rotate = 0.52f;
						shakeRotate.rotateFloat = 0.016f;
					}
					rotiran = true;
			}else
					rotiran = false;
					
		}else
				rotiran = false;

		if(transform.localPosition.x >= XlockMax/1.3)
		{
				if( transform.localPosition.x <=  XlockMax /1.6)
				{
					isOn = true;
						L2 = false;
						L3 = true;
						L1 = false;


						if(!rotiran2)
						{
							shakeRotate.rotate = 0.88f;
							shakeRotate.rotateFloat = 0.016f;
						}
						rotiran2 = true;

				}else
						rotiran2 = false;

		}else
				rotiran2 = false;

			if(isOn)
			{

				// Pulled past the rear stop: L1 was just set, so the 0.7 volume branch runs, and
				// clearing isOn keeps the back sound from repeating until the handle returns
				// forward.
				if(transform.localPosition.x < XlockMax)
				{

								L1 = true;
								L2 = false;
								L3 = false;
						if(L2)
							aud.volume = 0.2f;
						else if(L3)
							aud.volume = 0.45f;
						else if(L1)
							aud.volume = 0.7f;
						else
						{
						}

						aud.PlayOneShot (Gun_Reload_Back);
					isOn = false;
						rotiran = false;
					shakeRotate.rotate = 1.1f;
					shakeRotate.rotateFloat = 0.03f;

					// Chambers only when bullets remain and reloaded is still clear; otherwise the
					// chamber sprite is hidden.
					if(bulletsNo_MG.Bullets > 0 && !reloaded)
					{
						reloaded = true;

						if(metakCev != null)
							metakCev.GetComponent<SpriteRenderer> ().enabled = true;
					}else if(metakCev != null)
						metakCev.GetComponent<SpriteRenderer> ().enabled = false;

					if(Transp)
					{
						// Hides the visible rounds by count: 2 hides MetakT2 and MetakT1, 3 hides
						// MetakT3, and 4 hides MetakT4.
						if(bulletsNo_MG.Bullets == 2)
						{
							GameObject.Find("MetakT2").GetComponent<SpriteRenderer> ().enabled = false;
							GameObject.Find("MetakT1").GetComponent<SpriteRenderer> ().enabled = false;
						}

						if(bulletsNo_MG.Bullets == 3)
						{
							GameObject.Find("MetakT3").GetComponent<SpriteRenderer> ().enabled = false;
						}
						if(bulletsNo_MG.Bullets == 4)
						{
							GameObject.Find("MetakT4").GetComponent<SpriteRenderer> ().enabled = false;
						}
					}
					
					
						// Gatling pulls fire only once an earlier stroke has set OnceReloaded; the
						// coroutines resume after dec_bulets, so WaitCaure sees the count left
						// after that call.
						if(bulletsNo_MG.Bullets > 0 && OnceReloaded && gatling)
					{
						StartCoroutine("WaitCaure");
						StartCoroutine(Bullets_Fall());
						GameObject guiBullets = GameObject.Find("gui_bullets");
						bulletsNo_MG gui_text = (bulletsNo_MG)guiBullets.GetComponent(typeof(bulletsNo_MG));
						gui_text.dec_bulets();
					}
				}
				else
				{
				}
			}


		// Past the front stop, the forward sound plays only when isOn was false, and isOn is then
		// set so holding the handle there does not repeat it.
		if(transform.localPosition.x > XlockMin)
			{
			shakeRotate.rotateFloat = 0.03f;
			shakeRotate.rotate = 0f;
			L1 = false;
			L2 = false;
			L3 = true;

					if(!isOn)
					{
					if(L2)
						aud.volume = 0.2f;
					else if(L3)
						aud.volume = 0.45f;
					else if(L1)
						aud.volume = 0.7f;
					else
					{
					}
			
					aud.PlayOneShot (Gun_Reload_Fwd);
					}

					isOn = true;

			if(bulletsNo_MG.Bullets > 0 && reloaded && !PanelUp_MG.panelOpen && clip_script_MG.clip)
				OnceReloaded = true;

			}



	}

	void OnMouseUp()
	{
		
			// Releasing more than 0.1 short of the front stop clears isOn, so the forward sound
			// below plays for the return.
			if(transform.localPosition.x < XlockMin-0.1)
				isOn = false;
			

			prstDole = false;
		GetComponent<Animator>().enabled = true;

		// Commits the stroke: OnceReloaded is set and reloaded is cleared so the next pull can
		// chamber again.
		if(bulletsNo_MG.Bullets > 0 && reloaded && !PanelUp_MG.panelOpen && clip_script_MG.clip)
		{
				OnceReloaded = true;
				reloaded = false;
			}
			
		
		
		if(transform.localPosition.x < XlockMax)
		{
			shakeRotate.rotateFloat = 0.03f;
			shakeRotate.rotate = 0f;
			relButtonAnimator.speed = 1;
			relButtonAnimator.Play("rel_part_fwd");

		}

			if(!isOn)
			{
			if(L2)
				aud.volume = 0.2f;
			else if(L3)
				aud.volume = 0.45f;
			else if(L1)
				aud.volume = 0.7f;
			else
			{
			}
				aud.PlayOneShot (Gun_Reload_Fwd);

			}
			shakeRotate.rotateFloat = 0.055f;
			shakeRotate.rotate = 0f;
	}


	public void ReloadBack()
	{
		NaKlik = true;
		ReloadBackReflect();
	}


	public void ReloadBackReflect()
	{
		GetComponent<Animator> ().enabled = false;
			// Shows the chambered round only if OnceReloaded is already set; reloaded is then set
			// whenever bullets remain, even if it was already set.
			if(OnceReloaded && bulletsNo_MG.Bullets > 0)
			metakCev.GetComponent<SpriteRenderer> ().enabled = true;

			relAnim.Play("rel_part_back2");

		aud.PlayOneShot (Gun_Reload_Back);
			Debug.Log ("Ova anim radi RR");
			shakeRotate.rotate = 0.88f;
		shakeRotate.rotateFloat = 0.016f;
		if(bulletsNo_MG.Bullets > 0)
		{
			reloaded = true;
		}


			if(bulletsNo_MG.Bullets > 0 && reloaded && !PanelUp_MG.panelOpen && clip_script_MG.clip)
				OnceReloaded = true;
	}

	void ReloadFwd()
	{
		NaKlik = false;
		ReloadFwdReflect();
	}
		
	/// <summary>
	/// Forward stroke: clears reloaded, sets OnceReloaded without checking reloaded, and re-enables
	/// the Animator that ReloadBackReflect disabled.
	/// </summary>
	public void ReloadFwdReflect()
	{
		
		relAnim.Play("rel_part_fwd2");
		aud.PlayOneShot (Gun_Reload_Fwd);
		Debug.Log ("   POZVAN ZVUK         0   !!!!");
		reloaded = false;
		shakeRotate.rotateFloat = 0.055f;
		shakeRotate.rotate = 0f;
			if(bulletsNo_MG.Bullets > 0 && !PanelUp_MG.panelOpen && clip_script_MG.clip)
				OnceReloaded = true;

			GetComponent<Animator> ().enabled = true;
	}


	/// <summary>
	/// After 0.01 s, emits one particle and hides the chambered round, clearing both flags when no
	/// bullets remain; 0.05 s later it shows the round again if any are left.
	/// </summary>
	IEnumerator WaitCaure()
	{
		yield return new WaitForSeconds(.01F);
		
					BulletsAnim();
						metakCev.GetComponent<SpriteRenderer> ().enabled = false;

						if(bulletsNo_MG.Bullets == 0)
					{
						reloaded = false;
						OnceReloaded = false;
					}

				yield return new WaitForSeconds(.05F);
					if(bulletsNo_MG.Bullets > 0)
			metakCev.GetComponent<SpriteRenderer> ().enabled = true;
	}


	/// <summary>
	/// Plays the casing sound 0.8 s after a shot at volume 0.5, which stays as the source volume
	/// for later PlayOneShot calls until something changes it.
	/// </summary>
	IEnumerator Bullets_Fall()
	{
		yield return new WaitForSeconds(.8F);
	
		aud.volume = .5f;
		aud.PlayOneShot (Bull_Fall);
	}
}

/*
 * Opens and closes a panel by tap or swipe on this object's collider, playing animations and
 * sounds and briefly enabling the shake script on MasterParent when it closes. The static
 * panelOpen flag holds the state. OnMouseDown records where the press started, and OnMouseUp sorts
 * the drag by direction to open or close. LockState toggles the panel when a release has no
 * movement. Every path that opens the panel calls main_init.SarzerReklama and resets
 * gatlingtrigger.P once P has reached four times bulletsNo_MG.max_bullets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelUp_MG : MonoBehaviour {

	private Vector2 firstPressPos, secondPressPos, currentSwipe; 
	private Quaternion originalLocalRotation;
	private AudioSource aud;
	private AudioSource buttAud;
	/// <summary>
	/// Set by LockState and cleared at the end of every OnMouseUp. While it is set, OnMouseUp skips
	/// swipe handling and OnMouseDown toggles instead of recording a start point.
	/// </summary>
	private bool OnClick;
	public static  bool panelOpen;
	public AudioClip on,on2, off;
    private MonoBehaviour shakeScript;

	void Start () {
			shakeScript = GameObject.Find("MasterParent").GetComponent<shakeRotate>();
			aud = GameObject.Find("PanelDown").GetComponent<AudioSource>();
			aud.pitch = 1.3f;
			OnClick=false;
			panelOpen = false;
			GetComponent<Animation>().Play("panelClosed");
			aud.PlayOneShot (on);
			// StartCoroutine runs only up to the first yield here, so buttAud, assigned on the
			// next line, is ready before ClosePanel first uses it 0.55 seconds later.
			StartCoroutine (ClosePanel());
			buttAud  = GetComponent<AudioSource>();
			
	}

	void OnMouseDown(){
	
			if(OnClick)
			{

				LockState ();
			} 
			else
			{
				firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			}
	}

	IEnumerator ClosePanel(){
			shakeScript.enabled = true;
			// The shake script stays enabled for 0.55 + 0.05 + 0.12 + 0.35 = 1.07 seconds in
			// total.
			yield return new WaitForSeconds(0.55f);
			buttAud.pitch = 0.8f;
			buttAud.PlayOneShot (on2);
			yield return new WaitForSeconds(0.05f);
			shakeRotate.rotate=1;
			shakeRotate.rotateFloat =0.05f;
			yield return new WaitForSeconds(0.12f);
			shakeRotate.rotateFloat =0.04f;
			shakeRotate.rotate = 0.0f;
			yield return new WaitForSeconds(0.35f);
			shakeScript.enabled = false;
	}
	
	IEnumerator Shake(){
		shakeScript.enabled = true;
		yield return new WaitForSeconds(0.4f);
		shakeRotate.rotate=-1;
		shakeRotate.rotateFloat =0.05f;
		yield return new WaitForSeconds(0.08f);
		shakeRotate.rotateFloat =0.04f;
		shakeRotate.rotate = 0.0f;
		yield return new WaitForSeconds(0.35f);
		shakeScript.enabled = false;
	}
		
	void OnMouseUp() {

		if(!OnClick)
		{
				secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
				// A tap with no movement normalizes to zero and matches no direction below: it
				// toggles the panel, as LockState does.
				currentSwipe.Normalize();
				if(currentSwipe == Vector2.zero)
					LockState ();
				
				// The horizontal tests need |y| < 0.5 and the vertical tests need |x| < 0.87. A
				// drag of (30, 40) normalizes to (0.6, 0.8), fails this test, passes the upward
				// one, and opens the panel.
				if(currentSwipe.x > 0  && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f  )
				{
					if(!panelOpen)
					{		
						GetComponent<Animation>().Play("panelOpen");
						buttAud.pitch = 0.96f;
						panelOpen = true;
						// For example, with max_bullets at 100, P must reach 400 before the call
						// is made.
						if(gatlingtrigger.P >= bulletsNo_MG.max_bullets*4)
						{
							main_init.SarzerReklama();
							Debug.Log ("SarzerReklama Pozvana swipe right  panelOpen ");
							gatlingtrigger.P = 0; 
						}
					}	
					else { buttAud.pitch = 1.8f; }
				}
				
				if(currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f  )
				{
					if(panelOpen)
					{		
						GetComponent<Animation>().Play("panelClosed");
						buttAud.pitch = 1.1f;
						panelOpen = false;
						StartCoroutine (ClosePanel());
					}
					else { buttAud.pitch = 1.8f; }
				}
				
				if(currentSwipe.y < 0 && currentSwipe.x > -0.87f && currentSwipe.x < 0.87f )
				{
					if(panelOpen)
					{		
						GetComponent<Animation>().Play("panelClosed");
						buttAud.pitch = 1.1f;
						panelOpen = false;
						StartCoroutine (ClosePanel());
					}
					else { buttAud.pitch = 1.8f; }
				}

				if(currentSwipe.y > 0 && currentSwipe.x > -0.87f && currentSwipe.x < 0.87f )
				{
					if(!panelOpen)
					{		
					GetComponent<Animation>().Play("panelOpen");
					buttAud.pitch = 0.96f;
					panelOpen = true;

					if(gatlingtrigger.P >= bulletsNo_MG.max_bullets*4)
					{
							main_init.SarzerReklama();
							Debug.Log ("SarzerReklama Pozvana swipe upwards  panelOpen ");
							gatlingtrigger.P = 0; 
					}
					}
					else { buttAud.pitch = 1.8f; }
				}

				// The pitch chosen above sets how the click sounds: 0.96 when opening, 1.1 when
				// closing, and 1.8 when the swipe asks for the state the panel is already in.
				buttAud.Play ();
		}
	
			OnClick =false;
	}

	/// <summary>
	/// Flips panelOpen whatever the direction, starting the closing shake when it closes, and sets
	/// OnClick.
	/// </summary>
	void  LockState (){
		
			OnClick=true;
		
			if(!panelOpen)
			{
				panelOpen = true;
				Debug.Log ("panelOpen");
				GetComponent<Animation>().Play("panelOpen");
				if(gatlingtrigger.P >= bulletsNo_MG.max_bullets*4)
				{
						main_init.SarzerReklama();
					Debug.Log ("SarzerReklama Pozvana OnClick  panelOpen ");
						gatlingtrigger.P = 0; 
				}
				buttAud.pitch = 0.96f;
			}
			else
			{
				panelOpen = false;
				GetComponent<Animation>().Play("panelClosed");
				Debug.Log ("panelClosed");
				StartCoroutine (ClosePanel());
				buttAud.pitch = 1.1f;
			}
			
		buttAud.Play ();

	}


}

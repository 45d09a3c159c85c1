/*
 * Toggles the MP7 magazine on click, and the static mp_clip records whether it is in. Removing it
 * plays mp_clip_down and a tilt, sets the count to 0, or to 1 when mp_reload.mp_OnceReloaded is
 * set, and sends SarzerReklama to _init once enough shots have been counted. Inserting it plays
 * mp_clip_up and Shake and refills a count of 0 or 1.
 */
using UnityEngine;
using System.Collections;

public class mp_clip_script : MonoBehaviour
{
    public static bool mp_clip = false;
	
    public AudioClip clip_in;
    public AudioClip clip_out;

    void Start ()
	{
        mp_clip = false;
	}

    void OnMouseDown()
    {
        GameObject mp_012_clip_go = GameObject.Find("mp_012_clip_full");
        Animation mp_012_clip_an = mp_012_clip_go.GetComponent<Animation>();
        GameObject mp_clip_go = GameObject.Find("mp_012_clip_full");
        AudioSource mp_clip_sr = mp_clip_go.GetComponent<AudioSource>();


        if (mp_clip == true)
        {
            mp_clip = false;
            mp_012_clip_an.Play("mp_clip_down");
            mp_clip_sr.PlayOneShot(clip_out);

            shakeRotate.rotateFloat = 0.12f;
            shakeRotate.rotate = -0.5f;

			// With max_bullets at 30, the threshold is 120 counts of mp_trigger.P, which is then
			// reset to 0.
			if (mp_trigger.P >= mp7_bullets.max_bullets *4) 
			{
				GameObject baloti = GameObject.Find("_init");
				baloti.SendMessage("SarzerReklama");
				mp_trigger.P = 0;
			}
		
			GameObject myUIControl = GameObject.Find("mp7_gui_bullets");
			mp7_bullets mp7Bullets = (mp7_bullets) myUIControl.GetComponent(typeof(mp7_bullets));
			
			// Any rounds left in the removed magazine are dropped. Only the single round allowed
			// by mp_OnceReloaded survives.
			mp7Bullets.set_bulets_mp7(0);
			
			if (mp_reload.mp_OnceReloaded == true) 
			{
				mp7Bullets.set_bulets_mp7(1);
			}
			
        }//clip
        else if (mp_clip == false)
        {
            mp_012_clip_an.Play("mp_clip_up");
            mp_clip = true;
            mp_clip_sr.PlayOneShot(clip_in);
            StartCoroutine(Shake());

            GameObject myUIControl = GameObject.Find("mp7_gui_bullets");
            mp7_bullets mp7Bullets = (mp7_bullets) myUIControl.GetComponent(typeof(mp7_bullets));
			// Only counts of exactly 0 or 1 are refilled, to 30 or 31, and a count of 12 stays 12.
			// The first check leaves 30, so the second cannot also match.
			if (mp7_bullets.Bullets_MP7 == 0)  
			{
				 mp7Bullets.set_bulets_mp7(mp7_bullets.max_bullets);
			}
			if (mp7_bullets.Bullets_MP7 == 1)  
			{
				 mp7Bullets.set_bulets_mp7(mp7_bullets.max_bullets + 1);
			}
        }//clip
    }

    /// <summary>
    /// At 0.144 s sets shakeRotate.rotate to 1.25 with rotateFloat 0.09. After another 0.13 s it
    /// returns rotate to 0 with rotateFloat 0.2.
    /// </summary>
    System.Collections.IEnumerator Shake()
    {
        yield return new WaitForSeconds(0.144f);
        shakeRotate.rotateFloat = 0.09f;
        shakeRotate.rotate = 1.25f;
        yield return new WaitForSeconds(0.13f);
        shakeRotate.rotateFloat = 0.2f;
        shakeRotate.rotate = 0;
    }


     
}//clas

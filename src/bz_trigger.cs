/*
 * Fires the bazooka while Fire1 is held over the trigger. Each pull plays the trigger animation
 * and the Locked click. If bz_bullet.bz_loaded is set and bz_clicked is clear, WaitAnim plays the
 * recoil, launches the grenade, shows the muzzle particles and plays the gunshot. It then starts
 * two coroutines: Search spawns a replacement grenade after 3.1 s if the old one is gone, and
 * Explosion_Sound runs the explosion, an extra camera and its particles, and calls
 * main_init.SarzerReklama on every fourth shot. The static bz_clicked blocks another shot until
 * OnMouseUp clears it and shows 0/1.
 */
using System;
using System.Collections;
using UnityEngine;

public class bz_trigger : MonoBehaviour
{
    public Transform Bazooka;
    public GameObject bz_011_bulletB;

	private float nextFire;
	public float fireRate = 0.15f;
	private bool opalio_cekaj = false;
    private bool opalio_single_ne_pucaj_vise = false;
    private bool pressed;
    /// <summary>
    /// Set after a shot and cleared by bz_bullet when a grenade loads. OnEnable uses it to restore
    /// the 0/1 text.
    /// </summary>
    public static bool fired;
    private GameObject hg_go;
    private Animation recoilAnimation;
    /// <summary>
    /// Shot counter. Explosion_Sound resets it to 0 once it reaches 4.
    /// </summary>
    private int P;

    //sound
	public AudioClip GunShot;
    public AudioClip Locked;
    public AudioClip Explosion;

    GameObject wn_go;
    Animation wn_an;
    GameObject wn_go2;
    AudioSource wn_an2;

    /// <summary>
    /// Stays true from a shot until OnMouseUp, so keeping the button held cannot fire a newly
    /// loaded grenade.
    /// </summary>
    public static bool bz_clicked = false;

    /// <summary>
    /// With unlimited ammo the text shows 1/1 on enable. Otherwise it shows 0/1 only after a shot,
    /// and when neither holds the text is left unchanged.
    /// </summary>
    void OnEnable()
    {
        if (main_init._unlimitAmmo == true)
        {
            GameObject bullet_bz_go = GameObject.Find("txt_bullets_num");
            UnityEngine.UI.Text st = bullet_bz_go.GetComponent<UnityEngine.UI.Text>();
            st.text = "1/1";
        }
        else
        if (fired == true)
        {
            GameObject bullet_bz_go = GameObject.Find("txt_bullets_num");
            UnityEngine.UI.Text st = bullet_bz_go.GetComponent<UnityEngine.UI.Text>();
            st.text = "0/1";
        }

    }

    void Start ()
    {
        wn_go = GameObject.Find("bz_011_trigger");
        wn_an = wn_go.GetComponent<Animation>();
        wn_go2 = GameObject.Find("bz_011_trigger");
        wn_an2 = wn_go2.GetComponent<AudioSource>();

        P = 0;
        fired = false;

        hg_go = GameObject.Find("MasterParent");
        recoilAnimation = hg_go.GetComponent<Animation>();

        Vector3 poz = GameObject.Find("MasterParent_drag").transform.position;

		// The spawn offset from MasterParent_drag depends on screen shape. An aspect below 1.5,
		// such as 4:3 at 1.33, uses (-0.1, -1.67). Wider screens, such as 16:9 at 1.78, use
		// (-0.05, -3). Search repeats the same two offsets.
		if (Camera.main.aspect < 1.5)
		{
            GameObject go = Instantiate(bz_011_bulletB, new Vector3(-0.1f+poz.x, -1.67f+poz.y, 0), Quaternion.identity) as GameObject;
            go.transform.parent = GameObject.Find("Bazooka").transform;
            // Setting localScale to 1 after parenting under Bazooka makes the clone's world scale
            // follow Bazooka's scale.
            go.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
		{
            GameObject go = Instantiate(bz_011_bulletB, new Vector3(-0.05f+poz.x, -3f+poz.y, 0), Quaternion.identity) as GameObject;
            go.transform.parent = GameObject.Find("Bazooka").transform;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        GameObject bullet_bz_go = GameObject.Find("txt_bullets_num");
        UnityEngine.UI.Text st2 = bullet_bz_go.GetComponent<UnityEngine.UI.Text>();
        st2.text = "0/1";
    }	

    void OnMouseOver()
    {
        GameObject snd2_go = GameObject.Find("bz_011_trigger");
        Animation snd2_anim = snd2_go.GetComponent<Animation>();

        GameObject bz_go2 = GameObject.Find("bz_011_trigger");
        AudioSource sr2 = bz_go2.GetComponent<AudioSource>();

        // nextFire allows at most one pull every fireRate seconds (0.15 s by default). pressed
        // limits each press to a single pull until OnMouseUp.
        if (Input.GetButton("Fire1") && Time.time > nextFire)
        {
            nextFire = Time.time + fireRate;

            if (pressed == false)
            {                
                pressed = true;

                snd2_anim.Play("bz_trigger_pull_up");
                sr2.PlayOneShot(Locked);

                Pucaj();
            }
        }
    }

    void Pucaj()
    {
        if (opalio_cekaj == true)
            return;

        opalio_cekaj = true;

        // With no loaded grenade, a pull gives only the click that OnMouseOver already played.
        if (bz_bullet.bz_loaded == true)
        {
            if (bz_clicked == false)
            {
                StartCoroutine (WaitAnim());
            }
            else
            {
                //sound
                wn_an2.PlayOneShot(Locked);
            }
        }

        opalio_cekaj = false;
    }

    /// <summary>
    /// Clears bz_loaded at once, so the same grenade cannot start a second WaitAnim. The launch
    /// animation follows the recoil start by 0.16 s.
    /// </summary>
    IEnumerator WaitAnim()
    {
        bz_clicked = true;
        bz_bullet.bz_loaded=false;

        // Rewinding to the start at forward speed makes CrossFade play the recoil from its
        // beginning on every shot.
        recoilAnimation["bazooka_recoil"].normalizedTime = 0;   //rucn play anima s param (ide u nazad vrijedn, pa se vraca)
        recoilAnimation["bazooka_recoil"].speed = 1f;
        recoilAnimation.CrossFade ("bazooka_recoil");

        yield return new WaitForSeconds(0.16f);

        GameObject bzg0_go = GameObject.Find("bz_011_bulletB(Clone)");
        Animation bzg0_an = bzg0_go.GetComponent<Animation>();
        bzg0_an.Play("bz_bullet_launch");

        Eff();

        P++;
        fired = true;

        //sound
        wn_an2.PlayOneShot(GunShot);

        // These coroutines run side by side. Search checks for a grenade at 3.1 s, and
        // Explosion_Sound reaches the explosion clip at 1.3 s.
        StartCoroutine(Search());
        StartCoroutine(Explosion_Sound());
    }

    void Eff()
    {
        Transform p = transform.parent;
        ParticleSystem pe = p.Find("eff_pucaj").GetComponent<ParticleSystem>();
        pe.Play();

        // Any exception thrown by _initScript_globalVar.a_PucajnEfekti is caught and ignored, so
        // the shot continues either way.
        try {_initScript_globalVar.a_PucajnEfekti();} catch(Exception e) {}
    }

    void OnMouseUp()
    {
        pressed = false;

        GameObject bz_go = GameObject.Find("bz_011_trigger");
        Animation gunRel = bz_go.GetComponent<Animation>();

        gunRel.Play("bz_trigger_pull_off");

        // 0/1 is written only after a real shot, not after a click that fired nothing.
        if (bz_clicked == true)
        {
            bz_clicked = false;

            GameObject bullet_bz_go = GameObject.Find("txt_bullets_num");
            UnityEngine.UI.Text st = bullet_bz_go.GetComponent<UnityEngine.UI.Text>();
            st.text = "0/1";
        }
    }

    /// <summary>
    /// Spawns a grenade only if no bz_011_bulletB(Clone) exists after 3.1 s. If the fired one is
    /// still present, nothing is created.
    /// </summary>
    IEnumerator Search()
    {
        yield return new WaitForSeconds(3.1f);

        GameObject player_go = GameObject.Find("bz_011_bulletB(Clone)");

        if (player_go == null)
        {
            Vector3 MPDp = GameObject.Find("MasterParent_drag").transform.position;

            if (Camera.main.aspect < 1.5)
		    {
                GameObject go = Instantiate(bz_011_bulletB, new Vector3(-0.1f+MPDp.x, -1.67f+MPDp.y, 0), Quaternion.identity) as GameObject;
                go.transform.parent = GameObject.Find("Bazooka").transform;
                go.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
		    {
                GameObject go = Instantiate(bz_011_bulletB, new Vector3(-0.05f+MPDp.x, -3f+MPDp.y, 0), Quaternion.identity) as GameObject;
                go.transform.parent = GameObject.Find("Bazooka").transform;
                go.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// Timeline from the start of this coroutine: the Camera child is activated at once and the
    /// grenade's first child at 0.22 s. The Explosion clip, Camera component and particles follow
    /// at 1.3 s. SarzerReklama is called at 2.4 s on a fourth shot, and the camera is disabled 3 s
    /// after the last of these.
    /// </summary>
    IEnumerator Explosion_Sound()
    {
        GameObject bz_go2 = GameObject.Find("bz_011_trigger");
        Transform cm = bz_go2.transform.parent.Find("Camera").GetChild(0).transform;

        cm.gameObject.SetActive(true);

        AudioSource sr2 = bz_go2.GetComponent<AudioSource>();

        yield return new WaitForSeconds(0.22f);

        Transform exp_tran = GameObject.Find("bz_011_bulletB(Clone)").transform.GetChild(0).transform;
        exp_tran.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.08f);

        sr2.PlayOneShot(Explosion);
        Debug.Log("Explosion_Sound !!!");
        bz_go2.transform.parent.Find("Camera").GetComponent<Camera>().enabled = true;
        cm.gameObject.SetActive(true);
        cm.GetComponent<ParticleSystem>().Play();

         // For example, on the fourth shot P is 4, so SarzerReklama is called and counting starts
         // again from 0.
         if (P >= 4)
        {
            yield return new WaitForSeconds(1.1f);
            main_init.SarzerReklama();
            P = 0;            
        }

        yield return new WaitForSeconds(3);
        bz_go2.transform.parent.Find("Camera").GetComponent<Camera>().enabled = false;
    }

}//class

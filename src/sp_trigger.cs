/*
 * Fires the Spas shotgun while Fire1 is held over its trigger. OnMouseOver limits pulls with
 * fireRate and the static pressed flag, and plays the Locked click for each blocking condition. It
 * then calls Pucaj when sp_lock.sp_fire or sp_lock.sp_locked is set. Pucaj fires only when no
 * reload is running, no shot is pending, the magazine is in, the lock is off, a reload has
 * happened and at least one round remains. A shot plays the particles, gunshot and recoil,
 * increments P and decrements spas_bullets. Update starts a Search every frame to respawn a
 * missing sp_010_bullet clone.
 */
using UnityEngine;
using System.Collections;

public class sp_trigger : MonoBehaviour
{
    public Transform Spas;
    public GameObject sp_010_bullet;

    /// <summary>
    /// Set by the first shot. spas_bullets.Update reads it when deciding full_sp.
    /// </summary>
    public static bool sp_shooted = false;
	private float nextFire;
	public float fireRate = 0.15f;
	/// <summary>
	/// Static, so every sp_trigger instance shares it. OnMouseUp clears it.
	/// </summary>
	private static bool pressed;
    /// <summary>
    /// OnEnable resets it. While it is set, Pucaj refuses to fire and OnMouseOver plays Locked.
    /// </summary>
    public static bool sp_clicked = false;
	public AudioClip GunShot;
    public AudioClip Locked;
	private bool opalio_cekaj = false;
    private bool opalio_single_ne_pucaj_vise=false;
    private GameObject hg_go;
    private Animation recoilAnimation;
    /// <summary>
    /// Static shot counter, reset in Start and incremented once per shot.
    /// </summary>
    public static int P;

    void OnEnable()
    {
        sp_clicked = false;
        sp_shooted = false;
        hg_go = GameObject.Find("MasterParent");
        recoilAnimation = hg_go.GetComponent<Animation>();
    }



	void OnMouseOver()
	{

        GameObject  spas_go1  = GameObject.Find("sp_010_trigger");
        AudioSource spas_sr = spas_go1.GetComponent<AudioSource>();

        GameObject sp_tr_go = GameObject.Find("sp_010_trigger");
        Animation  sp_tr_an = sp_tr_go.GetComponent<Animation>();


		if (Input.GetButton("Fire1") && Time.time > nextFire)
		{
			nextFire = Time.time + fireRate;
		    
            if (pressed == false) 
            {
                pressed = true;

                // The checks are independent, so a pull with several blockers plays Locked once
                // for each. For example, a pull with the clip out and 0 rounds gives two clicks in
                // the same frame.
                if (sp_clicked == true)//Far fire not in single mode
                {
                    sp_tr_an.Play("sp_trigger_pull_up");
                    spas_sr.PlayOneShot(Locked);
                }

                if (sp_reload_right_script.reload_part_back_sp == true) //stop if reloading
                {
                    sp_tr_an.Play("sp_trigger_pull_up");
                    spas_sr.PlayOneShot(Locked);
                } 

                if (sp_reload_right_script.sp_OnceReloaded == false)//stop if not reloaded
                {
                    sp_tr_an.Play("sp_trigger_pull_up");
                    spas_sr.PlayOneShot(Locked);
                } 

                if (sp_lock.sp_locked == true )//lock detection
                { 
                    sp_tr_an.Play("sp_trigger_pull_up");
                    spas_sr.PlayOneShot(Locked);
                } 
		
                if (sp_clip_button.sp_clip == false)//detection of full clip
                {
                    sp_tr_an.Play("sp_trigger_pull_up");
                    spas_sr.PlayOneShot(Locked);
                } 
			
                if (spas_bullets.Bullets_SP == 0 )//stop if no bullets
                {                    
                    sp_tr_an.Play("sp_trigger_pull_up");
                    spas_sr.PlayOneShot(Locked);
                } 
            }
            
            // Runs on every throttled pull while held, not only on the first, but the sp_clicked
            // test in Pucaj still allows just one shot.
            if (sp_lock.sp_fire == true || sp_lock.sp_locked == true)
                Pucaj();
        }
    }


    void Pucaj()
    {
		if (opalio_cekaj == true)
			return;

		opalio_cekaj = true;

        GameObject spas_go = GameObject.Find("sp_010_trigger");
        AudioSource spas_sr = spas_go.GetComponent<AudioSource>();

        GameObject sp_tr_go = GameObject.Find("sp_010_trigger");
        Animation  sp_tr_an = sp_tr_go.GetComponent<Animation>();

        // The same blockers as above combined into one condition. Bullets_SP >= 1 means a count of
        // 1 can still fire.
        if (sp_reload_right_script.reload_part_back_sp== false && sp_clicked==false  && (sp_clip_button.sp_clip==true) && (sp_lock.sp_locked == false) && (sp_reload_right_script.sp_OnceReloaded == true) && spas_bullets.Bullets_SP >= 1 )
        {
            sp_tr_an.Play("sp_trigger_pull_up");

		    Transform p = base.transform.parent;
		    ParticleSystem pe = p.Find("eff_pucaj").GetComponent<ParticleSystem>();
		    pe.Play();

		    try {_initScript_globalVar.a_PucajnEfekti();} catch(System.Exception e) {}

			sp_clicked = true;
            spas_bullets.full_sp = false;

            spas_sr.PlayOneShot(GunShot);		    
		    sp_shooted = true;

            // When the count is 1 before the decrement, this shot uses the last round, and
            // BulletSprite is hidden.
            if (spas_bullets.Bullets_SP == 1)
            {
                GameObject render_go = GameObject.Find("BulletSprite");
                SpriteRenderer sprt = render_go.GetComponent<SpriteRenderer>();
                sprt.enabled = false;
            }	

			StartCoroutine(WaitAnim());

			P++;

			GameObject myUIControl = GameObject.Find("spas_gui_bullets");
			spas_bullets spasBullets = (spas_bullets) myUIControl.GetComponent(typeof(spas_bullets));
			// With unlimited ammo the count does not change, but P still grows.
			spasBullets.dec_bulets_spas();

        }//zakljucavanje pucanja

	    opalio_cekaj = false;
    }

	/// <summary>
	/// Plays sp_recoil_back forward at speed 12 for 0.04 s, then from its end backward at speed
	/// -2.9. The return is therefore about four times slower than the kick (12 / 2.9 ≈ 4.1).
	/// </summary>
	IEnumerator WaitAnim()
	{
        recoilAnimation["sp_recoil_back"].normalizedTime= 0; //rucn play anima s param (ide u nazad vrijedn, pa se vraca)
        recoilAnimation["sp_recoil_back"].speed = 12f;
        recoilAnimation.Play("sp_recoil_back");

        yield return new WaitForSeconds(0.04f); 

        recoilAnimation["sp_recoil_back"].normalizedTime= 1; //inicijal value when you do anim code control
        recoilAnimation["sp_recoil_back"].speed = -2.9f;
        recoilAnimation.Play("sp_recoil_back");
	}


	/// <summary>
	/// Clears pressed for the next pull. When reloaded and unlocked, it also clears
	/// sp_reload_right_script.sp_reloaded.
	/// </summary>
	void OnMouseUp()
	{
        pressed = false;

        GameObject spas_go = GameObject.Find("sp_010_trigger");
        Animation  spas_an = spas_go.GetComponent<Animation>();

        spas_an.Play("sp_trigger_pull_off");

        if (sp_reload_right_script.sp_OnceReloaded == true && sp_lock.sp_locked == false)
        {
            spas_an.Play("sp_trigger_pull_off");
            sp_reload_right_script.sp_reloaded = false;                          
        }
    }
    void Start()
    {
        P = 0;
        
        Vector3 poz = GameObject.Find("MasterParent_drag").transform.position;

        // The spawn offset from MasterParent_drag depends on aspect. Below 1.5 it is (-2.96, -1);
        // otherwise it is (-5.26, -1.78). Search repeats the same offsets.
        if (Camera.main.aspect < 1.5)
		{
            GameObject go = Instantiate(sp_010_bullet, new Vector3(-2.96f+poz.x, -1f+poz.y, 0), Quaternion.identity) as GameObject;
            go.transform.parent = GameObject.Find("Spas").transform;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
		{
            GameObject go = Instantiate(sp_010_bullet, new Vector3(-5.26f+poz.x, -1.78f+poz.y, 0), Quaternion.identity) as GameObject;
            go.transform.parent = GameObject.Find("Spas").transform;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }


    /// <summary>
    /// A new Search starts every frame. At 60 frames per second about 54 are waiting at once, so
    /// after the first 0.9 s a missing clone is checked for roughly every frame.
    /// </summary>
    void Update()
    {
            StartCoroutine(Search());
    }


    IEnumerator Search()
    {
        yield return new WaitForSeconds(0.9f);

        GameObject player_go = GameObject.Find("sp_010_bullet(Clone)");
        if (player_go == null)
        {
            Vector3 MPDp = GameObject.Find("MasterParent_drag").transform.position;

            if (Camera.main.aspect < 1.5)
		    {
                GameObject go = Instantiate(sp_010_bullet, new Vector3(-2.96f+MPDp.x, -1f+MPDp.y, 0), Quaternion.identity) as GameObject;
                go.transform.parent = GameObject.Find("Spas").transform;
                go.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
		    {
                GameObject go = Instantiate(sp_010_bullet, new Vector3(-5.26f+MPDp.x, -1.78f+MPDp.y, 0), Quaternion.identity) as GameObject;
                go.transform.parent = GameObject.Find("Spas").transform;
                go.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }
}//class

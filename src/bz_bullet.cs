/*
 * Drives the draggable bazooka grenade. The player drags it with the mouse, and on release it
 * loads only if it is inside a collider tagged cev and nothing is loaded yet. Loading plays an
 * insert animation, then a delayed sound coroutine sets the static granade_loaded and bz_loaded
 * flags that bz_trigger reads before firing. Loading then clears animRun and disables the
 * grenade's BoxCollider. Refusals play the Locked clip and the GranSpawn animation on the object
 * named bz_011_bulletB(Clone). Start resets every static flag, because static fields otherwise
 * keep their last values when the component is created again.
 */
using UnityEngine;

public class bz_bullet : MonoBehaviour
{
	/// <summary>
	/// Set while dragging. UbaciMetak uses it to choose between GranUlazi with the cekajZvuk delay
	/// and GranUlazi2 with cekajZvuk2, then clears it.
	/// </summary>
	bool MousePress;
	Vector2 nekiVector2;
	public static bool animRun = false;
    public static bool granade_loaded = false;
    bool entered = false;
    public static bool prstDole = false;
    public static bool bz_loaded=false;
    public AudioClip Grenade_In;
    public AudioClip Locked;
    public float cekajZvuk;
    public float cekajZvuk2;
	
	/// <summary>
	/// Camera distance for the drag. The grenade is placed 1.5 units nearer, so with the default 20
	/// it sits 18.5 units in front of the camera.
	/// </summary>
	public float distance = 20f;

    private void Start()
    {
        bz_loaded = false;
        animRun = false;
        prstDole = false;
        entered = false;
        granade_loaded = false;
    }

    private void OnMouseDrag()
    {
        MousePress = true;
        Vector3 StartPozition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance-1.5f);
        Vector3 objPosition = Camera.main.ScreenToWorldPoint(StartPozition);
        transform.position = objPosition;
        prstDole = true;
    }

    void OnTriggerEnter(Collider other)
    {
        // Only a collider tagged cev sets entered, but OnTriggerExit clears it when any collider
        // leaves.
        if (other.gameObject.tag == "cev")
            entered = true;
    }

    void OnTriggerExit(Collider other)
    {
        entered = false;
    }

    void DodajMetak()
    {
        prstDole = true;
        
        if (granade_loaded==false)
        {
            UbaciMetak();
        }//gr aloaded
        else
        {
            GameObject gadd1_go = GameObject.Find("bz_011_bulletB(Clone)");
            if (gadd1_go != null)
            {
                AudioSource sr = gadd1_go.GetComponent<AudioSource>();
                sr.PlayOneShot(Locked);
            }
        }
    }//DodajMetak

    /// <summary>
    /// Does nothing while animRun is true, and refuses through NeIdeAnim when a grenade is already
    /// loaded. The text shows 1/1 at once. Clearing bz_trigger.fired stops a re-enabled trigger
    /// from writing 0/1 over it.
    /// </summary>
    void UbaciMetak()
    {
        GameObject gadd_go = GameObject.Find("bz_011_bulletB(Clone)");
        Animation gadd_anim = gadd_go.GetComponent<Animation>();

        GameObject snd_go = GameObject.Find("bz_011_bulletB(Clone)");
        AudioSource snd = snd_go.GetComponent<AudioSource>();
        
        if (animRun == false)
        {
            if (granade_loaded==false)
            {
                if (MousePress == true)
                {
                    gadd_anim.Play("GranUlazi");
                    StartCoroutine(ZvukOdmah());
                }
                else
                {
                    gadd_anim.Play("GranUlazi2");
                    StartCoroutine(ZvukKasni());
                }
                
                // animRun keeps further calls out until Loading clears it 0.35 s later.
                animRun = true;
                MousePress = false;

                GameObject myUIControl = GameObject.Find("txt_bullets_num");
                UnityEngine.UI.Text st = myUIControl.GetComponent<UnityEngine.UI.Text>();
                st.text = "1/1";

                entered = false;
                animRun = true;
                bz_trigger.fired = false;
                StartCoroutine(Loading());    
                
            }//if gr load false
            else
            {
                NeIdeAnim();
            }
        }
    }//UbaciMetak

    /// <summary>
    /// bz_loaded stays false for these cekajZvuk seconds, so the trigger cannot fire until
    /// zvukPatrona runs.
    /// </summary>
    System.Collections.IEnumerator ZvukOdmah()
    {
        yield return new WaitForSeconds(cekajZvuk);

        zvukPatrona();
    }

    System.Collections.IEnumerator ZvukKasni()
    {
        yield return new WaitForSeconds(cekajZvuk2);

        zvukPatrona();
    }

    void PrstGore()
    {
        prstDole = false;
    }

    /// <summary>
    /// Plays the grenade's own AudioSource clip rather than a one-shot, then sets both loaded
    /// flags. bz_trigger.Pucaj checks bz_loaded, and its WaitAnim clears it when the grenade is
    /// fired.
    /// </summary>
    void zvukPatrona()
    {
        GameObject snd_go = GameObject.Find("bz_011_bulletB(Clone)");
        AudioSource snd = snd_go.GetComponent<AudioSource>();
        snd.Play();

        granade_loaded = true;
        Debug.Log("  !!! GRANATA USLA !!! ");

        GameObject myUIControl = GameObject.Find("txt_bullets_num");
        UnityEngine.UI.Text st = myUIControl.GetComponent<UnityEngine.UI.Text>();
        st.text = "1/1";

        bz_loaded=true;
    }

    //TAP!!!
    private void OnMouseUp()
    {
        // A release loads the grenade only when it was dropped inside the cev collider. A drop
        // outside it, or a drop with a grenade already loaded, sends it back through NeIdeAnim.
        if (entered == true)
        {
            if (granade_loaded == false)
            {
                UbaciMetak();
            }
            else
            { 
                NeIdeAnim();
                Debug.Log("\tPATRONA NIJE USLA OnMouseUp   else");
            }
        }
        else
        {
            NeIdeAnim();
        }

        prstDole = false;
    }//OnMouseUp

    /// <summary>
    /// Refusal path. It clears MousePress, so a later load that is not preceded by a drag uses
    /// GranUlazi2.
    /// </summary>
    void NeIdeAnim()
    {
        GameObject gadd1_go = GameObject.Find("bz_011_bulletB(Clone)");
        AudioSource sr = gadd1_go.GetComponent<AudioSource>();
        sr.PlayOneShot(Locked);

        MousePress = false;
        GameObject gadd_go = GameObject.Find("bz_011_bulletB(Clone)");
        Animation gadd_anim = gadd_go.GetComponent<Animation>();
        gadd_anim.Play("GranSpawn");
    }

    /// <summary>
    /// After 0.35 s, marks the grenade as loaded and lets UbaciMetak run again. Disabling the
    /// BoxCollider stops further mouse and trigger events on the loaded grenade.
    /// </summary>
    System.Collections.IEnumerator Loading()
    {
        yield return new WaitForSeconds(0.35f);

        granade_loaded = true;
        animRun = false;

        GameObject gr_go1 = GameObject.Find("bz_011_bulletB(Clone)");
        BoxCollider gr_coll = gr_go1.GetComponent<BoxCollider>();
        gr_coll.enabled = false;
    }

    void UnistiME()
    {
        Destroy(gameObject);
    }
    
}

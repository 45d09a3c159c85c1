/*
 * Tracks the MP7 round count in the static Bullets_MP7 and writes it as count/max, for example
 * 12/30, into the txt_bullets_num text every frame. While the count is 0, Update clears
 * mp_reload.mp_OnceReloaded, and set_bulets_mp7 also clears it when exactly 30 is set.
 * dec_bulets_mp7 stops at 0 and does nothing with unlimited ammo.
 */
using UnityEngine;
using UnityEngine.UI;

public class mp7_bullets : MonoBehaviour 
{
	
	mp7_bullets bullets_mp7;

    public static int Bullets_MP7 = 30;
	public static int max_bullets = 30;
	
	
	public static void inc_bulets_mp7()
	{
		Bullets_MP7++;
	}

    // Use this for initialization
    void Start () 
    {
        GameObject bullet_mp7_go = GameObject.Find("txt_bullets_num");
        if (bullet_mp7_go == null) 
        {
            Debug.LogError("Couldn't find an object with tag 'txt_bullets_num' . ");
        }
        bullets_mp7 = bullet_mp7_go.GetComponent<mp7_bullets>();
        Bullets_MP7 = 0;
    }

    // Update is called once per frame
    void Update()
    {
        GameObject bullet_mp7_go = GameObject.Find("txt_bullets_num");
        Text st = bullet_mp7_go.GetComponent<Text>();
        st.text = Bullets_MP7.ToString() + "/" + max_bullets.ToString();
        
		if (Bullets_MP7 == 0)
        {
			mp_reload.mp_OnceReloaded = false;
        }
	}		 

    public void dec_bulets_mp7()
    {
        if (!main_init._unlimitAmmo)
        {
            Bullets_MP7--;
            if (Bullets_MP7 < 0)
                Bullets_MP7 = 0;
        }
    }

    public void set_bulets_mp7(int i)
    {
        Bullets_MP7 = i;
        // Only exactly max_bullets clears the flag. The 31 that mp_clip_script sets when one round
        // was left does not clear it.
        if (Bullets_MP7 == max_bullets)
        {
            mp_reload.mp_OnceReloaded = false;
        }
    }

}//class

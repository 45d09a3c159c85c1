/*
 * Tracks the Spas round count in the static Bullets_SP and shows it as count/max, such as 5/8, in
 * txt_bullets_num every frame. Update also derives full_sp, which sp_trigger clears on each shot.
 * At 0 it clears sp_reload_right_script.sp_OnceReloaded. The full_sp rules run in order, so the
 * last match wins: at 8, full_sp becomes true unless a reload happened and nothing has been shot,
 * and at 9 it is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class spas_bullets : MonoBehaviour 
{
 
	spas_bullets bullets_sp;

	public static int Bullets_SP= 8;
	public static int max_bullets = 8;
	
    public static bool full_sp = false;
	
	public static void inc_bulets_spas()
	{
		Bullets_SP++;
	}

	// Use this for initialization
	void Start () 
	{
		GameObject bullet_sp_go = GameObject.Find("txt_bullets_num");
		
		if (bullet_sp_go == null) 
		{
			Debug.LogError("Couldn't find an object with tag 'txt_bullets_num' . ");
		}
		bullets_sp = bullet_sp_go.GetComponent<spas_bullets>();
		
		Bullets_SP = 0;
	}
 
    // Update is called once per frame
    void Update()
	{
		GameObject bullet_sp_go = GameObject.Find("txt_bullets_num");
		Text st = bullet_sp_go.GetComponent<Text>();
		st.text = Bullets_SP.ToString() + "/" + max_bullets.ToString();

        if (Bullets_SP == 0)
            sp_reload_right_script.sp_OnceReloaded = false;

        if (Bullets_SP == max_bullets)
            full_sp = true;

        if ((Bullets_SP == max_bullets) && ((sp_reload_right_script.sp_OnceReloaded) == true) && sp_trigger.sp_shooted == false)
            full_sp = false;

        if (Bullets_SP == max_bullets + 1)
            full_sp = true;
}

	
	public void dec_bulets_spas()
	{
		if (!main_init._unlimitAmmo)
        {
            Bullets_SP--;
            // Stops at 0, so decrementing an empty count leaves 0 rather than -1.
            if (Bullets_SP < 0)
                Bullets_SP = 0;
        }
	}
	
	public void set_bulets_spas(int i)
	{
		Bullets_SP = i;
	}

}//class

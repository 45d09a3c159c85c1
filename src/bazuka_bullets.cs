/*
 * Holds the bazooka round count in the static Bullets_BZ. Start resets it to zero, and Update
 * writes it into the txt_bullets_num text every frame. The static inc and the instance dec and set
 * methods change the count. The decrement does nothing while main_init._unlimitAmmo is set and
 * stops at 0.
 */
using UnityEngine;
using UnityEngine.UI;
			 
public class bazuka_bullets : MonoBehaviour 
{
		bazuka_bullets bullets_bz;
		
		public static int Bullets_BZ = 1;
		
		public static void inc_bulets_bz()
		{
			Bullets_BZ++;
		}
		
		// Use this for initialization
		void Start () 
		{
			GameObject bullet_bz_go = GameObject.Find("txt_bullets_num");
			if (bullet_bz_go == null) 
			{
				Debug.LogError("Couldn't find an object with tag 'txt_bullets_num' . ");
			}
			bullets_bz = bullet_bz_go.GetComponent<bazuka_bullets>();
			Bullets_BZ = 0;
		}
		 
		 
		// Update is called once per frame
		void Update()
		{
			GameObject bullet_bz_go = GameObject.Find("txt_bullets_num");
			Text st = bullet_bz_go.GetComponent<Text>();
			st.text = Bullets_BZ.ToString();
		}
		
		public void dec_bulets_bz()
		{
			if (!main_init._unlimitAmmo)
			{
                Bullets_BZ--;
                if (Bullets_BZ < 0)
                    Bullets_BZ = 0;
            }
		}
		
		public void set_bulets_bz(int i)
		{
			Bullets_BZ = i;
		}

}//class

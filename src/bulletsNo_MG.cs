using UnityEngine;

/// <summary>
/// Machine gun ammo count, on the "gui_bullets" object. It is static so the handle and panel
/// scripts share it.
/// </summary>
public class bulletsNo_MG : MonoBehaviour {

	public static int Bullets = 30;
	public static int max_bullets = 30;

	public void dec_bulets() {
		// Unlimited ammo keeps the count; otherwise it stops at 0.
		if (!main_init._unlimitAmmo) {
			Bullets--;
			if (Bullets < 0)
				Bullets = 0;
		}
	}
}

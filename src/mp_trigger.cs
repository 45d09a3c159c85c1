using UnityEngine;

/// <summary>
/// MP7 trigger. Each press fires one round when one is chambered and the count is above 0;
/// otherwise it clicks.
/// </summary>
public class mp_trigger : MonoBehaviour {

	/// <summary>
	/// Shot counter. Start resets it to 0; mp_clip_script reads it for the interstitial.
	/// </summary>
	public static int P;

	public AudioClip GunShot;
	public AudioClip Locked;

	void Start ()
	{
		P = 0;
	}

	void OnMouseDown()
	{
		AudioSource mp_tr_sr = GetComponent<AudioSource>();

		if (mp_reload.mp_OnceReloaded == true && mp7_bullets.Bullets_MP7 > 0)
		{
			GameObject myUIControl = GameObject.Find("mp7_gui_bullets");
			mp7_bullets mp7Bullets = (mp7_bullets) myUIControl.GetComponent(typeof(mp7_bullets));
			mp7Bullets.dec_bulets_mp7();
			P++;
			mp_tr_sr.PlayOneShot(GunShot);
		}
		else
			mp_tr_sr.PlayOneShot(Locked);
	}
}

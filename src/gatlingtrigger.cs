using UnityEngine;

/// <summary>
/// The machine gun's trigger. Each press fires one round when one is chambered, the count is above
/// 0 and the panel is closed; otherwise it clicks.
/// </summary>
public class gatlingtrigger : MonoBehaviour {

	/// <summary>
	/// Shots since the last interstitial. Start resets it to 0.
	/// </summary>
	public static int P;

	public AudioClip GunShot;
	public AudioClip Locked;

	void Start()
	{
		P = 0;
	}

	void OnMouseDown()
	{
		AudioSource trigger_sr = GetComponent<AudioSource>();

		if (gizmo_MG.OnceReloaded && bulletsNo_MG.Bullets > 0 && !PanelUp_MG.panelOpen)
		{
			GameObject guiBullets = GameObject.Find("gui_bullets");
			bulletsNo_MG gui_text = (bulletsNo_MG)guiBullets.GetComponent(typeof(bulletsNo_MG));
			gui_text.dec_bulets();
			P++;
			trigger_sr.PlayOneShot(GunShot);
		}
		else
		{
			trigger_sr.PlayOneShot(Locked);
		}
	}
}

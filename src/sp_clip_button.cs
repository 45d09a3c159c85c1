using UnityEngine;

/// <summary>
/// Each tap toggles the Spas clip between in and out.
/// </summary>
public class sp_clip_button : MonoBehaviour {

	public static bool sp_clip;

	public AudioClip clip_in;
	public AudioClip clip_out;

	void Start ()
	{
		sp_clip = false;
	}

	void OnMouseDown()
	{
		AudioSource sp_clip_sr = GetComponent<AudioSource>();
		GameObject myUIControl = GameObject.Find("spas_gui_bullets");
		spas_bullets spasBullets = (spas_bullets) myUIControl.GetComponent(typeof(spas_bullets));

		if (sp_clip == true)
		{
			sp_clip = false;
			sp_clip_sr.PlayOneShot(clip_out);
			// Removing the clip empties the count, but 1 is kept while a shell is chambered.
			spasBullets.set_bulets_spas(sp_reload_right_script.sp_OnceReloaded ? 1 : 0);
		}
		else
		{
			sp_clip = true;
			sp_clip_sr.PlayOneShot(clip_in);
			// Inserting gives 8 from 0, or 9 from 1.
			if (spas_bullets.Bullets_SP == 0)
				spasBullets.set_bulets_spas(spas_bullets.max_bullets);
			else if (spas_bullets.Bullets_SP == 1)
				spasBullets.set_bulets_spas(spas_bullets.max_bullets + 1);
		}
	}
}

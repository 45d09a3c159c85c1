using UnityEngine;

/// <summary>
/// Each tap toggles the machine gun's clip between in and out.
/// </summary>
public class clip_script_MG : MonoBehaviour {

	public static bool clip;

	public AudioClip clip_in;
	public AudioClip clip_out;

	void Start ()
	{
		clip = false;
	}

	void OnMouseDown()
	{
		AudioSource clip_sr = GetComponent<AudioSource>();

		if (clip == true)
		{
			clip = false;
			clip_sr.PlayOneShot(clip_out);

			// Removing the clip empties the count, but 1 is kept while a round is chambered.
			bulletsNo_MG.Bullets = 0;
			if (gizmo_MG.OnceReloaded == true)
			{
				bulletsNo_MG.Bullets = 1;
			}
		}
		else
		{
			clip = true;
			clip_sr.PlayOneShot(clip_in);

			// Inserting gives max_bullets from 0, or max_bullets + 1 from 1. Any other count is
			// left unchanged.
			if (bulletsNo_MG.Bullets == 0)
			{
				bulletsNo_MG.Bullets = bulletsNo_MG.max_bullets;
			}
			else if (bulletsNo_MG.Bullets == 1)
			{
				bulletsNo_MG.Bullets = bulletsNo_MG.max_bullets + 1;
			}
		}
	}
}

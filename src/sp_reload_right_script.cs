using UnityEngine;

/// <summary>
/// The Spas pump: a press pulls it back, the release pushes it forward and chambers a shell when
/// there are any, which rearms the trigger.
/// </summary>
public class sp_reload_right_script : MonoBehaviour {

	public static bool reload_part_back_sp;
	public static bool sp_OnceReloaded;
	public static bool sp_reloaded;

	void Start ()
	{
		reload_part_back_sp = false;
		sp_OnceReloaded = false;
		sp_reloaded = false;
	}

	void OnMouseDown()
	{
		reload_part_back_sp = true;
	}

	void OnMouseUp()
	{
		reload_part_back_sp = false;
		if (spas_bullets.Bullets_SP > 0)
		{
			sp_OnceReloaded = true;
			sp_reloaded = true;
			sp_trigger.sp_clicked = false;
		}
	}
}

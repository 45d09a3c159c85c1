using UnityEngine;

public class sp_reload_right_script : MonoBehaviour {

	public static bool reload_part_back_sp;
	public static bool sp_OnceReloaded;
	public static bool sp_reloaded;
}

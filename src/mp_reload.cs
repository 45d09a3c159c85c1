using UnityEngine;

public class mp_reload : MonoBehaviour {

	public static bool mp_OnceReloaded;
}

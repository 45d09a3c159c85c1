using UnityEngine;

public class sp_lock : MonoBehaviour {

	public static bool sp_locked;
	public static bool sp_fire;
}

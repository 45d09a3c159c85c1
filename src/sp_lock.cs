using UnityEngine;

/// <summary>
/// The Spas safety: each tap switches between fire and locked, the first tap to fire.
/// </summary>
public class sp_lock : MonoBehaviour {

	public static bool sp_locked;
	public static bool sp_fire;

	void Start ()
	{
		sp_locked = false;
		sp_fire = false;
	}

	void OnMouseDown()
	{
		sp_fire = !sp_fire;
		sp_locked = !sp_fire;
	}
}

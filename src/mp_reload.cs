using UnityEngine;

/// <summary>
/// MP7 charging, on the handle beside mp_handle: each tap chambers a round when there are any.
/// </summary>
public class mp_reload : MonoBehaviour {

	public static bool mp_OnceReloaded;

	void OnMouseUp()
	{
		if (mp7_bullets.Bullets_MP7 > 0)
			mp_OnceReloaded = true;
	}
}

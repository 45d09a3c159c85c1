using UnityEngine;

public class sp_clip_button : MonoBehaviour {

	public static bool sp_clip;
}

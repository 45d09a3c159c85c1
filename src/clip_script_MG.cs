using UnityEngine;

public class clip_script_MG : MonoBehaviour {

	public static bool clip;
}

using UnityEngine;

public class mp_trigger : MonoBehaviour {

	public static int P;
}

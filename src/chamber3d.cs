/*
 * Declares two static flags and no behaviour of its own.
 */
using UnityEngine;

public class chamber3d : MonoBehaviour {

	public static bool prstDole;
	public static bool spinTap;
}

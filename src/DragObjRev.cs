/*
 * Two static flags, animRun and prstDole, shared through the class.
 */
using UnityEngine;

public class DragObjRev : MonoBehaviour {

	public static bool animRun;
	public static bool prstDole;
}

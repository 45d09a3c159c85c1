/*
 * One static flag, animRun, shared through the class, not instances.
 */
using UnityEngine;

public class DragObject : MonoBehaviour {

	public static bool animRun;
}

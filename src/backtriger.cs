using UnityEngine;

/// <summary>
/// The hammer's state, read by trigerscript and gunempty.
/// </summary>
public class backtriger : MonoBehaviour {

	public static bool cock;
	public static bool halfcock;
	public static bool backtrig1;
	public static bool prstDole;
}

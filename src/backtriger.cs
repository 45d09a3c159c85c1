using UnityEngine;

/// <summary>
/// The revolver's hammer, on "Oroz"; trigerscript and gunempty read its state. Each tap steps it:
/// a double-action hammer goes from down to cocked, a single-shot one to half cock first, then to
/// full cock. Cocking turns the cylinder one chamber, as a double-action pull does.
/// </summary>
public class backtriger : MonoBehaviour {

	public static bool cock;
	public static bool halfcock;
	public static bool backtrig1;
	public static bool prstDole;
	public bool SingleShot;

	void OnMouseUp() {
		prstDole = false;
	}

	/// <summary>
	/// prstDole stays true until mouse-up, and trigerscript refuses to fire while it is set.
	/// </summary>
	void OnMouseDown() {
		prstDole = true;
		// A cocked hammer stays cocked; trigerscript uncocks it after each pull.
		if (cock)
			return;
		if (SingleShot && !halfcock) {
			halfcock = true;
			return;
		}
		halfcock = false;
		cock = true;
		backtrig1 = true;
		// The double-action cylinder turns only when closed.
		if (SingleShot || !lockSC.locktrig) {
			if (guncontrol.metakid <= 60)
				guncontrol.metakid = 60 * guncontrol.bulletnumber;
			else
				guncontrol.metakid = guncontrol.metakid - 60;
		}
	}
}

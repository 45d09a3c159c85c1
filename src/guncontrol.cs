using UnityEngine;

/// <summary>
/// The revolver's controller, on the "skripta" object. The other revolver scripts talk to it
/// through these statics: chambers are 1..6, with state 0 empty, 1 live and 2 spent.
/// </summary>
public class guncontrol : MonoBehaviour {

	public static int bulletnumber = 6;
	public static int metakid;
	public static int metakint;
	public static int bullet1State, bullet2State, bullet3State, bullet4State, bullet5State, bullet6State;
	public static bool metakplustrig;
	public static bool metakminustrig;
	public static bool moontrig;
	public static bool fireend;
	public static bool emptytrig;
	public static bool trigger;
	public static int NoOfShots;
	public static bool helpAnimRun;
	public bool SingleShot;

	void Update () {
		// A tap of metakload loads one round.
		if (metakplustrig) {
			metakint = metakint + 1;
			metakplustrig = false;
		}

		// Chambers 1..metakint hold a cartridge, so the writes of moon and gunempty to metakint show
		// here; the rest are empty.
		for (int i = 1; i <= 6; i++) {
			int state = GetState(i);
			if (i <= metakint) {
				if (state == 0)
					SetState(i, 1);
			}
			else
				SetState(i, 0);
		}

		// The trigger fires the chamber under the hammer: 30 is chamber 2, 330 chamber 1. Only with
		// the cylinder closed, and on a single-shot gun only when the hammer was cocked (backtrig1,
		// which trigerscript clears after the flag).
		if (metakminustrig) {
			int chamber = ((metakid + 30) / 60) % bulletnumber + 1;
			if (!lockSC.locktrig && (!SingleShot || backtriger.backtrig1) && GetState(chamber) == 1) {
				SetState(chamber, 2);
				NoOfShots = NoOfShots + 1;
				fireend = true;
			}
			metakminustrig = false;
		}
	}

	/// <summary>
	/// The hammer-position hint, shown under EmptObj the way lockSC shows its eject hint.
	/// </summary>
	void PozHelp() {
		Transform player = GameObject.Find("EmptObj").transform;
		GameObject go = (GameObject)Instantiate(Resources.Load("HelpPoz"), player.transform.localPosition, Quaternion.identity);
		go.transform.parent = player;
	}

	static int GetState(int chamber) {
		switch (chamber) {
			case 1: return bullet1State;
			case 2: return bullet2State;
			case 3: return bullet3State;
			case 4: return bullet4State;
			case 5: return bullet5State;
			default: return bullet6State;
		}
	}

	static void SetState(int chamber, int state) {
		switch (chamber) {
			case 1: bullet1State = state; break;
			case 2: bullet2State = state; break;
			case 3: bullet3State = state; break;
			case 4: bullet4State = state; break;
			case 5: bullet5State = state; break;
			default: bullet6State = state; break;
		}
	}
}

using UnityEngine;

public class gatlingtrigger : MonoBehaviour {

	/// <summary>
	/// Shots since the last interstitial.
	/// </summary>
	public static int P;
}

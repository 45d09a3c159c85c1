using UnityEngine;

/// <summary>
/// Options shared by the weapon scenes, on the "_init" object.
/// </summary>
public class main_init : MonoBehaviour {

	public static bool _unlimitAmmo;
	public static bool[] checkKontrole_b = new bool[11];

	/// <summary>
	/// Shows an interstitial through the Android activity. Static, so it serves both direct calls
	/// and the SarzerReklama message sent to "_init".
	/// </summary>
	public static void SarzerReklama() {
		if (!Application.isEditor) {
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
					obj_Activity.Call("Galdetia_Reklame_Set1", string.Empty);
				}
			}
		}
	}
}

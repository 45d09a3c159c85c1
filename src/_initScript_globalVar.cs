using UnityEngine;

public class _initScript_globalVar : MonoBehaviour {

	/// <summary>
	/// The shot's device effect: a vibration through the Android activity.
	/// </summary>
	public static void a_PucajnEfekti() {
		if (!Application.isEditor) {
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
					obj_Activity.Call("Vibrate", string.Empty);
				}
			}
		}
	}
}

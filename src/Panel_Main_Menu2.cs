using UnityEngine;

/// <summary>
/// Sits with UIScript on the weapon browser.
/// </summary>
public class Panel_Main_Menu2 : MonoBehaviour {

	/// <summary>
	/// Unlocks the weapon the browser shows, after its unlock video: the "lock" tag keeps it
	/// pressable and hides the upgrade prompt, as UIScript does for such weapons.
	/// </summary>
	public void Unlock() {
		UIScript ui = GetComponent<UIScript>();
		GameObject weapon = ui.weapons[PlayerPrefs.GetInt("lastLookedWeapon")];
		weapon.tag = "lock";
		weapon.GetComponent<UnityEngine.UI.Button>().interactable = true;
		ui.goPro.SetActive(false);
	}

	/// <summary>
	/// Asks the device for the unlock video; its reply (GameModeSelection.IzAS_OdgledaoVideo)
	/// then calls Unlock.
	/// </summary>
	public void WatchUnlockVideo() {
		GameModeSelection.unlockWeapon = true;
		GameModeSelection.PrikaziRewardVideo();
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A localised label. Its text as first set is the msgid; each enable shows that msgid's text in
/// the loaded language.
/// </summary>
public class tx_LOC : MonoBehaviour {

	private string msgid;

	void OnEnable() {
		Text label = GetComponent<Text>();
		if (msgid == null)
			msgid = label.text;
		label.text = TextManager.GetText(msgid);
	}
}

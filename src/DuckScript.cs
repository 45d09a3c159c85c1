/*
 * Gives each duck random hit points that set its size and score value, then shrinks it. ReduceHP
 * scores the hit, spawns particles and deactivates the duck for reuse.
 */
using UnityEngine;
using System.Collections;

public class DuckScript : MonoBehaviour {

	int HP;
	int value;
	bool scaleDown;
	GameObject particles;

	void OnEnable () {
		// The integer maximum is exclusive, so HP is 1, 2 or 3; fewer points mean a bigger duck.
		HP = Random.Range (1, 4);
		if (HP == 1) {
			transform.localScale = new Vector2 (3, 3);
		} else if (HP == 2) {
			transform.localScale = new Vector2 (2.5f, 2.5f);
		} else {
			transform.localScale = new Vector2 (2f, 2f);
		}
		value = HP;

		for (int i = 0; i < transform.childCount; i++) {
			// Destroy takes effect at frame end, so the loop still sees every child.
			Destroy (transform.GetChild (i).gameObject);
		}
		StartCoroutine (ScaleDown ());
	}

	void ReduceHP () {
		LevelManagerScript.Instance.ChangeComboAndScore (1, value);
		particles = Instantiate (LevelManagerScript.Instance.particles, transform.position, Quaternion.identity) as GameObject;
		// Only the particle clone is destroyed; the duck is just deactivated, which also stops
		// ScaleDown.
		Destroy (particles, 1.2f);
		gameObject.SetActive(false);
	}

	IEnumerator ScaleDown () {
		scaleDown = true;
		yield return new WaitForSeconds (0.25f);
		// Nothing here clears the flag, so shrinking toward 1.25 lasts until the duck is disabled.
		while (scaleDown) {
			transform.localScale = Vector2.Lerp (transform.localScale, new Vector2 (1.25f, 1.25f), 0.75f * Time.deltaTime);
			yield return null;
		}
	}
}

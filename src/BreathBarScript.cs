/*
 * Shakes an aim transform by a random offset and eases it there for up to two seconds per shake.
 * OnEnable picks the transform and, from the gun's tag, the shake range; MoveAim starts a shake
 * unless the gun is reloading, and StopCoroutine halts every running shake.
 */
using UnityEngine;
using System.Collections;

public class BreathBarScript : MonoBehaviour {

	Transform aimTransform;
	Vector2 nextPos;
	bool shouldMove;
	float timeToMove;
	float minMove;
	float maxMove;

	void OnEnable () {
		if (LevelManagerScript.Instance.aim.activeSelf) {
			aimTransform = LevelManagerScript.Instance.aimPos;
		} else {
			aimTransform = LevelManagerScript.Instance.gun.transform;
		}
		aimTransform = LevelManagerScript.Instance.gun.transform;
		// Sniper-tagged guns shake within ±0.25 units per axis, all others within ±0.75.
		if (LevelManagerScript.Instance.gun.tag == "Sniper") {
			minMove = -0.25f;
			maxMove = 0.25f;
		} else {
			minMove = -0.75f;
			maxMove = 0.75f;
		}
	}

	void MoveAim () {
		if (!LevelManagerScript.Instance.gunScript.reloading) {
			// A shake still running reads this same timer, so resetting it also gives that shake a
			// fresh two seconds.
			timeToMove = 0;
			StartCoroutine (_MoveAim ());
		}
	}

	IEnumerator _MoveAim () {
		nextPos = new Vector2 (aimTransform.position.x + Random.Range (minMove, maxMove), aimTransform.position.y + Random.Range (minMove, maxMove));
		while (timeToMove < 2) {
			timeToMove += Time.deltaTime;
			// At 60 fps the factor is about 0.0033 of the remaining gap per frame, so two seconds
			// cover only about a third of the offset.
			aimTransform.position = Vector2.Lerp (aimTransform.position, nextPos, 0.2f * Time.deltaTime);
			if (aimTransform.position.x == nextPos.x) {
				timeToMove = 2;
			}
			yield return null;
		}
	}

	void StopCoroutine () {
		StopAllCoroutines ();
	}
}

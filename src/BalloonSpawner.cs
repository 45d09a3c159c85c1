using UnityEngine;
using System.Collections;

/// <summary>
/// Reuses a pool of balloons, placing the next at a random spawn point every spawnTime seconds.
/// </summary>
public class BalloonSpawner : MonoBehaviour {

	public GameObject[] balloons;
	public Transform[] spawnPoints;
	[Range(1,10)]
	public float spawnTime = 2f;
	int balloonCtrl;

	public void SpawnBalloons () {
		StartCoroutine (_SpawnBalloons ());
	}

	IEnumerator _SpawnBalloons () {
		while (true) {
			// Turning the balloon off and on again reruns its OnEnable, which resets it.
			balloons[balloonCtrl].SetActive(false);
			balloons[balloonCtrl].SetActive(true);
			balloons[balloonCtrl].transform.position = spawnPoints[Random.Range (0, spawnPoints.Length)].position;
			balloonCtrl++;
			if (balloonCtrl == balloons.Length) {
				balloonCtrl = 0;
			}
			yield return new WaitForSeconds (spawnTime);
		}
	}
}

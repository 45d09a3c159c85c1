using UnityEngine;
using System.Collections;

/// <summary>
/// Reuses a pool of zombies, placing the next at a random spawn point every spawnTime seconds.
/// </summary>
public class ZombieSpawner : MonoBehaviour {

	public GameObject[] zombies;
	public Transform[] spawnPoints;
	[Range(1,10)]
	public float spawnTime = 3f;
	int zombieCtrl;

	public void SpawnZombies () {
		StartCoroutine (_SpawnZombies ());
	}

	IEnumerator _SpawnZombies () {
		while (true) {
			zombies[zombieCtrl].SetActive(false);
			zombies[zombieCtrl].SetActive(true);
			zombies[zombieCtrl].transform.position = spawnPoints[Random.Range (0, spawnPoints.Length)].position;
			zombieCtrl++;
			if (zombieCtrl == zombies.Length) {
				zombieCtrl = 0;
			}
			yield return new WaitForSeconds (spawnTime);
		}
	}
}

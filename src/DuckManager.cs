/*
 * Spawns ducks endlessly, one every spawnTime seconds, cycling a pooled array and launching each
 * from a random spawn point. Each GenerateDucks call starts another loop sharing the same indices.
 */
using UnityEngine;
using System.Collections;

public class DuckManager : MonoBehaviour {

	public Transform[] duckPos;
	int duckPosLength;
	int duckPosCtrl;
	public GameObject[] ducks;
	int ducksLength;
	int duckCtl;
	[Range(1,10)]
	public float spawnTime;

	void OnEnable () {
		// Lengths are cached on enable, so arrays resized later are not seen.
		duckPosLength = duckPos.Length;
		ducksLength = ducks.Length;
	}

	public void GenerateDucks () {
		StartCoroutine (_GenerateDucks ());
	}

	IEnumerator _GenerateDucks () {
		while (true) {

			duckPosCtrl = Random.Range (0, duckPosLength);

			// Toggling off then on reruns the duck's OnEnable, resetting a duck still in flight.
			ducks[duckCtl].SetActive(false);
			ducks[duckCtl].SetActive(true);
			ducks[duckCtl].transform.position = duckPos[duckPosCtrl].position;
			// The impulse points from the spawn point to its first child, scaled by 0.3 to 0.6; a
			// child 10 units away gives strength 3 to 6.
			ducks[duckCtl].GetComponent<Rigidbody2D>().AddForce((duckPos[duckPosCtrl].GetChild(0).position -  duckPos[duckPosCtrl].position) * Random.Range(0.3f, 0.6f),ForceMode2D.Impulse);
			duckCtl++;
			if (duckCtl == ducksLength) {
				duckCtl = 0;
			}
			yield return new WaitForSeconds (spawnTime);
		}
	}
}

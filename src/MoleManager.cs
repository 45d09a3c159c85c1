using UnityEngine;
using System.Collections;

/// <summary>
/// Pops up a random mole from the pool every spawnTime seconds; a mole that is already up stays
/// as it is.
/// </summary>
public class MoleManager : MonoBehaviour {

	public GameObject[] moles;
	public float spawnTime = 1.5f;

	public void GenerateMoles () {
		StartCoroutine (_GenerateMoles ());
	}

	IEnumerator _GenerateMoles () {
		while (true) {
			int moleCtrl = Random.Range (0, moles.Length);
			if (!moles[moleCtrl].activeSelf) {
				moles[moleCtrl].SetActive(true);
			}
			yield return new WaitForSeconds (spawnTime);
		}
	}
}

/*
 * Recycles a pool of cloud objects, sending one across the sky per GenerateCloud call while the
 * counter allows. ClearSkies hides every cloud, parks it at the left anchor and resets the counter
 * and slot index.
 */
using UnityEngine;

public class CloudManagerScript : MonoBehaviour {

	int cloudCtrl;
	public Color bridgeColor;
	public Color roadColor;
	public Color desertColor;
	public Sprite[] cloudSprites;
	public GameObject[] clouds;
	public GameObject leftPosition;
	public GameObject rightPosition;
	[HideInInspector]
	public int activeClouds;

	public void GenerateCloud () {
		// Counter values 0 to 2 admit a cloud, so at most three are counted at once.
		if (activeClouds <= 2) {
			activeClouds++;
			// The index wraps after 4, so only the first four array entries are cycled whatever
			// the array length.
			if (cloudCtrl >= 4) {
				cloudCtrl = 0;
			}

			// A cloud still flying in this slot is sent off again below, so its count is given back.
			if (clouds[cloudCtrl].activeSelf) {
				activeClouds--;
			}
			clouds[cloudCtrl].SetActive(true);
			// Coroutines still running on the reused cloud are stopped before its bounds are set
			// and Move is called.
			clouds[cloudCtrl].GetComponent<CloudsScript>().StopAllCoroutines();
			clouds[cloudCtrl].GetComponent<CloudsScript>().leftPosition = leftPosition.transform;
			clouds[cloudCtrl].GetComponent<CloudsScript>().rightPosition = rightPosition.transform;
			clouds[cloudCtrl].GetComponent<CloudsScript>().Move();

			cloudCtrl++;
		}
	}

	public void ClearSkies () {
		for (int i = 0; i < clouds.Length; i++) {
			clouds[i].SetActive(false);
			clouds[i].transform.position = leftPosition.transform.position;
		}
		activeClouds = 0;
		cloudCtrl = 0;
	}
}

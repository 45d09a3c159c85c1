/*
 * Groups one level's tuning values so Unity can serialize and edit them together.
 */
using UnityEngine;

[System.Serializable]
public struct PrecisionLevel
{

	public int targetDistance;
	public int numberOfAmmo;
	public float reqScore;
	public float breathMultiplier;
	public bool useTimer;
	public int time;
	
	
	
	
}

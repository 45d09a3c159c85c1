/*
 * Every spawnTime seconds, launches the next target of a fixed pool from this object's position
 * toward its first child's position, cycling through the pool in order.
 */
using UnityEngine;
using System.Collections;

public class LinearTargetControl : MonoBehaviour {

    public GameObject[] targets;
    [Range(1, 10)]
    public float targetMoveSpeed=3f;
    [Range(1, 10)]
    public float spawnTime=3f;
    private Vector2 moveToPos;
    
    private int targetControl;
    private int targetsLength;


    void OnEnable()
    {
        moveToPos = transform.GetChild(0).position;
        targetsLength = targets.Length;
    }


    public void SpawnTargets()
    {
        StartCoroutine(_SpawnTargets());
    }

    IEnumerator _SpawnTargets()
    {
        while (true)
        {
            // Turning the target off before on forces OnEnable to run again, rerolling its points
            // and stopping any move still running.
            targets[targetControl].SetActive(false);
            targets[targetControl].SetActive(true);
            targets[targetControl].transform.position = transform.position;
            targets[targetControl].GetComponent<LinearTarget>().Move(moveToPos, targetMoveSpeed);
            // Wraps round: with three targets the order is 0, 1, 2, 0.
            targetControl++;
            if (targetControl == targetsLength)
            {
                targetControl = 0;
            }
            yield return new WaitForSeconds(spawnTime);

        }
    }
}

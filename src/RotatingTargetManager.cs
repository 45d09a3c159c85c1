/*
 * Raises random targets from a pool every spawnTime seconds while activeTargets is 3 or less;
 * RotatingTargetScript lowers the count when a target goes down. If the pick is already up, the
 * loop ends and ActivateTarget makes one retry, then restarts the loop.
 */
using UnityEngine;
using System.Collections;

public class RotatingTargetManager : MonoBehaviour {

    public GameObject[] targets;

    [Range(1,5)]
    public int maxTargets;

    [HideInInspector]
    public int activeTargets;

    private int targetControl;

    private int targetsLength;

    public float spawnTime = 2f;

    public void GenerateTargets()
    {
        activeTargets = 0;

        targetsLength = targets.Length;

        StartCoroutine(_GenerateTargets());
    }

    IEnumerator _GenerateTargets()
    {
        while (true)
        {
            if (activeTargets <= 3)
            {
                // The count rises before the pick; ActivateTarget gives it back if its retry also
                // lands on a target that is already up.
                activeTargets++;

                targetControl = Random.Range(0, targetsLength);

                if (targets[targetControl].activeSelf)
                {
                    yield return new WaitForSeconds(0.5f);

                    StartCoroutine(ActivateTarget());

                    // Leaving the loop ends this coroutine; ActivateTarget starts a fresh one
                    // after its own wait, so only one spawning loop runs.
                    break;
                }

                else
                {
                    targets[targetControl].SetActive(true);
                }

            }






            yield return new WaitForSeconds(spawnTime);
        }
    }

    IEnumerator ActivateTarget()
    {
       // A busy second pick returns the slot counted before the first pick.
       targetControl = Random.Range(0, targetsLength);

        if (targets[targetControl].activeSelf)
        {
            activeTargets--;
        }

        else
        {
            targets[targetControl].SetActive(true);
        }

        yield return new WaitForSeconds(spawnTime);

        StartCoroutine(_GenerateTargets());
    }

}

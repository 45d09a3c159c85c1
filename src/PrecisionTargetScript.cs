/*
 * Sweeps the target left and right forever between world x of minus and plus twice its x scale,
 * with two coroutines that each start the other when they reach their edge.
 */
using UnityEngine;
using System.Collections;

public class PrecisionTargetScript : MonoBehaviour {

    private float leftX;
    private float rightX;
    private float moveSpeed;

	public void CalculateBounds()
    {
        // Speed is half the edge distance, so a full edge-to-edge sweep takes 4 seconds at any
        // scale; scale 1.5 gives edges at ±3 and 1.5 units per second.
        rightX = transform.localScale.x * 2f;

        leftX = -rightX;

        // Speed in units per second, scaled by each frame's time.
        moveSpeed = rightX / 2f;

        StartCoroutine(MoveTargetToLeft());
	}

    IEnumerator MoveTargetToLeft()
    {
        while (transform.position.x > leftX)
        {
            // Each step also pins z to 1.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(leftX, transform.position.y, 1f), moveSpeed * Time.deltaTime);
            yield return null;
        }

        StartCoroutine(MoveTargetToRight());


    }

    IEnumerator MoveTargetToRight()
    {
 
        while (transform.position.x < rightX)
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(rightX, transform.position.y, 1f), moveSpeed * Time.deltaTime);
            yield return null;
        }

        StartCoroutine(MoveTargetToLeft());


    }


}

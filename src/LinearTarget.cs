/*
 * Pooled target: on enable it rolls 1 to 3 hit points that set its color and size, Move glides it
 * toward a point, and each ReduceHP call removes a point until, at zero, it hides itself, scores
 * its starting points and leaves particles.
 */
using UnityEngine;
using System.Collections;

public class LinearTarget : MonoBehaviour {



    private int HP;

    private int value;

    private GameObject particles;

    void OnEnable()
    {
		// Integer Random.Range excludes the upper bound, so HP is 1, 2 or 3; more points mean a
		// smaller, redder target.
		HP = Random.Range (1, 4);

		if (HP == 1)
        {
            GetComponent<SpriteRenderer>().color = Color.yellow;
            transform.localScale = new Vector2(3f, 3f);

        }

        else if(HP == 2)
        {
            GetComponent<SpriteRenderer>().color = Color.magenta;
            transform
                .localScale = new Vector2(2f, 2f);

        }

        else
        {
            GetComponent<SpriteRenderer>().color = Color.red;
            transform
                .localScale = new Vector2(1.5f, 1.5f);

        }

        value = HP;

        // Destroy waits until the end of the frame, so childCount stays fixed while the loop
        // clears what the last use left attached.
        for (int i = 0; i < transform.childCount; i++)
        {

            Destroy(transform.GetChild(i).gameObject);
        }


    }

    void ReduceHP()
    {
        HP--;

        if (HP == 2)
        {
            GetComponent<SpriteRenderer>().color = Color.magenta;
            

        }

        else if (HP == 1)
        {
			GetComponent<SpriteRenderer>().color = Color.yellow;
        }

        else if (HP == 0)
        {
            // Deactivating also stops this object's coroutines, so any movement still running ends
            // here.
            gameObject.SetActive(false);
            LevelManagerScript.Instance.ChangeComboAndScore(1, value);


          particles=  Instantiate(LevelManagerScript.Instance.particles, transform.position, Quaternion.identity) as GameObject;
            Destroy(particles, 1.2f);
            

        }
    }

    public void Move(Vector2 pos, float speed)
    {
        StartCoroutine(_Move(pos, speed));
    }
    IEnumerator _Move(Vector2 pos, float speed)
    {
        // Stops when x matches exactly; MoveTowards returns the target itself on the last step, so
        // the match is reached.
        while (transform.position.x != pos.x)
        {
            transform.position = Vector2.MoveTowards(transform.position, pos, speed * Time.deltaTime);
            yield return null;
        }
    }

}

/*
 * Pop-up target whose parent's Animator raises and lowers it: on enable it rolls 1 to 3 hit points
 * that set color and size, and a 4 to 7 second lifetime. Destroying it scores its starting points,
 * while a timeout drops it unscored; both paths play GoDown, decrement RotatingTargetManager's
 * active count and deactivate the parent 0.75 seconds later.
 */
using UnityEngine;
using System.Collections;

public class RotatingTargetScript : MonoBehaviour {

    private int HP;

    private int value;

    private float randomTimeBeforeDeactivation;

    private GameObject particles;

    private Coroutine randomDrop;

    void OnEnable()
    {

        // Float Random.Range includes both ends, unlike the integer roll below, which gives 1, 2
        // or 3.
        randomTimeBeforeDeactivation = Random.Range(4f, 7f);

        HP = Random.Range(1, 4);

        if (HP == 1)
        {
            GetComponent<SpriteRenderer>().color = Color.yellow;

            transform
                .localScale = new Vector2(1.4f, 1.4f);


        }

        else if (HP == 2)
        {
            GetComponent<SpriteRenderer>().color = Color.magenta;

            transform
                .localScale = new Vector2(1.2f, 1.2f);


        }

        else
        {
            GetComponent<SpriteRenderer>().color = Color.red;

            transform
                .localScale = new Vector2(1f, 1f);


        }

        value = HP;

        for (int i = 0; i < transform.childCount; i++)
        {

            Destroy(transform.GetChild(i).gameObject);
        }

        // The handle is kept so a kill can stop this timeout and not count the target down twice.
        randomDrop = StartCoroutine(RandomDeactivation());
    }

    void ReduceHP()
    {
        // Below zero no branch matches, so hits during the 0.75 second drop do nothing.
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
            LevelManagerScript.Instance.ChangeComboAndScore(1, value);

            particles = Instantiate(LevelManagerScript.Instance.particles, transform.position, Quaternion.identity) as GameObject;
            Destroy(particles, 1.2f);


            LevelManagerScript.Instance.gameObject.GetComponent<RotatingTargetManager>().activeTargets--; //control for only 3 renders

            // Normalized time 0 restarts the clip from its first frame even if it is playing.
            transform.parent.GetComponent<Animator>().Play("GoDown", 0, 0f);

            StartCoroutine(DeactiateTarget());
           

        }

              

    }

    IEnumerator DeactiateTarget()
    {
        // Stopped before the wait, so a random timeout during the drop frees no second slot.
        StopCoroutine(randomDrop);

        yield return new WaitForSeconds(0.75f);

        // Deactivating the parent also disables this object, so the next activation reruns
        // OnEnable.
        transform.parent.gameObject.SetActive(false);

        

       
    }

    IEnumerator RandomDeactivation()
    {
        yield return new WaitForSeconds(randomTimeBeforeDeactivation);


        transform.parent.GetComponent<Animator>().Play("GoDown", 0, 0f);

        LevelManagerScript.Instance
               .gameObject.GetComponent<RotatingTargetManager>().activeTargets--; //control for only 3 renders


        StopCoroutine(DeactiateTarget());

        StartCoroutine(DeactiateTarget());

        

    }


}

/*
 * Toggles the MP7 stock on each mouse release. The gunstock flag starts false, so the first
 * release plays mp_gunstock_closed with stockIn and a shake, and the next plays mp_gunstock_open
 * with stockOut. Shake sets shakeRotate.rotate to -1 after 0.07 s and back to 0 another 0.13 s
 * later.
 */
using UnityEngine;
using System.Collections;

public class mp_gunstock : MonoBehaviour
{

    /// <summary>
    /// Per-instance state that Start resets, unlike the static flags used by the magazine and
    /// triggers.
    /// </summary>
    bool gunstock;
    public AudioClip stockIn;
    public AudioClip stockOut;

    void Start()
    {
        gunstock = false;
    }

    void OnMouseUp()
    {
        GameObject mp_012_gunstock_go = GameObject.Find("mp_012_gunstock");
        Animation mp_012_gunstock_an = mp_012_gunstock_go.GetComponent<Animation>();
        GameObject mp_go=GameObject.Find("mp_012_gunstock");
        AudioSource mp_sr = mp_go.GetComponent<AudioSource>();

        if (gunstock == true)
        {
            gunstock = false;
            mp_012_gunstock_an.Play("mp_gunstock_open");
            mp_sr.PlayOneShot(stockOut);
        }//gunstock
        else if (gunstock == false)
        {
            gunstock = true;
            mp_012_gunstock_an.Play("mp_gunstock_closed");
            mp_sr.PlayOneShot(stockIn);
            StartCoroutine(Shake());
        }//gunstock
    }
    System.Collections.IEnumerator Shake()
    {
        yield return new WaitForSeconds(0.07f);
        shakeRotate.rotateFloat = 0.09f;
        shakeRotate.rotate = -1f;
        yield return new WaitForSeconds(0.13f);
        shakeRotate.rotateFloat = 0.2f;
        shakeRotate.rotate = 0;
    }
}//class

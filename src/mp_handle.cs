/*
 * Toggles the MP7 handle on each mouse release between mp_handle_closed and mp_handle_open,
 * playing the same cock clip both ways. handle_up starts false, so the first release plays the
 * closed animation.
 */
using UnityEngine;

public class mp_handle : MonoBehaviour
{
    bool handle_up;
    public AudioClip cock;

    void OnMouseUp()
    {
        GameObject mp_012_handle_go = GameObject.Find("mp_012_handle");
        Animation mp_012_handle_an = mp_012_handle_go.GetComponent<Animation>();
        GameObject snd_go = GameObject.Find("mp_012_handle");
        AudioSource snd = snd_go.GetComponent<AudioSource>();

        if (handle_up == true)
        {
            handle_up = false;
            mp_012_handle_an.Play("mp_handle_open");
            snd.PlayOneShot(cock);
        }//up
        else if (handle_up == false)
        {
            handle_up = true;
            mp_012_handle_an.Play("mp_handle_closed");
            snd.PlayOneShot(cock);
        }//up
    }
    void Start()
    {
        handle_up = false;
    }
    void Update()
    {

    }

}//class

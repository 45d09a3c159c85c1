/*
 * Turns this object about its z axis toward the shared static angle rotate each frame, blending
 * with Slerp. The slowMotion and mirror flags come from main_init.checkKontrole_b only in Start,
 * and only if "_init" exists then.
 */
using UnityEngine;

public class shakeRotate : MonoBehaviour {
    public static float rotate ;
    /// <summary>
    /// Fraction of the remaining gap closed per frame: from 0 toward 20 degrees gives 10, 15, 17.5.
    /// </summary>
    public static float rotateFloat = 0.5f;
    public static bool slowMotion;
    bool mirror;
    float tmp;
    private GameObject init;


    // Use this for initialization
    void Start() {
        this.init = GameObject.Find("_init");
        if (this.init != null) {
            shakeRotate.slowMotion = main_init.checkKontrole_b[2];
            this.mirror = main_init.checkKontrole_b[3];
        }
    }
	
	// Update is called once per frame
	void Update () {

        if (this.init == null) { this.init = GameObject.Find("_init"); return; }

        if (!slowMotion)
        {
            if (!this.mirror)
            {
                Quaternion q = Quaternion.AngleAxis(shakeRotate.rotate, Vector3.forward);
                transform.rotation = Quaternion.Slerp(transform.rotation, q, shakeRotate.rotateFloat);
            } else {
                // Using the back axis turns the same angle the opposite way.
                Quaternion q1 = Quaternion.AngleAxis(shakeRotate.rotate, Vector3.back);
                transform.rotation = Quaternion.Slerp(transform.rotation, q1, shakeRotate.rotateFloat);
            }
        }

        if (slowMotion)
        {
            Quaternion q2 = Quaternion.AngleAxis(shakeRotate.rotate, Vector3.forward);
            // Slow motion ignores mirror and closes only 4% per frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, q2, 0.04f);
        }
    }






}

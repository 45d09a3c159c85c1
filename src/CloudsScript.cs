/*
 * Moves one cloud sprite across the screen between two anchor transforms, growing or shrinking it
 * on the way, then retires it and has its parent manager spawn more. Awake caches the parent's
 * CloudManagerScript, so a cloud must sit under that manager. Move picks colour, sprite, scale and
 * start side, then starts the MoveClouds coroutine. The anchors must be assigned before Move runs,
 * because the coroutine reads both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudsScript : MonoBehaviour {

    [HideInInspector]
    public Transform leftPosition, rightPosition;
    [HideInInspector]
    public Color myColor;

    private CloudManagerScript manager;
    private float tmpScale;
    private int sideControl;

    void Awake() {

        manager = this.transform.parent.GetComponent<CloudManagerScript>();
    }

    /// <summary>
    /// Colour depends on the level ID: below 10 uses bridgeColor, 10 to 19 uses roadColor, and 20
    /// or more uses desertColor. For example, an ID of 15 gives roadColor.
    /// </summary>
    public void Move() {

        //Color
        if (LevelManagerScript.Instance.precisionLevelID < 10) {
            myColor = manager.bridgeColor;
        }
        else if(LevelManagerScript.Instance.precisionLevelID >= 10 && LevelManagerScript.Instance.precisionLevelID < 20) {
            myColor = this.transform.parent.GetComponent<CloudManagerScript>().roadColor;
        }
        else {
            myColor = this.transform.parent.GetComponent<CloudManagerScript>().desertColor;
        }
        this.GetComponent<SpriteRenderer>().color = myColor;

        //Sprite
        this.GetComponent<SpriteRenderer>().sprite = manager.cloudSprites[Random.Range(0, 3)];

        //Scale
        tmpScale = Random.Range(1f, 1.5f);
        // tmpScale is kept because a right-to-left cloud grows back to this value. Assigning a
        // Vector2 sets the z scale to 0.
        this.transform.localScale = new Vector2(tmpScale, tmpScale);

        //Start position
        sideControl = Random.Range(0, 2);

        //Start moving
        StartCoroutine(MoveClouds());
    }

    /// <summary>
    /// Speed is the start-to-end distance divided by a random factor of 30 to 40, so every trip
    /// takes about that many seconds whatever the distance. For example, 60 units with a factor of
    /// 30 gives 2 units a second, a 30-second crossing.
    /// </summary>
    private IEnumerator MoveClouds() {

        float speed;
        if (sideControl == 0) {

            // Left start: the cloud begins within 3 units of the left anchor's x and shrinks
            // toward zero as it travels.
            this.transform.position = new Vector2(leftPosition.position.x + Random.Range(-3f, 3f), leftPosition.position.y);

            //Move and grow logic
            float randomFactor = Random.Range(30f, 40f);

            speed = Mathf.Abs(Vector2.Distance(this.transform.position, rightPosition.position) / randomFactor);

            float newRight = rightPosition.position.x + Random.Range(-3f, 3f);

            float scaleSpeed = Mathf.Abs(this.transform.localScale.x / randomFactor);

            // MoveTowards lands exactly on the target once it is within one step, so the loop ends
            // on arrival. The scale moves at a third of the travel speed.
            while (this.transform.position.y != rightPosition.position.y) {

                this.transform.position = Vector2.MoveTowards(this.transform.position, new Vector2(newRight, rightPosition.position.y), speed * Time.deltaTime);
                this.transform.localScale = Vector2.MoveTowards(this.transform.localScale, Vector2.zero, speed * Time.deltaTime / 3f);

                yield return null;
            }
        }
        else {

            float newLeft = leftPosition.position.x + Random.Range(-3f, 3f);

            this.transform.position = new Vector2(rightPosition.position.x + Random.Range(-3f, 3f), rightPosition.position.y);

            float randomFactor = Random.Range(30f, 40f);

            speed = Mathf.Abs(Vector2.Distance(leftPosition.position, this.transform.position) / randomFactor);

            float scaleSpeed = Mathf.Abs(this.transform.localScale.x - tmpScale) / randomFactor;

            // Right start: the cloud begins at zero scale and grows back to tmpScale while it
            // travels left.
            this.transform.localScale = Vector2.zero;

            while (this.transform.position.y != leftPosition.position.y) {

                this.transform.position = Vector2.MoveTowards(this.transform.position, new Vector2(newLeft, leftPosition.position.y), speed * Time.deltaTime);
                this.transform.localScale = Vector2.MoveTowards(this.transform.localScale, new Vector2(tmpScale, tmpScale), speed * Time.deltaTime / 3f);

                yield return null;
            }
        }

        //End
        this.gameObject.SetActive(false);
        // The active count drops before GenerateCloud is called. Random.Range(0, 3) returns 0, 1
        // or 2, so a second GenerateCloud call happens about one time in three.
        manager.activeClouds--;
        manager.GenerateCloud();

        if(Random.Range(0, 3) == 0) {
            manager.GenerateCloud();
        }
    }
}

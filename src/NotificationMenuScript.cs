/*
 * Fills a level briefing panel from LevelManagerScript's current precision level: level number,
 * weapon name, ammo, distance, required score and time limit, with a weapon-specific time bonus.
 */
using UnityEngine;

public class NotificationMenuScript : MonoBehaviour {

    public UnityEngine.UI.Text levelID;

    public UnityEngine.UI.Text weaponName;

    public UnityEngine.UI.Text ammoDisplay;

    public UnityEngine.UI.Text distanceDisplay;

    public UnityEngine.UI.Text reqScoreDisplay;

    public UnityEngine.UI.Text timeDisplay;


    public Color defaultColor;

    void OnEnable()
    {
        // Level ids start at 0, so id 0 shows as Level 1.
        levelID.text = "Level " + (LevelManagerScript.Instance.precisionLevelID+1);

        // tmpName comes from the parent UIScript, already prefixed with the name label or empty.
        weaponName.text = transform.parent.GetComponent<UIScript>().tmpName[LevelManagerScript.Instance.selectedWeapon];

        ammoDisplay.text = LevelManagerScript.Instance.levels[LevelManagerScript.Instance.precisionLevelID].numberOfAmmo.ToString();

        distanceDisplay.text = LevelManagerScript.Instance.levels[LevelManagerScript.Instance.precisionLevelID].targetDistance.ToString() + "M";

        reqScoreDisplay.text = LevelManagerScript.Instance.levels[LevelManagerScript.Instance.precisionLevelID].reqScore.ToString() + " pts";

       


        // A time of 0 shows the digit 8 turned 90 degrees in the default color instead of a
        // seconds count.
        if (LevelManagerScript.Instance.levels[LevelManagerScript.Instance.precisionLevelID].time == 0)
        {
            timeDisplay.rectTransform.eulerAngles = new Vector3(0, 0, 90);
            timeDisplay.text = "8";
            timeDisplay.color = defaultColor;
        }

        else
        {
            int addTime = 0;

            // Rotation is reset because the same Text keeps the previous enable's angle.
            timeDisplay.rectTransform.eulerAngles = new Vector3(0, 0, 0);

            if (LevelManagerScript.Instance.selectedWeapon == 10 && LevelManagerScript.Instance.levels[LevelManagerScript.Instance.precisionLevelID].numberOfAmmo > 6)
            {
                addTime = 4;
            }
            else
            {
                addTime = 0;
            }

            // The two checks need different weapons, so at most one bonus applies; e.g. time 20
            // with weapon 10 and 8 ammo shows 24 S.
            if (LevelManagerScript.Instance.selectedWeapon == 2 && LevelManagerScript.Instance.levels[LevelManagerScript.Instance.precisionLevelID].numberOfAmmo > 5)
            {
                addTime = 2;
            }


            timeDisplay.text = (LevelManagerScript.Instance.levels[LevelManagerScript.Instance.precisionLevelID].time + addTime) + " S";

            timeDisplay.color = Color.red;
        }


    }

}

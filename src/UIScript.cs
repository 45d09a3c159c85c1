/*
 * Runs the weapon selection menu. OnEnable fits button and panel positions to the camera aspect
 * ratio; Awake reads weapon names from PlayerPrefs into static arrays, builds a description for
 * each weapon and shows the last viewed one. PreviousWeapon and NextWeapon cycle one shown weapon
 * at a time, lock weapons from index 13 up behind the goPro panel unless LevelManagerScript
 * reports _pro, and remember the choice in PlayerPrefs. The remaining methods open store pages,
 * ask the Android activity to rate, store the vibration setting and save PlayerPrefs on quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIScript : MonoBehaviour {

    public  GameObject[] backButtons;

    public  GameObject[] weapons;

    public GameObject[] leaderboardButtons;

    public GameObject[] rateButtons;

    public GameObject prevButton;

    public GameObject nextButton;

    /// <summary>
    /// Static, so the shown index is shared by all instances and outlives a scene reload.
    /// </summary>
    private static int weaponID;

    public UnityEngine.UI.Text weaponNameDisplay;

    public GameObject notifMenuAmmo;

    public GameObject notifMenuDistance;

    public GameObject notifmenuReqScore;

    public GameObject notifMenuTime;

    /// <summary>
    /// Horizontal offset for back buttons; leaderboard buttons take its negative.
    /// </summary>
    private float xPos;

    private float xPosRateButton;

    private static string[] weaponDescription;

    public GameObject vibrateToggle;

    /// <summary>
    /// Raw names from PlayerPrefs; an empty string marks a missing name.
    /// </summary>
    public static string[] weaponNames;

    /// <summary>
    /// Display names with the NAME: prefix, also read by NotificationMenuScript through its parent.
    /// </summary>
    public string[] tmpName;

    public GameObject goPro;

 



    void OnEnable()
    {
        // A ratio near 4:3 (1.333) gets wider offsets, repositioned briefing panel items and
        // enlarged arrow buttons; near 16:9 (1.778) gets narrower offsets; any other ratio only
        // sets the offsets.
        if (Camera.main.aspect > 1.3f && Camera.main.aspect < 1.35f) //ipad101
        {
            xPos = 230;


            xPosRateButton = 350;

            notifMenuAmmo.GetComponent<RectTransform>().anchoredPosition = new Vector2(-310, 3.6f);

            notifMenuDistance.GetComponent<RectTransform>().anchoredPosition = new Vector2(-145, 45);

            notifmenuReqScore.GetComponent<RectTransform>().anchoredPosition = new Vector2(130, 38);

            notifMenuTime.GetComponent<RectTransform>().anchoredPosition = new Vector2(335, 38);


            //prev and next buttons
            prevButton.GetComponent<RectTransform>().localScale = new Vector2(1.35f, 1.35f);
            prevButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(225, 0);

            nextButton.GetComponent<RectTransform>().localScale = new Vector2(1.35f, 1.35f);
            nextButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-225, 0);

            vibrateToggle.GetComponent<RectTransform>().anchoredPosition = new Vector2(345, -165);


            // Only this branch resets the weapon images' scale to 1.
            for (int i = 0; i < weapons.Length; i++)
            {
                weapons[i].GetComponent<RectTransform>().localScale = Vector2.one;
            }

        }

        else if (Camera.main.aspect > 1.76f && Camera.main.aspect < 1.78f)
        {
            xPos = 70;

            xPosRateButton = 180f;

            prevButton.GetComponent<RectTransform>().localScale = new Vector2(1.35f, 1.35f);
            prevButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(65, 0);

            nextButton.GetComponent<RectTransform>().localScale = new Vector2(1.35f, 1.35f);
            nextButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-65, 0);

            vibrateToggle.GetComponent<RectTransform>().anchoredPosition = new Vector2(410, -165);

        }

        else
        {
            xPos = 145;

            xPosRateButton = 250f;
        }

        // leaderboardButtons must be at least as long as backButtons; each pair mirrors around the
        // centre at the back button's height, e.g. 230 and -230 on a 4:3 screen.
        for (int i = 0; i < backButtons.Length; i++)
        {
            backButtons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(xPos, backButtons[i].GetComponent<RectTransform>().anchoredPosition.y);

            leaderboardButtons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(-xPos, backButtons[i].GetComponent<RectTransform>().anchoredPosition.y);
        }
    }

	void Awake () {

        // weapons must hold at least 19 entries: names fill indexes 0 to 17 and description 18 is
        // set empty.
        weaponNames = new string[weapons.Length];

        tmpName = new string[weapons.Length];

        // Keys are read in a fixed, non-sequential order; a missing key reads as an empty string.
        weaponNames[0] = PlayerPrefs.GetString("VirPozAr4");
        weaponNames[1] = PlayerPrefs.GetString("VirPozAr12");
        weaponNames[2] = PlayerPrefs.GetString("VirPozAr2");
        weaponNames[3] = PlayerPrefs.GetString("VirPozAr9");
        weaponNames[4] = PlayerPrefs.GetString("VirPozAr0");
        weaponNames[5] = PlayerPrefs.GetString("VirPozAr13");
        weaponNames[6] = PlayerPrefs.GetString("VirPozAr1");
        weaponNames[7] = PlayerPrefs.GetString("VirPozAr6");
        weaponNames[8] = PlayerPrefs.GetString("VirPozAr7");
        weaponNames[9] = PlayerPrefs.GetString("VirPozAr8");
        weaponNames[10] = PlayerPrefs.GetString("VirPozAr10");
        weaponNames[11] = PlayerPrefs.GetString("VirPozAr15");
        weaponNames[12] = PlayerPrefs.GetString("VirPozAr5");
        weaponNames[13] = PlayerPrefs.GetString("VirPozAr21");
        weaponNames[14] = PlayerPrefs.GetString("VirPozAr20");
        weaponNames[15] = PlayerPrefs.GetString("VirPozAr19");
        weaponNames[16] = PlayerPrefs.GetString("VirPozAr18");
        weaponNames[17] = PlayerPrefs.GetString("VirPozAr17");

     

        for (int i = 0; i < weaponNames.Length; i++)
        {
            // An empty name gives an empty name line, so that description opens on a blank line
            // before the stats.
            if (weaponNames[i] == null || weaponNames[i] == string.Empty)
            {
                tmpName[i] = string.Empty;
            }

            else
            {
                tmpName[i] = "NAME: " + weaponNames[i];
            }
        }
        // Each entry is the name line followed by magazine, action or mode, and cartridge lines;
        // index 18 has no text.
        weaponDescription = new string[weapons.Length];

        weaponDescription[0] = "" + tmpName[0] + " \nMAGAZINE SIZE: 9   \nAction: Single / Double     \nCARTRIDGE: 9 x 19mm (PARA)" ;
        weaponDescription[1] = "" + tmpName[1] + " \nMAGAZINE SIZE: 30  \nMODES: Semi & Full Auto     \nCARTRIDGE: 5.56 × 45mm" ;
        weaponDescription[2] = "" + tmpName[2] + " \nMAGAZINE SIZE: 5  \nACTION: Bolt                \nCARTRIDGE: 12.7 x 99mm" ;
        weaponDescription[3] = "" + tmpName[3] + " \nMAGAZINE SIZE: 30  \nMODES: Semi & Full Auto     \nCARTRIDGE: 4.6 × 30mm" ;
        weaponDescription[4] = "" + tmpName[4] + " \nMAGAZINE SIZE: 30  \nMODES: Semi & Full Auto     \nCARTRIDGE: 7.62 x 39MM" ;
        weaponDescription[5] = "" + tmpName[5] + " \nMAGAZINE SIZE: 32  \nMODES: Full Auto            \nCARTRIDGE: 9 x 19mm" ;
        weaponDescription[6] = "" + tmpName[6] + " \nMAGAZINE SIZE: 30  \nMODES: Semi & Full Auto     \nCARTRIDGE: 5.56 x 45mm" ;
        weaponDescription[7] = "" + tmpName[7] + " \nMAGAZINE SIZE: 9   \nAction: Single              \nCARTRIDGE: 9 x 19mm" ;
        weaponDescription[8] = "" + tmpName[8] + " \nMAGAZINE SIZE: 30  \nMODES: Semi & Full Auto     \nCARTRIDGE: 9 x 19mm (PARA)";
        weaponDescription[9] = "" + tmpName[9] + " \nMAGAZINE SIZE: 30  \nMODES: Full Auto            \nCARTRIDGE: 5.56 × 45mm";
        weaponDescription[10] = "" + tmpName[10] + " \nMAGAZINE SIZE: 6  \nAction: Double              \nCARTRIDGE: .50 Magnum" ;
        weaponDescription[11] = "" + tmpName[11] + " \nMAGAZINE SIZE: 9 \nMODES: Semi & Full Auto     \nCARTRIDGE: 9x19mm Luger/Para" ;
        weaponDescription[12] = "" + tmpName[12] + " \nMAGAZINE SIZE: 9  \nACTION: Single              \nCARTRIDGE: 9 x 19mm" ;
        weaponDescription[13] = "" + tmpName[13] + " \nMAGAZINE SIZE: 10 \nAction: Blowback            \nCARTRIDGE: .22 LR" ;
        weaponDescription[14] = "" + tmpName[14] + " \nMAGAZINE SIZE: 30 \nACTION: Straight blowback   \nCARTRIDGE: .45 ACP" ;
        weaponDescription[15] = "" + tmpName[15] + " \nMAGAZINE SIZE: 30 \nAction: Blowback            \nCARTRIDGE: 9mm Para" ;
        weaponDescription[16] = "" + tmpName[16] + " \nMAGAZINE SIZE: 30 \nAction: Rotating bolt       \nCARTRIDGE: 6.8mm SPC" ;
        weaponDescription[17] = "" + tmpName[17] + " \nMAGAZINE SIZE: 20 \nMODES: Semi & Full Auto     \nCARTRIDGE: 7.62x51mm" ;
        weaponDescription[18] = string.Empty;


        // GetInt returns 0 when the key is missing, so the first run shows weapon 0.
        lastLookedWeapon = PlayerPrefs.GetInt("lastLookedWeapon");

        // All weapons are hidden so only the restored one shows.
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].SetActive(false);
        }

        weapons[lastLookedWeapon].SetActive(true);

        // Non-pro users viewing index 13 or higher see the goPro panel.
        if (lastLookedWeapon >= 13 && !LevelManagerScript.Instance._pro)
        {
            goPro.SetActive(true);
        }

        else
        {
            weapons[lastLookedWeapon].GetComponent<UnityEngine.UI.Button>().interactable = true;
        }

        // A weapon tagged lock stays usable and hides goPro whatever the pro check decided.
        if (weapons[lastLookedWeapon].tag =="lock")
        {
            weapons[lastLookedWeapon].GetComponent<UnityEngine.UI.Button>().interactable = true;
            goPro.SetActive(false);
        }

        // Writes the index back; it reaches disk on a later PlayerPrefs.Save, such as the one in
        // OnApplicationQuit.
        PlayerPrefs.SetInt("lastLookedWeapon", lastLookedWeapon);
   
        weaponNameDisplay.text = weaponDescription[lastLookedWeapon];

        weaponID = lastLookedWeapon;
     
    }



    public void PreviousWeapon()
    {
        weapons[weaponID].SetActive(false);

        // Stepping below 0 wraps to the last weapon.
        weaponID--;

        if (weaponID == -1)
        {
            weaponID = weapons.Length-1;
        }

        weapons[weaponID].SetActive(true);

        weaponNameDisplay.text = weaponDescription[weaponID];

        // Non-pro users can view but not select weapons 13 and up.
        if (!LevelManagerScript.Instance._pro)
        {
            if (weaponID >= 13)
            {
                goPro.SetActive(true);
                weapons[weaponID].GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            else
            {
                goPro.SetActive(false);
                weapons[weaponID].GetComponent<UnityEngine.UI.Button>().interactable = true;
            }
        }
        else
        {
            goPro.SetActive(false);
            weapons[weaponID].GetComponent<UnityEngine.UI.Button>().interactable = true;
        }

        // The lock tag overrides the pro gate, same as in Awake.
        if (weapons[weaponID].tag == "lock")
        {
            weapons[weaponID].GetComponent<UnityEngine.UI.Button>().interactable = true;
            goPro.SetActive(false);
        }

        PlayerPrefs.SetInt("lastLookedWeapon",weaponID);

        PlayAudio();

    }

    public void NextWeapon()
    {
        weapons[weaponID].SetActive(false);

        weaponID++;

        // Stepping past the end wraps to 0.
        if (weaponID == weapons.Length)
        {
            weaponID = 0;
        }

        weapons[weaponID].SetActive(true);

        weaponNameDisplay.text = weaponDescription[weaponID];

        // Same gating as PreviousWeapon; the two methods must be changed together.
        if (!LevelManagerScript.Instance._pro)
        {
            if (weaponID >= 13)
            {
                goPro.SetActive(true);
                weapons[weaponID].GetComponent<UnityEngine.UI.Button>().interactable = false;
            }
            else
            {
                goPro.SetActive(false);
                weapons[weaponID].GetComponent<UnityEngine.UI.Button>().interactable = true;
            }
        }
        else
        {
            goPro.SetActive(false);
            weapons[weaponID].GetComponent<UnityEngine.UI.Button>().interactable = true;
        }

        if (weapons[weaponID].tag == "lock")
        {
            weapons[weaponID].GetComponent<UnityEngine.UI.Button>().interactable = true;
            goPro.SetActive(false);
        }

        PlayerPrefs.SetInt("lastLookedWeapon", weaponID);

        PlayAudio();
    }

    public void PlayAudio()
    {
        // The clip is a static field of GameModeSelection, so it must be set before either arrow
        // is pressed.
        GetComponent<AudioSource>().clip = GameModeSelection.nextButtonAudio;
        GetComponent<AudioSource>().Play();
    }
    private int lastLookedWeapon;

    public void GoPRO()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.targetapp.plus");
    }

    public void MoreGames()
    {
        // Pro users and others get different developer pages.
        if (!LevelManagerScript.Instance._pro)
        {
            Application.OpenURL("https://play.google.com/store/apps/developer?id=ExampleStudio");
        }

        else
        {
            Application.OpenURL("https://play.google.com/store/apps/developer?id=ExampleStudioPlus");
        }

       
    }



    public void Rate()
    {
        // The editor has no Android activity, so the call is skipped there.
        if (!Application.isEditor)
        {
            // Calls a Java method named Rate on the current Unity activity; the using blocks
            // release both Java references.
            using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                obj.Call("Rate", string.Empty);
            }
        }
    }

    public void VibrationOnOff()
    {
        // An on toggle stores 0 and an off toggle stores 1, and the stored value is copied to
        // LevelManagerScript.vibrationOn after saving.
        if (LevelManagerScript.Instance.vibrationToggle.isOn)
        {
            PlayerPrefs.SetInt("vibrationOn", 0);
        }
        else
        {
            PlayerPrefs.SetInt("vibrationOn", 1);
        }
        PlayerPrefs.Save();
        LevelManagerScript.Instance.vibrationOn = PlayerPrefs.GetInt("vibrationOn");
    }

    /// <summary>
    /// Flushes prefs written without Save, such as lastLookedWeapon.
    /// </summary>
    void OnApplicationQuit()
    {
        PlayerPrefs.Save();
    }
}

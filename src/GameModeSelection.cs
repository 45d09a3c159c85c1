/*
 * Holds game-wide static state: the chosen game mode, counters, level tables parsed from XML, and
 * reward-video flags. It also calls methods on the current Android activity through Unity's Java
 * bridge. Awake copies the inspector clip into a static field and resets the counter and mode.
 * ParseXML fills the pistol, rifle and sniper PrecisionLevel arrays once from a string in
 * PlayerPrefs. The methods taking a string set the reward-video flags, or react to a video result
 * by showing afterRewardVideo or unlocking a weapon, depending on unlockWeapon.
 */
using System;
using System.Xml;
using UnityEngine;

public class GameModeSelection : MonoBehaviour
{
  public static int sceneToLoadNext = 2;
  public static bool imaRewardVideo;
  public static bool unlockWeapon;
  public static int GameMode;
  public static bool PassSelection;
  public AudioClip aclip;
  public static bool FirstLoading;
  public static bool imagesLoaded;
  public static int trackLevelAttempts;
  public static int trackButtonClicks;
  public static int totalStarts;
  public static AudioClip nextButtonAudio;
  private static AudioSource asrc;
  [HideInInspector]
  public static Sprite[] backgrounds;
  public static bool errorWhileDownloading;
  public static bool deleteResources;
  public static PrecisionLevel[] pistolLevels;
  public static PrecisionLevel[] rifleLevels;
  public static PrecisionLevel[] sniperLevels;
  public static bool xmlParsed;
  public static bool prikaziInterstitial;
  public static bool advOnStart;
  public static bool autentAlready;

  /// <summary>
  /// Each Awake sets totalStarts to 0 and GameMode to 5, and publishes aclip as nextButtonAudio so
  /// static code and PlayBackAudio can use it.
  /// </summary>
  public void Awake()
  {
    totalStarts = 0;
    nextButtonAudio = aclip;
    // The object survives scene loads only while FirstLoading is false.
    if (!FirstLoading)
      DontDestroyOnLoad(transform.gameObject);
    GameMode = 5;
    PassSelection = false;
  }

  public void SetGameMode(int _GameMode)
  {
    GameMode = _GameMode;
  }

  public void PlayBackAudio()
  {
    // This needs an AudioSource on the same GameObject.
    GetComponent<AudioSource>().clip = nextButtonAudio;
    GetComponent<AudioSource>().Play();
  }

  /// <summary>
  /// xmlParsed makes later calls return at once. The flag is set only after every entry parses, so
  /// a throw partway leaves it false and the next call starts over. A null XmlResolver stops the
  /// document from resolving external resources.
  /// </summary>
  public static void ParseXML()
  {
    if (xmlParsed)
      return;
    Debug.Log("PARSING XML");
    XmlDocument xmlDocument = new XmlDocument();
    xmlDocument.XmlResolver = null;
    xmlDocument.LoadXml(PlayerPrefs.GetString("levelsxml"));
    XmlNodeList pistolNodes = xmlDocument.GetElementsByTagName("pistolLevel");
    XmlNodeList rifleNodes = xmlDocument.GetElementsByTagName("rifleLevel");
    XmlNodeList sniperNodes = xmlDocument.GetElementsByTagName("sniperLevel");
    // The XML must supply at least 50 pistolLevel, 50 rifleLevel and 30 sniperLevel elements. Any
    // extra elements are ignored.
    pistolLevels = new PrecisionLevel[50];
    rifleLevels = new PrecisionLevel[50];
    sniperLevels = new PrecisionLevel[30];
    // Pistol and rifle share one loop because both have 50 entries. Child 0 is skipped, and
    // children 1 to 5 hold distance, ammo, required score, timer flag and time.
    for (int index = 0; index < pistolLevels.Length; ++index)
    {
      // Fields are written straight into the array slots without constructing them, which relies
      // on PrecisionLevel being a value type. int.Parse throws FormatException on non-integer
      // text.
      pistolLevels[index].targetDistance = int.Parse(pistolNodes[index].ChildNodes.Item(1).InnerText);
      pistolLevels[index].numberOfAmmo = int.Parse(pistolNodes[index].ChildNodes.Item(2).InnerText);
      pistolLevels[index].reqScore = int.Parse(pistolNodes[index].ChildNodes.Item(3).InnerText);
      // Convert.ToBoolean accepts "true" or "false" in any case and throws FormatException on
      // anything else.
      pistolLevels[index].useTimer = Convert.ToBoolean(pistolNodes[index].ChildNodes.Item(4).InnerText);
      pistolLevels[index].time = int.Parse(pistolNodes[index].ChildNodes.Item(5).InnerText);
      pistolLevels[index].breathMultiplier = 1f;
      rifleLevels[index].targetDistance = int.Parse(rifleNodes[index].ChildNodes.Item(1).InnerText);
      rifleLevels[index].numberOfAmmo = int.Parse(rifleNodes[index].ChildNodes.Item(2).InnerText);
      rifleLevels[index].reqScore = int.Parse(rifleNodes[index].ChildNodes.Item(3).InnerText);
      rifleLevels[index].useTimer = Convert.ToBoolean(rifleNodes[index].ChildNodes.Item(4).InnerText);
      rifleLevels[index].time = int.Parse(rifleNodes[index].ChildNodes.Item(5).InnerText);
      rifleLevels[index].breathMultiplier = 1f;
    }
    for (int index = 0; index < sniperLevels.Length; ++index)
    {
      sniperLevels[index].targetDistance = int.Parse(sniperNodes[index].ChildNodes.Item(1).InnerText);
      sniperLevels[index].numberOfAmmo = int.Parse(sniperNodes[index].ChildNodes.Item(2).InnerText);
      sniperLevels[index].reqScore = int.Parse(sniperNodes[index].ChildNodes.Item(3).InnerText);
      sniperLevels[index].useTimer = Convert.ToBoolean(sniperNodes[index].ChildNodes.Item(4).InnerText);
      sniperLevels[index].time = int.Parse(sniperNodes[index].ChildNodes.Item(5).InnerText);
      sniperLevels[index].breathMultiplier = 1f;
    }
    xmlParsed = true;
  }

  /// <summary>
  /// Outside the editor this calls ImaLiVideoReward on the current activity. The call's own result
  /// is not read. The method returns imaRewardVideo as it stands at that moment, which is whatever
  /// IzAS_statusRewardVideo last set.
  /// </summary>
  public static bool DaLiImaVideo()
  {
    Debug.Log("DaLiImaVideo");
    if (!Application.isEditor)
    {
      // The using blocks dispose the Java class and activity references after the call.
      using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
      {
        using (AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
          androidJavaObject.Call("ImaLiVideoReward", string.Empty);
      }
    }
    return imaRewardVideo;
  }

  public static void PrikaziRewardVideo()
  {
    if (!Application.isEditor)
    {
      using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
      {
        using (AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
          androidJavaObject.Call("ShowRewardVide0", string.Empty);
      }
    }
  }

  /// <summary>
  /// Only the exact, case-sensitive string "ima" counts as available. Any other value clears both
  /// the static flag and LevelManagerScript.Instance.hasRewardVideo.
  /// </summary>
  public void IzAS_statusRewardVideo(string ima)
  {
    Debug.Log("IZ_AS_DaLiImaVideo");
    if (ima.Equals("ima"))
    {
      Debug.Log("Udje li u IZ_AS_DaLiImaVideo then grana");
      imaRewardVideo = true;
      LevelManagerScript.Instance.hasRewardVideo = true;
      Debug.Log("IZ_AS_DaLiImaVideo u da grani imaVideo: " + imaRewardVideo);
    }
    else
    {
      Debug.Log("Udje li u IZ_AS_DaLiImaVideo else grana");
      imaRewardVideo = false;
      LevelManagerScript.Instance.hasRewardVideo = false;
      Debug.Log("IZ_AS_DaLiImaVideo u ne grani imaVideo: " + imaRewardVideo);
    }
  }

  /// <summary>
  /// With unlockWeapon set, this only logs. Otherwise it shows afterRewardVideo, and any exception
  /// is logged instead of rethrown.
  /// </summary>
  public void onIncomplete(string ima)
  {
    if (unlockWeapon)
    {
      Debug.Log("PREKINUO VIDEO");
    }
    else
    {
      try
      {
        LevelManagerScript.Instance.afterRewardVideo.SetActive(true);
      }
      catch (Exception ex)
      {
        Debug.Log(ex);
      }
    }
    // unlockWeapon is cleared on every path, so the next video result goes to the afterRewardVideo
    // branch unless the flag is set again.
    unlockWeapon = false;
  }

  /// <summary>
  /// Differs from onIncomplete only when unlockWeapon is set. In that case it calls Unlock on the
  /// first Panel_Main_Menu2 found.
  /// </summary>
  public void IzAS_OdgledaoVideo(string ima)
  {
    Debug.Log("IZ_AS_OdgledanVideo");
    if (unlockWeapon)
    {
      FindObjectOfType<Panel_Main_Menu2>().Unlock();
    }
    else
    {
      try
      {
        LevelManagerScript.Instance.afterRewardVideo.SetActive(true);
      }
      catch (Exception ex)
      {
        Debug.Log(ex);
      }
    }
    unlockWeapon = false;
  }
}

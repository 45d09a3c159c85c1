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
  /// Runs each time this component wakes and resets these statics, with GameMode back to 5.
  /// </summary>
  public void Awake()
  {
    GameModeSelection.totalStarts = 0;
    GameModeSelection.nextButtonAudio = this.aclip;
    if (!GameModeSelection.FirstLoading)
      UnityEngine.Object.DontDestroyOnLoad(this.transform.gameObject);
    GameModeSelection.GameMode = 5;
    GameModeSelection.PassSelection = false;
  }

  public void SetGameMode(int _GameMode)
  {
    GameModeSelection.GameMode = _GameMode;
  }

  public void PlayBackAudio()
  {
    this.GetComponent<AudioSource>().clip = GameModeSelection.nextButtonAudio;
    this.GetComponent<AudioSource>().Play();
  }

  /// <summary>
  /// Parses once per process. xmlParsed is set only after every level parses, so a failed parse is
  /// retried on the next call.
  /// </summary>
  public static void ParseXML()
  {
    if (GameModeSelection.xmlParsed)
      return;
    UnityEngine.Debug.Log("PARSING XML");
    XmlDocument xmlDocument = new XmlDocument();
    // A null resolver stops the document from fetching external DTDs or entities.
    xmlDocument.XmlResolver = null;
    xmlDocument.LoadXml(PlayerPrefs.GetString("levelsxml"));
    XmlNodeList elementsByTagName1 = xmlDocument.GetElementsByTagName("pistolLevel");
    XmlNodeList elementsByTagName2 = xmlDocument.GetElementsByTagName("rifleLevel");
    XmlNodeList elementsByTagName3 = xmlDocument.GetElementsByTagName("sniperLevel");
    // Fields are written straight into array slots, so PrecisionLevel has to be a value type.
    GameModeSelection.pistolLevels = new PrecisionLevel[50];
    GameModeSelection.rifleLevels = new PrecisionLevel[50];
    GameModeSelection.sniperLevels = new PrecisionLevel[30];
    // One loop fills pistol and rifle together, so both node lists need at least 50 entries. A
    // shorter list ends in an exception.
    for (int index = 0; index < GameModeSelection.pistolLevels.Length; ++index)
    {
      // Child 0 is skipped. Children 1–5 are distance, ammo, score, timer flag and time, in that
      // order.
      GameModeSelection.pistolLevels[index].targetDistance = int.Parse(elementsByTagName1[index].ChildNodes.Item(1).InnerText);
      GameModeSelection.pistolLevels[index].numberOfAmmo = int.Parse(elementsByTagName1[index].ChildNodes.Item(2).InnerText);
      GameModeSelection.pistolLevels[index].reqScore = int.Parse(elementsByTagName1[index].ChildNodes.Item(3).InnerText);
      // Only "true" or "false" in any letter case is accepted; anything else throws.
      GameModeSelection.pistolLevels[index].useTimer = Convert.ToBoolean(elementsByTagName1[index].ChildNodes.Item(4).InnerText);
      GameModeSelection.pistolLevels[index].time = int.Parse(elementsByTagName1[index].ChildNodes.Item(5).InnerText);
      GameModeSelection.pistolLevels[index].breathMultiplier = 1f;
      GameModeSelection.rifleLevels[index].targetDistance = int.Parse(elementsByTagName2[index].ChildNodes.Item(1).InnerText);
      GameModeSelection.rifleLevels[index].numberOfAmmo = int.Parse(elementsByTagName2[index].ChildNodes.Item(2).InnerText);
      GameModeSelection.rifleLevels[index].reqScore = int.Parse(elementsByTagName2[index].ChildNodes.Item(3).InnerText);
      GameModeSelection.rifleLevels[index].useTimer = Convert.ToBoolean(elementsByTagName2[index].ChildNodes.Item(4).InnerText);
      GameModeSelection.rifleLevels[index].time = int.Parse(elementsByTagName2[index].ChildNodes.Item(5).InnerText);
      GameModeSelection.rifleLevels[index].breathMultiplier = 1f;
    }
    for (int index = 0; index < GameModeSelection.sniperLevels.Length; ++index)
    {
      GameModeSelection.sniperLevels[index].targetDistance = int.Parse(elementsByTagName3[index].ChildNodes.Item(1).InnerText);
      GameModeSelection.sniperLevels[index].numberOfAmmo = int.Parse(elementsByTagName3[index].ChildNodes.Item(2).InnerText);
      GameModeSelection.sniperLevels[index].reqScore = int.Parse(elementsByTagName3[index].ChildNodes.Item(3).InnerText);
      GameModeSelection.sniperLevels[index].useTimer = Convert.ToBoolean(elementsByTagName3[index].ChildNodes.Item(4).InnerText);
      GameModeSelection.sniperLevels[index].time = int.Parse(elementsByTagName3[index].ChildNodes.Item(5).InnerText);
      GameModeSelection.sniperLevels[index].breathMultiplier = 1f;
    }
    GameModeSelection.xmlParsed = true;
  }

  /// <summary>
  /// Returns the flag last set by IzAS_statusRewardVideo, because the Java call does not set it.
  /// The editor makes no query.
  /// </summary>
  public static bool DaLiImaVideo()
  {
    UnityEngine.Debug.Log("DaLiImaVideo");
    if (!Application.isEditor)
    {
      using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
      {
        using (AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
          androidJavaObject.Call("ImaLiVideoReward", new object[1] { string.Empty });
      }
    }
    return GameModeSelection.imaRewardVideo;
  }

  public static void PrikaziRewardVideo()
  {
    if (!Application.isEditor)
    {
      using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
      {
        using (AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
          androidJavaObject.Call("ShowRewardVide0", new object[1] { string.Empty });
      }
    }
  }

  public void IzAS_statusRewardVideo(string ima)
  {
    UnityEngine.Debug.Log("IZ_AS_DaLiImaVideo");
    // Only the exact string "ima" means a video is available. Any other value clears both flags.
    if (ima.Equals("ima"))
    {
      UnityEngine.Debug.Log("Udje li u IZ_AS_DaLiImaVideo then grana");
      GameModeSelection.imaRewardVideo = true;
      LevelManagerScript.Instance.hasRewardVideo = true;
      UnityEngine.Debug.Log("IZ_AS_DaLiImaVideo u da grani imaVideo: " + GameModeSelection.imaRewardVideo);
    }
    else
    {
      UnityEngine.Debug.Log("Udje li u IZ_AS_DaLiImaVideo else grana");
      GameModeSelection.imaRewardVideo = false;
      LevelManagerScript.Instance.hasRewardVideo = false;
      UnityEngine.Debug.Log("IZ_AS_DaLiImaVideo u ne grani imaVideo: " + GameModeSelection.imaRewardVideo);
    }
  }

  public void onIncomplete(string ima)
  {
    // A cut-short unlock video grants nothing. Any other cut-short video still shows the reward
    // panel, as a full watch does.
    if (GameModeSelection.unlockWeapon)
    {
      UnityEngine.Debug.Log("PREKINUO VIDEO");
    }
    else
    {
      try
      {
        // A missing LevelManagerScript instance or panel is only logged.
        LevelManagerScript.Instance.afterRewardVideo.SetActive(true);
      }
      catch (Exception ex)
      {
        UnityEngine.Debug.Log(ex);
      }
    }
    // Cleared on every outcome, so the next video defaults to the reward flow.
    GameModeSelection.unlockWeapon = false;
  }

  public void IzAS_OdgledaoVideo(string ima)
  {
    UnityEngine.Debug.Log("IZ_AS_OdgledanVideo");
    if (GameModeSelection.unlockWeapon)
    {
      UnityEngine.Object.FindObjectOfType<Panel_Main_Menu2>().Unlock();
    }
    else
    {
      try
      {
        LevelManagerScript.Instance.afterRewardVideo.SetActive(true);
      }
      catch (Exception ex)
      {
        UnityEngine.Debug.Log(ex);
      }
    }
    GameModeSelection.unlockWeapon = false;
  }
}

/*
 * Runs a loading screen that fills a set of weapon sprite renderers and three background sprites,
 * either from image files cached in persistentDataPath or by downloading them and caching them
 * there, then loads the next scene asynchronously. Start picks one of three paths from static
 * flags on GameModeSelection and always ends in ActivateSplashAndStartLoading, so LoadScene runs
 * alongside the image and XML coroutines. Those coroutines talk to LoadScene through the flags
 * imagesDeleted, waitForXML, xmlDownloaded and GameModeSelection.imagesLoaded, which it polls once
 * per frame before starting the load. Any failed image or XML request stores error flags in
 * PlayerPrefs, wipes the cache and loads scene 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.IO;

public class LevelAsyncLoading : MonoBehaviour
{
    /// <summary>
    /// Copied from the static GameModeSelection.deleteResources in OnEnable; when true, the image
    /// coroutines and LoadScene wait for DeleteImages to finish before going on.
    /// </summary>
    [HideInInspector]
    public bool deleteResources;
    public bool downloadResources;


    public GameObject splash;
    public Image loadingBar;
    /// <summary>
    /// Kept so LoadScene can poll its progress and later release scene activation.
    /// </summary>
    private AsyncOperation asyncLoad;
    /// <summary>
    /// Set only by DeleteImages and cleared in LoadScene; LoadScene, setPicture and DownloadImages
    /// all poll it.
    /// </summary>
    private bool imagesDeleted;
    public Text beforeLoadingText;
    public GameObject loadingTextObj;

    /// <summary>
    /// Sized in Start to the renderer count plus three; slot i holds the sprite built from row i of
    /// the URL table.
    /// </summary>
    private Sprite[] gameSprites;

    public GameObject GameModeSelectionPrefab;

    /// <summary>
    /// When set before LoadScene reaches its checks, LoadScene also waits for xmlDownloaded;
    /// setPicture skips its own ParseXML then, because DownloadXML parses after storing the text.
    /// </summary>
    private bool waitForXML;
    private bool xmlDownloaded;
    private bool waitForPictures;
    /// <summary>
    /// Overwritten on every loop pass; DownloadImages hands the current value to SaveImg as an
    /// argument, so later passes do not change the name being saved.
    /// </summary>
    private string imgName;
    private string imgUrl;


    public SpriteRenderer[] weaponRenderers;


    private bool downloading;


    /// <summary>
    /// Each row pairs a cache file name with a source address. The loops read rows 0 to
    /// weaponRenderers.Length + 2: rows below weaponRenderers.Length go to the renderers in order,
    /// the next three to backgrounds. With 18 renderers, rows 18, 19 and 20 fill backgrounds[0..2].
    /// SaveImg re-encodes every texture as PNG, so the .png file name also holds for the JPEG rows.
    /// </summary>
    private string[,] weaponGrahphicsURLS = {
                                                {"Bereta","https://ia601500.us.archive.org/33/items/01GWS/Beretta%2092FS.png"},
                                                {"Arti","https://ia801500.us.archive.org/33/items/01GWS/TAR-21.png"},
                                                {"Sniper","https://ia601500.us.archive.org/33/items/01GWS/AWP%20Sniper%20rifle.png"},
                                                {"MP7","https://ia801500.us.archive.org/33/items/01GWS/MP-7.png"},
                                                {"ak47","https://ia801500.us.archive.org/33/items/01GWS/AK-47.png"},
                                                {"Uzi","https://ia801500.us.archive.org/33/items/01GWS/Uzi.png"},
                                                {"Rac-B","https://ia801500.us.archive.org/33/items/01GWS/Bushmaster%20ACR.png"},
                                                {"Nightfal","https://ia801500.us.archive.org/33/items/01GWS/Nightfall%20Shadow.png"},
                                                {"Hekler","https://ia801500.us.archive.org/33/items/01GWS/Heckler%20&%20Koch%20MP5.png"},
                                                {"Sg-61","https://ia801500.us.archive.org/33/items/01GWS/M-16.png"},
                                                {"Witness","https://ia801500.us.archive.org/33/items/01GWS/Smith%20Wesson%20629.png"},
                                                {"Magus","https://ia801500.us.archive.org/33/items/01GWS/Desert%20Eagle.png"},
                                                {"Tauren","https://ia801500.us.archive.org/33/items/01GWS/Taurus%20PT111.png"},
                                                {"Rugger","https://ia801500.us.archive.org/33/items/01GWS/Ruger%20MK2%20-%20pro.png"},
                                                {"Mac10","https://ia801500.us.archive.org/33/items/01GWS/MAC%2010%20-%20pro.png"},
                                                {"Spectre","https://ia801500.us.archive.org/33/items/01GWS/M4%20Spectre%20-%20pro.png"},
                                                {"H&K 417","https://ia801500.us.archive.org/33/items/01GWS/HK%20417%20-%20pro.png"},
                                                {"LWRC","https://ia801500.us.archive.org/33/items/01GWS/LWRC%20-%20pro.png"},
                                                {"Bridge","https://ia601504.us.archive.org/17/items/01GWSbackgrounds/background-1-2048x1024.jpg"},
                                                {"Road","https://ia601504.us.archive.org/17/items/01GWSbackgrounds/background-2-2048x1024.jpg"},
                                                {"Desert","https://ia601504.us.archive.org/17/items/01GWSbackgrounds/background-3-2048x1024.jpg"}
    };

    /// <summary>
    /// Keeps a single GameModeSelection object: every one after the first in the returned array is
    /// destroyed, and if none exists one is made from the prefab. Outside the editor it hides the
    /// Android banner, and LoadScene shows it again just before scene activation.
    /// </summary>
    void OnEnable()
    {
        GameModeSelection[] gameModeSelectionArray = FindObjectsOfType(typeof(GameModeSelection)) as GameModeSelection[];
        if (gameModeSelectionArray.Length > 1)
        {
            for (int i = 1; i < gameModeSelectionArray.Length; i++)
            {
                Destroy(gameModeSelectionArray[i].gameObject);
            }
        }
        else if (gameModeSelectionArray.Length == 0)
        {
            GameObject temp = (GameObject)Instantiate(GameModeSelectionPrefab);
            temp.name = "GameModeSelection";
        }

        // Read after the GameModeSelection object is ensured, so a deletion request set there
        // reaches this screen.
        deleteResources = GameModeSelection.deleteResources;

        Debug.Log("" + System.DateTime.Today.Day);
        if (!Application.isEditor)
        {
            // The current Android activity is reached through UnityPlayer.currentActivity; the
            // using blocks dispose both Java references after the call.
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("HideBanner", "");
                }
            }
        }
    }

    // Use this for initialization
    public void Start()
    {


        // Three paths: first run in this process, images already loaded in this process, or load
        // from cache or network.
        gameSprites = new Sprite[weaponRenderers.Length + 3];
        if (GameModeSelection.FirstLoading == false)
        {
            // First pass in this process: the launch counter is read, raised and saved, so a
            // stored 4 becomes 5. No images are loaded here, so LoadScene waits only if
            // sceneToLoadNext is 1.
            GameModeSelection.FirstLoading = true;
            GameModeSelection.prikaziInterstitial = true;
            GameModeSelection.advOnStart = false;

            GameModeSelection.totalStarts = PlayerPrefs.GetInt("totalStarts");
            GameModeSelection.totalStarts++;
            PlayerPrefs.SetInt("totalStarts", GameModeSelection.totalStarts);
            PlayerPrefs.Save();
            Debug.Log(" starts are " + GameModeSelection.totalStarts);
            beforeLoadingText.text = "";
            loadingTextObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(-25, 0);

            ActivateSplashAndStartLoading();
        }
        else if (GameModeSelection.imagesLoaded == true)
        {
            // Sprites are already in memory from an earlier pass, so loading starts directly.
            beforeLoadingText.text = "RE";
            ActivateSplashAndStartLoading();
        }
        else
        {
            // If a complete cache is already on the device and no deletion is requested, it is
            // read from disk. Otherwise everything is downloaded.
            if (PlayerPrefs.GetInt("ImagesDownloaded") == 1 && !deleteResources)
            {
                beforeLoadingText.text = "RE";
                // A stored 0 forces one XML refresh. The flag is set to 1 as soon as the download
                // starts, whether or not it later succeeds.
                if (PlayerPrefs.GetInt("xmlUpdated") == 0)
                {
                    if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                    {
                        waitForXML = true;
                        Debug.Log("QQQQ UPDATE");
                        StartCoroutine(DownloadXML());
                        PlayerPrefs.SetInt("xmlUpdated", 1);
                    }
                }
                // Compares only the day of the month as a string: stored "14" and today the 14th
                // skips the refresh, including the 14th of a later month.
                if (PlayerPrefs.GetString("LastDayOfTheDownload") != System.DateTime.Today.Day.ToString())
                {
                    if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                    {
                        Debug.Log("its todaaaay");
                        waitForXML = true;
                        StartCoroutine(DownloadXML());
                    }
                }

                // Reads the cached files instead of downloading them.
                StartCoroutine(setPicture());
            }
            else
            {
                beforeLoadingText.text = "DOWN";
                loadingTextObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(32, 0);
                // No complete cache, or deletion requested: fetch every image over the network.
                StartCoroutine(DownloadImages());
            }

            // After a failed load, the stored index is set to 1, so LoadScene waits for the
            // pictures and its flip goes on to the range.
            if (PlayerPrefs.GetInt("ErrorOccured") == 1)
            {
                GameModeSelection.sceneToLoadNext = 1;
                PlayerPrefs.SetInt("ErrorOccured", 0);
                PlayerPrefs.Save();
            }
            // Starts the scene load at once; LoadScene's waits hold it until the coroutines above
            // finish.
            ActivateSplashAndStartLoading();
        }
    }

    /// <summary>
    /// A sceneToLoadNext of 1 makes it wait for the pictures, and the value is flipped before
    /// loading. With 1 it waits for imagesLoaded and loads scene 2; with 2 it skips the picture
    /// wait and loads scene 1. Any other value keeps waitForPictures as it was, is not flipped and
    /// is loaded as given.
    /// </summary>
    IEnumerator LoadScene()
    {
        if (GameModeSelection.sceneToLoadNext == 1)
        {
            waitForPictures = true;
        }
        else if (GameModeSelection.sceneToLoadNext == 2)
        {
            waitForPictures = false;
        }

        imagesDeleted = false;
        // Waits for DeleteImages to set imagesDeleted, which it does also when the directory
        // listing fails.
        if (deleteResources)
        {
            // imagesDeleted was cleared just above, so this waits for a deletion that
            // DownloadImages starts in this pass.
            while (!imagesDeleted)
            {
                yield return new WaitForEndOfFrame();
            }
        }


        if (waitForPictures)
        {
            while (!GameModeSelection.imagesLoaded)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        if (waitForXML)
        {
            while (!xmlDownloaded)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        // The stored value becomes the scene being loaded, so the next pass through this screen
        // loads the other one.
        if (GameModeSelection.sceneToLoadNext == 1)
        {
            GameModeSelection.sceneToLoadNext = 2;
        }
        else if (GameModeSelection.sceneToLoadNext == 2)
        {
            GameModeSelection.sceneToLoadNext = 1;
        }
        Debug.Log("LOAAAAAAADING LEVEEEEL   " + GameModeSelection.sceneToLoadNext);
        asyncLoad = Application.LoadLevelAsync(GameModeSelection.sceneToLoadNext);

        // With activation held back, Unity stops progress at 0.9, so the bar climbs to at most 0.9
        // and the loop ends there.
        asyncLoad.allowSceneActivation = false;

        while (0.9f > asyncLoad.progress)
        {
            loadingBar.fillAmount = asyncLoad.progress;
            yield return null;
        }
        if (!Application.isEditor)
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("ShowBanner", "");
                }
            }
        }
        // The scene switches only after the banner call, so the banner is requested while this
        // screen is still up.
        asyncLoad.allowSceneActivation = true;
    }

    /// <summary>
    /// Shared by all three Start paths; resets the bar so LoadScene fills it from zero.
    /// </summary>
    public void ActivateSplashAndStartLoading()
    {
        splash.SetActive(true);
        loadingBar.fillAmount = 0f;
        StartCoroutine(LoadScene());
    }

    /// <summary>
    /// Loads every sprite from persistentDataPath through a file: URL, after an optional deletion.
    /// Success on every file sets imagesLoaded, which releases LoadScene.
    /// </summary>
    public IEnumerator setPicture()
    {
        if (deleteResources)
        {
            StartCoroutine(DeleteImages());
            while (!imagesDeleted)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        if (waitForXML == false)
        {
            GameModeSelection.ParseXML();
        }
        loadingBar.fillAmount = 0;

        GameModeSelection.backgrounds = new Sprite[3];

        // Index mapping as in the URL table: renderers first, then the three backgrounds.
        for (int i = 0; i < weaponRenderers.Length + 3; i++)
        {
            imgName = weaponGrahphicsURLS[i, 0];
            imgUrl = weaponGrahphicsURLS[i, 1];

            string pathToImage = "file:" + Application.persistentDataPath + "/" + imgName + ".png";

            WWW www = new WWW(pathToImage);
            yield return www;
            // ImagesDownloaded is set to 1 after each file that is read.
            if (www.error == null)
            {
                Texture2D texture = www.texture;
                gameSprites[i] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                if (i < weaponRenderers.Length)
                {
                    weaponRenderers[i].sprite = gameSprites[i];
                }
                else
                {
                    GameModeSelection.backgrounds[i - weaponRenderers.Length] = gameSprites[i];
                }
                PlayerPrefs.SetInt("ImagesDownloaded", 1);
            }
            else
            {
                // A missing or unreadable file stores flags so the next Start downloads again
                // (ImagesDownloaded 0) and routes through scene 1 (ErrorOccured 1); it also wipes
                // the cache and loads scene 1.
                PlayerPrefs.SetInt("ImagesDownloaded", 0);
                PlayerPrefs.SetInt("ErrorOccured", 1);
                PlayerPrefs.SetInt("PlayerNotNotified", 1);
                PlayerPrefs.Save();
                StartCoroutine(DeleteImages());
                Application.LoadLevel(1);
            }
            // Fixed step per image: at i = 5 the bar shows about 0.217.
            loadingBar.fillAmount = 0.04347826f * i;
        }
        PlayerPrefs.Save();
        // Also makes later Starts in this process take the "RE" path.
        GameModeSelection.imagesLoaded = true;
    }

    /// <summary>
    /// Same mapping as setPicture, but each texture is fetched from its address and cached through
    /// SaveImg. Once all images are handled it starts the XML download.
    /// </summary>
    IEnumerator DownloadImages()
    {
        if (deleteResources)
        {
            StartCoroutine(DeleteImages());
            while (!imagesDeleted)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        loadingBar.fillAmount = 0f;

        GameModeSelection.backgrounds = new Sprite[3];
        for (int i = 0; i < weaponRenderers.Length + 3; i++)
        {
            imgName = weaponGrahphicsURLS[i, 0];
            imgUrl = weaponGrahphicsURLS[i, 1];

            // A 1x1 placeholder; LoadImageIntoTexture resizes it to the downloaded image.
            Texture2D texture = new Texture2D(1, 1);

            WWW www = new WWW(imgUrl);
            yield return www;
            www.LoadImageIntoTexture(texture);

            if (www.error == null)
            {
                gameSprites[i] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                if (i < weaponRenderers.Length)
                {
                    weaponRenderers[i].sprite = gameSprites[i];
                }
                else
                {
                    GameModeSelection.backgrounds[i - weaponRenderers.Length] = gameSprites[i];
                }
                // Runs as its own coroutine, so the write happens at the end of a later frame
                // while the loop goes on.
                StartCoroutine(SaveImg(texture, imgName));
                PlayerPrefs.SetInt("ImagesDownloaded", 1);
            }
            else
            {
                PlayerPrefs.SetInt("ImagesDownloaded", 0);
                PlayerPrefs.SetInt("ErrorOccured", 1);
                PlayerPrefs.SetInt("PlayerNotNotified", 1);
                PlayerPrefs.Save();
                StartCoroutine(DeleteImages());
                Application.LoadLevel(1);
            }
            loadingBar.fillAmount = 0.04347826f * i;
        }
        PlayerPrefs.Save();
        // waitForXML is set before imagesLoaded. LoadScene checks waitForXML only after
        // imagesLoaded becomes true, so it sees the flag and waits for the XML too.
        waitForXML = true;
        xmlDownloaded = false;
        StartCoroutine(DownloadXML());
        GameModeSelection.imagesLoaded = true;
    }

    /// <summary>
    /// Waits for the end of the frame, encodes the texture as PNG and writes it as name.png in
    /// persistentDataPath, overwriting any file already there.
    /// </summary>
    IEnumerator SaveImg(Texture2D _texture, string _imgName)
    {
        yield return new WaitForEndOfFrame();
        byte[] dataToSave = _texture.EncodeToPNG();
        string destination = Path.Combine(Application.persistentDataPath, _imgName + ".png");
        File.WriteAllBytes(destination, dataToSave);
    }

    /// <summary>
    /// First probes the directory through a file: URL. If the probe reports an error nothing is
    /// deleted, but both flags are still cleared and set. Otherwise every file at the top level of
    /// persistentDataPath is removed, not only images, one file per frame.
    /// </summary>
    IEnumerator DeleteImages()
    {

        string pathToImage = "file:" + Application.persistentDataPath + "/";

        WWW www = new WWW(pathToImage);
        yield return www;

        if (www.error == null)
        {
            System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(Application.persistentDataPath + "/");
            FileInfo[] fileInfo = info.GetFiles();
            foreach (FileInfo _info in fileInfo)
            {
                Debug.Log("Deleting : " + _info.Name);
                File.Delete(Application.persistentDataPath + "/" + _info.Name);
                yield return null;
            }
        }
        // Clears the shared request so later passes do not delete again.
        GameModeSelection.deleteResources = false;
        imagesDeleted = true;
    }

    void OnDisable()
    {

    }

    /// <summary>
    /// Stores the downloaded text under "levelsxml", or on error stores the same error flags as the
    /// image loops, wipes the cache and loads scene 1. In both cases it then records the day, runs
    /// ParseXML and sets xmlDownloaded, which releases LoadScene.
    /// </summary>
    IEnumerator DownloadXML()
    {
        string xmlUrl = "https://ia601507.us.archive.org/18/items/LevelInfo50LVLS/LevelInfo50LVLS.xml";
        WWW wwwXML = new WWW(xmlUrl);
        yield return wwwXML;
        if (wwwXML.error == null)
        {
            PlayerPrefs.SetString("levelsxml", wwwXML.text);
        }
        else
        {
            PlayerPrefs.SetInt("ImagesDownloaded", 0);
            PlayerPrefs.SetInt("ErrorOccured", 1);
            PlayerPrefs.SetInt("PlayerNotNotified", 1);
            PlayerPrefs.Save();
            StartCoroutine(DeleteImages());
            Application.LoadLevel(1);
        }
        // Written even after a failed request, so the daily check in Start does not retry on the
        // same day.
        PlayerPrefs.SetString("LastDayOfTheDownload", System.DateTime.Today.Day.ToString());
        PlayerPrefs.Save();
        GameModeSelection.ParseXML();
        xmlDownloaded = true;
        downloading = false;
    }

}

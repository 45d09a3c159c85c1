/*
 * Shows a prompt asking whether to download assets, shaped by the device's network reachability.
 * OnEnable labels the connection type and picks which buttons show; a download error flagged in
 * PlayerPrefs overrides that with a redownload offer and clears the downloaded-assets flags.
 * NotifiedAboutDownload handles the download button: over Wi-Fi it starts at once, over carrier
 * data only on the second press, and StartDownloading then loads scene 0 after one second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;


public class NetworkConnectionScript : MonoBehaviour {


    public UnityEngine.UI.Text connectionTypeText;

    public UnityEngine.UI.Text statusText;

    [HideInInspector]
    private string downloadRequired = "Internet connection is required in order to download assets! We recommend using Wi-Fi! Total file size is around 15 MB.";

    [HideInInspector]
    private string downloadStartingOverWifi = "Your download will begin shortly.";

    [HideInInspector]
    private string downloadOverCarrier = "This may cause charge fees depending on your mobile carrier.";

    [HideInInspector]
    private string errorWhileDownloading = "Error occurred during download, re downloading assets will fix this problem, no progress will be lost.";


    public Color normalColor;

    public GameObject okButton;

    public GameObject downloadButton;

    public GameObject dontDownloadButton;

    /// <summary>
    /// Counts download presses made over carrier data; reset on each enable so the two-press rule
    /// starts over.
    /// </summary>
    private int control;

    void OnEnable()
    {

        control = 0;

        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            connectionTypeText.color = Color.green;
            connectionTypeText.text = "Wi-Fi";

            okButton.SetActive(false);
            dontDownloadButton.SetActive(true);
            downloadButton.SetActive(true);
            downloadButton
                .transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "Download";


            dontDownloadButton
                .transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "Not Now";



        }

        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            // Carrier data: both choices show, with the button labels left as they were set
            // before.
            connectionTypeText.color = Color.red;
            connectionTypeText.text = "Carrier Data";

            okButton.SetActive(false);
            dontDownloadButton.SetActive(true);
            downloadButton.SetActive(true);


        }

        else if (Application.internetReachability == NetworkReachability.NotReachable)
        {

            connectionTypeText.color = Color.red;
            connectionTypeText.text = "Not Connected";



            // With no connection only the Ok button remains, anchored to the bottom middle and
            // raised 120 units.
            okButton.SetActive(true);
            dontDownloadButton.SetActive(false);
            downloadButton.SetActive(false);

            okButton
                .GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0f);

            okButton
                .GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0f);

            okButton
                .GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 120);

            okButton
                .transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text= "Ok";
        }

        // Set after the reachability branch, so the error check below can replace it.
        statusText.text = downloadRequired;

        // This check runs last, so it overrides the buttons chosen above for any connection type,
        // including none.
        if (PlayerPrefs.GetInt("ErrorOccured") == 1)
        {
            statusText.text = errorWhileDownloading;


            okButton.SetActive(false);
            dontDownloadButton.SetActive(true);
            downloadButton.SetActive(true);


            dontDownloadButton
                .transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "Ok";

            downloadButton
                .transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "Redownload";


            // Resets the stored download flag to 0, clears GameModeSelection's loaded flag and
            // sets its deleteResources flag; Save writes the change at once.
            PlayerPrefs.SetInt("ImagesDownloaded", 0);

            GameModeSelection.imagesLoaded = false;
            PlayerPrefs.Save();

            GameModeSelection.deleteResources = true;
        }



    }

    private void StartDownloading()
    {
        StartCoroutine(_StartDownloading());
    }

    IEnumerator _StartDownloading()
    {
        // The wait lets the status text set right after the call show for a second before scene 0
        // loads.
        yield return new WaitForSeconds(1f );

        Application.LoadLevel(0);

    }

    public void NotifiedAboutDownload()
    {

        // With no connection neither branch matches, so a press does nothing.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {

            StartDownloading();

            statusText.text = downloadStartingOverWifi;


            okButton.SetActive(false);
            dontDownloadButton.SetActive(false);
            downloadButton.SetActive(false);

        }

        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            control++;

            // The first carrier press only warns about charges and relabels the button; the second
            // starts the download.
            if (control == 2)
            {

                StartDownloading();

                statusText.text = downloadStartingOverWifi;
            }

            else
            {
                statusText.text = downloadOverCarrier;


                downloadButton
                    .transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "Download Anyway";
            }


        }
    }

}

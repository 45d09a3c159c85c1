/*
 * Builds the first two scenes. Scene 0 is a loading canvas whose LevelAsyncLoading gets a hidden
 * splash, an empty fill bar, its texts, the GameModeSelection prefab and the renderers of 18 of
 * the 19 gun prefabs. Scene 1 is a menu whose download panel gets its two texts and three buttons.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Scene 0: the loading and download screen.</summary>
    public static class LoadingScene
    {
        public static void Build()
        {
            GameObject canvas = Example.Build.UI("LoadingCanvas", null);
            LevelAsyncLoading loading = canvas.AddComponent<LevelAsyncLoading>();
            loading.splash = Example.Build.Hidden(Example.Build.UI("Splash", canvas));
            loading.loadingBar = Example.Build.UI("LoadingBar", loading.splash).AddComponent<Image>();
            // The bar starts empty.
            loading.loadingBar.fillAmount = 0f;
            loading.beforeLoadingText = Example.Build.Label("BeforeLoadingText", loading.splash);
            loading.loadingTextObj = Example.Build.Localised("LoadingText", loading.splash, "LOADING").gameObject;
            loading.GameModeSelectionPrefab = Prefabs.GameModeSelection;
            // The first 18 gun prefabs are taken, so Gun18 gets no renderer here.
            loading.weaponRenderers = Prefabs.Guns.Take(18).Select(g => g.GetComponent<SpriteRenderer>()).ToArray();
        }
    }

    /// <summary>Scene 1: the menu with the download prompt.</summary>
    public static class MenuScene
    {
        public static void Build()
        {
            GameObject canvas = Example.Build.UI("MenuCanvas", null);
            GameObject panel = Example.Build.UI("DownloadPanel", canvas);
            NetworkConnectionScript net = panel.AddComponent<NetworkConnectionScript>();
            net.connectionTypeText = Example.Build.Label("ConnectionType", panel);
            net.statusText = Example.Build.Label("Status", panel);
            net.normalColor = Color.white;
            // Ok and Not Now only hide the panel. Download hands off to NotifiedAboutDownload.
            net.okButton = Example.Build.Button("OkButton", panel, "Ok", () => panel.SetActive(false)).gameObject;
            net.downloadButton = Example.Build.Button("DownloadButton", panel, "Download", net.NotifiedAboutDownload).gameObject;
            net.dontDownloadButton = Example.Build.Button("NotNowButton", panel, "Not Now", () => panel.SetActive(false)).gameObject;
        }
    }
}

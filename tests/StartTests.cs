/*
 * Starts the app through Fresh.Start, Fresh.Range or Fresh.Launch and steers network reachability
 * and the GAME_SERVER_BASE environment variable, which points at a file: directory serving
 * pictures and the level file. The checks cover the loaded scene index, prompt texts, the files in
 * persistentDataPath, PlayerPrefs and log lines. A run waits on Application.loadedLevel with
 * Fresh.Until before tapping prompt buttons.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Scenes 0 and 1: first start, the download prompt, the download, the cached start and
/// a failed download.</summary>
public class StartTests
{
    static string Text(string name) => Fresh.Get<Text>(name).text;
    static bool Shown(string name) => Host.Find(name).activeInHierarchy;
    /// <summary>
    /// Sorted file names, so counts and names can be compared regardless of the order files were
    /// written.
    /// </summary>
    static string[] Saved => Directory.GetFiles(Application.persistentDataPath).Select(Path.GetFileName).OrderBy(n => n).ToArray();

    static GameModeSelection[] Selections() => (GameModeSelection[])UnityEngine.Object.FindObjectsOfType(typeof(GameModeSelection));

    [Fact]
    public void First_start_counts_the_launch_keeps_one_GameModeSelection_and_opens_the_menu()
    {
        // Two extra GameModeSelection copies exist before scene 0 loads; only one remains after
        // the first step and after the move to scene 1.
        Fresh.Start();
        UnityEngine.Object.Instantiate(Prefabs.GameModeSelection);
        UnityEngine.Object.Instantiate(Prefabs.GameModeSelection);
        Engine.LoadScene(0);
        Engine.Step();
        Assert.Single(Selections());
        Assert.Equal(1, PlayerPrefs.GetInt("totalStarts"));
        Assert.Equal(1, GameModeSelection.totalStarts);

        Image bar = Fresh.Get<Image>("LoadingBar");
        float filled = 0;
        // Tracks the highest fill the loading bar shows before scene 1 loads; it must reach at
        // least 0.8.
        Fresh.Until(() => { filled = Math.Max(filled, bar.fillAmount); return Application.loadedLevel == 1; });
        Assert.True(filled >= 0.8f);
        Assert.Single(Selections());
        Assert.Contains("[device] ShowBanner(\"\")", Engine.Log);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Rows: Wi-Fi needs one Download tap, carrier data needs two, and no connection shows only OK.
    /// </summary>
    [Theory]
    [InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, "Wi-Fi", 1)]
    [InlineData(NetworkReachability.ReachableViaCarrierDataNetwork, "Carrier Data", 2)]
    [InlineData(NetworkReachability.NotReachable, "Not Connected", 0)]
    public void The_download_prompt_follows_the_connection(NetworkReachability net, string shown, int tapsToStart)
    {
        Host host = Fresh.Start();
        Application.internetReachability = net;
        Engine.LoadScene(0);
        Fresh.Until(() => Application.loadedLevel == 1);
        Assert.Equal(shown, Text("ConnectionType"));
        Assert.Equal(tapsToStart == 0, Shown("OkButton"));
        Assert.Equal(tapsToStart > 0, Shown("DownloadButton") && Shown("NotNowButton"));
        if (tapsToStart == 0) return;
        Assert.Equal("Not Now", Text("NotNowButtonLabel"));
        if (tapsToStart == 2)
        {
            // On carrier data the first tap only warns about charges and relabels the button; the
            // second tap starts the download.
            host.Tap("DownloadButton");
            Assert.Equal("Download Anyway", Text("DownloadButtonLabel"));
            Assert.Equal("This may cause charge fees depending on your mobile carrier.", Text("Status"));
        }
        host.Tap("DownloadButton");
        Assert.Equal("Your download will begin shortly.", Text("Status"));
        // Scene 1 is still loaded at 0.95 s, and scene 0 is loaded by 1.05 s.
        Engine.Run(0.95f);
        Assert.Equal(1, Application.loadedLevel);
        Engine.Run(0.1f);
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void The_download_fills_the_guns_and_backgrounds_saves_each_picture_and_parses_the_levels()
    {
        // Clearing the gun sprites on the prefabs means any sprite found afterwards came from the
        // download.
        foreach (GameObject gun in Prefabs.Guns) gun.GetComponent<SpriteRenderer>().sprite = null;
        Fresh.Range();

        Assert.Equal(2, Application.loadedLevel);
        // The first 18 guns get 4-pixel-wide textures and the backgrounds 8-pixel-wide ones. Each
        // of the 21 saved files starts with 0x89, the first byte of the PNG signature.
        Assert.All(Prefabs.Guns.Take(18), g => Assert.Equal(4, g.GetComponent<SpriteRenderer>().sprite.texture.width));
        Assert.All(GameModeSelection.backgrounds, b => Assert.Equal(8, b.texture.width));
        Assert.Equal(21, Saved.Length);
        Assert.Contains("H&K 417.png", Saved);
        Assert.All(Saved, n => Assert.Equal(0x89, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, n))[0]));
        // The level file text is stored as-is in PlayerPrefs, and 30 sniper levels are parsed from
        // it.
        Assert.Equal(File.ReadAllText(Fresh.LevelFile), PlayerPrefs.GetString("levelsxml"));
        Assert.Equal(1, PlayerPrefs.GetInt("ImagesDownloaded"));
        Assert.Equal(30, GameModeSelection.sniperLevels.Length);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>A second launch reads the saved pictures (the server copy now holds only the level
    /// file), and fetches the level file again only on another day.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void A_cached_start_reads_the_saved_pictures_and_refetches_the_levels_once_a_day(bool otherDay)
    {
        // The first Range run fills the picture cache. After Quit, the server directory holds only
        // the level file, so the pictures must come from the cache.
        Fresh.Range();
        Engine.Quit();
        string server = Path.Combine(Path.GetTempPath(), "range-tests", Guid.NewGuid().ToString("N"));
        // The trailing "x" only makes GetDirectoryName return the LevelInfo50LVLS folder, which is
        // then created.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(server, "18/items/LevelInfo50LVLS/x")));
        File.Copy(Fresh.LevelFile, Path.Combine(server, "18/items/LevelInfo50LVLS/LevelInfo50LVLS.xml"));
        Environment.SetEnvironmentVariable("GAME_SERVER_BASE", "file:" + server);
        PlayerPrefs.SetInt("xmlUpdated", 1);
        // Any stored day that differs from today counts as another day.
        if (otherDay) PlayerPrefs.SetString("LastDayOfTheDownload", "day before");
        PlayerPrefs.Save();
        foreach (GameObject gun in Prefabs.Guns) gun.GetComponent<SpriteRenderer>().sprite = null;

        Host host = Fresh.Launch();
        Engine.LoadScene(0);
        Fresh.Until(() => Application.loadedLevel == 1);
        host.Tap("DownloadButton");
        Engine.Run(1.1f);
        // Shows "RE" about a second after the Download tap.
        Assert.Equal("RE", Text("BeforeLoadingText"));
        Fresh.Until(() => Application.loadedLevel == 2);

        Assert.Equal(2, Application.loadedLevel);
        // The log line marks the refetch, which happens only on another day; in both cases today's
        // day of the month is stored.
        Assert.Equal(otherDay, Engine.Log.Contains("its todaaaay"));
        Assert.Equal(DateTime.Today.Day.ToString(), PlayerPrefs.GetString("LastDayOfTheDownload"));
        Assert.All(Prefabs.Guns.Take(18), g => Assert.NotNull(g.GetComponent<SpriteRenderer>().sprite));
        Assert.Equal(50, GameModeSelection.pistolLevels.Length);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>No server setting (the network is unreachable) fails at the first picture; a server
    /// copy without one picture fails at that picture, after saving the ones before it. With the
    /// server whole again, Redownload saves all 21 and opens the range.</summary>
    [Theory]
    [InlineData(null, 0)]
    [InlineData("Uzi.png", 5)]
    public void A_failed_download_marks_the_error_offers_a_redownload_and_starts_again_from_a_clean_cache(string missing, int savedBefore)
    {
        Host host = Fresh.Start(server: missing != null);
        // The server copy leaves out only the named picture, keeping the folder layout through
        // relative paths.
        if (missing != null)
        {
            string server = Path.Combine(Path.GetTempPath(), "range-tests", Guid.NewGuid().ToString("N"));
            foreach (string f in Directory.GetFiles(Fresh.ServerDir, "*", SearchOption.AllDirectories).Where(f => Path.GetFileName(f) != missing))
            {
                string to = Path.Combine(server, Path.GetRelativePath(Fresh.ServerDir, f));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            Environment.SetEnvironmentVariable("GAME_SERVER_BASE", "file:" + server);
        }
        Engine.LoadScene(0);
        Fresh.Until(() => Application.loadedLevel == 1);
        host.Tap("DownloadButton");
        // Waits for scene 1 to be loaded a second time, which is the return to the prompt after
        // the failure.
        Fresh.Until(() => Engine.Log.Count(l => l.StartsWith("[scene] 1")) == 2, 20f);

        Assert.Equal(0, PlayerPrefs.GetInt("ImagesDownloaded"));
        Assert.Equal(1, PlayerPrefs.GetInt("ErrorOccured"));
        Assert.Equal(savedBefore, Saved.Length);
        Assert.StartsWith("Error occurred during download", Text("Status"));
        Assert.Equal("Redownload", Text("DownloadButtonLabel"));
        Assert.Equal("Ok", Text("NotNowButtonLabel"));
        Assert.True(GameModeSelection.deleteResources);

        // After the server is restored, Redownload deletes each file saved before the failure. The
        // names are sorted before comparing, so deletion order does not matter.
        string[] before = Saved;
        Environment.SetEnvironmentVariable("GAME_SERVER_BASE", "file:" + Fresh.ServerDir);
        host.Tap("DownloadButton");
        Fresh.Until(() => !GameModeSelection.deleteResources);
        Assert.Equal(before.Select(n => "Deleting : " + n).OrderBy(n => n), Engine.Log.Where(l => l.StartsWith("Deleting : ")).OrderBy(n => n));
        Assert.Equal(0, PlayerPrefs.GetInt("ErrorOccured"));
        Fresh.Until(() => Application.loadedLevel == 2, 20f);
        Assert.Equal((2, 21), (Application.loadedLevel, Saved.Length));
    }
}

/*
 * Drives the range scene's menus through taps, device messages and console commands, starting each
 * test from Fresh.Range: a fresh data folder, the stub download, then scene 2. Assertions read
 * widget text, visibility, interactable state and anchored positions through the four helpers, and
 * device, leaderboard and scene activity through Engine.Log. PlayerPrefs keys such as
 * gun{n}level{i}, bestScoreGun{n}level{i}, lastLookedWeapon and vibrationOn are set before a list
 * opens so the menus show them. Tests that switch RangeScene.Pro put it back in a finally block.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The range's menus: weapon browser, level list, briefing, settings, leaderboard,
/// device calls and localisation.</summary>
public class MenuTests
{
    static string Text(string name) => Fresh.Get<Text>(name).text;
    static bool Shown(string name) => Host.Find(name).activeInHierarchy;
    static bool Tappable(string name) => Fresh.Get<Button>(name).interactable;
    /// <summary>
    /// Anchored position of the named RectTransform; throws if the object has a plain Transform.
    /// </summary>
    static Vector2 At(string name) => ((RectTransform)Host.Find(name).transform).anchoredPosition;

    /// <summary>Steps the browser on to the weapon and taps it: its level list opens.</summary>
    static void OpenWeapon(Host host, int weapon)
    {
        while (PlayerPrefs.GetInt("lastLookedWeapon") != weapon) host.Tap("NextWeaponButton");
        // The browser shows one weapon at a time, so it must be stepped on before its button is
        // tappable; the loop never ends if the index is out of range.
        host.Tap("Weapon" + weapon);
    }

    [Fact]
    public void The_browser_wraps_over_the_19_weapons_shows_each_description_and_remembers_the_last()
    {
        Host host = Fresh.Range();
        Assert.True(Shown("Weapon0"));
        Assert.Contains("MAGAZINE SIZE: 9 ", Text("WeaponDescription"));

        // Going back from weapon 0 wraps to the last one, 18, whose description is empty.
        host.Tap("PreviousWeaponButton");
        Assert.True(Shown("Weapon18") && !Shown("Weapon0"));
        Assert.Equal("", Text("WeaponDescription"));
        Assert.Equal(18, PlayerPrefs.GetInt("lastLookedWeapon"));
        host.Tap("NextWeaponButton");
        // Two steps forward: 18 wraps to 0, then 1.
        host.Tap("NextWeaponButton");
        Assert.True(Shown("Weapon1"));
        Assert.Contains("MAGAZINE SIZE: 30  \nMODES: Semi & Full Auto", Text("WeaponDescription"));

        host.Tap("PreviousWeaponButton");
        host.Tap("PreviousWeaponButton");
        // Reloading scene 2 shows the weapon saved in lastLookedWeapon, here 18, with the pro
        // offer since it is past 12.
        Engine.LoadScene(2);
        Engine.Step();
        Assert.True(Shown("Weapon18") && Shown("GoProButton"));
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Weapons_from_13_on_need_the_pro_edition(bool pro)
    {
        RangeScene.Pro = pro;
        try
        {
            Host host = Fresh.Range();
            // Thirteen steps from weapon 0 reach weapon 13, the first pro-only one.
            for (int i = 0; i < 13; i++) host.Tap("NextWeaponButton");
            Assert.Equal(!pro, Shown("GoProButton"));
            Assert.Equal(pro, Tappable("Weapon13"));
            host.Tap("Weapon13");
            Assert.Equal(pro, Shown("SelectPrecisionLevels"));
            // Leaving the level list in pro, or stepping back to 12 in the free edition, both end
            // on a browser without the offer.
            host.Tap(pro ? "LevelsBackButton" : "PreviousWeaponButton");
            Assert.False(Shown("GoProButton"));
            Assert.True(Tappable("Weapon12"));
        }
        finally { RangeScene.Pro = false; }
    }

    [Fact]
    public void A_watched_unlock_video_tags_the_shown_weapon_lock_and_makes_it_tappable_a_cut_short_one_does_not()
    {
        Host host = Fresh.Range();
        // Fourteen steps from weapon 0 reach weapon 14, locked in the free edition.
        for (int i = 0; i < 14; i++) host.Tap("NextWeaponButton");
        Assert.False(Tappable("Weapon14"));
        host.Tap("UnlockVideoButton");
        Assert.Contains("[device] ShowRewardVide0(\"\")", Engine.Log);
        // A video cut short leaves the weapon locked and the after-video panel hidden.
        host.Execute("send GameModeSelection onIncomplete x");
        Assert.Equal((false, false), (Tappable("Weapon14"), Shown("AfterRewardVideo")));
        host.Tap("UnlockVideoButton");
        host.Execute("send GameModeSelection IzAS_OdgledaoVideo ima");

        // A completed video retags the shown weapon's object "lock", makes it tappable, hides the
        // offer and clears unlockWeapon.
        Assert.Equal("lock", Host.Find("Weapon14").tag);
        Assert.True(Tappable("Weapon14"));
        Assert.False(Shown("GoProButton"));
        Assert.False(GameModeSelection.unlockWeapon);
        // The unlock covers weapon 14 only: weapon 15 still shows the offer, and weapon 14 stays
        // open on return.
        host.Tap("NextWeaponButton");
        Assert.True(Shown("GoProButton"));
        host.Tap("PreviousWeaponButton");
        Assert.True(Tappable("Weapon14"));
        Assert.False(Shown("GoProButton"));
        host.Tap("Weapon14");
        Assert.True(Shown("SelectPrecisionLevels"));
    }

    [Theory]
    [InlineData(1024, 768, 230)]
    [InlineData(1920, 1080, 70)]
    [InlineData(1280, 1024, 145)]
    public void The_layout_follows_the_screens_aspect(int width, int height, float xPos)
    {
        Fresh.Range();
        // The layout is read when the scene loads, so scene 2 is loaded again after the resolution
        // change.
        Screen.SetResolution(width, height, true);
        Engine.LoadScene(2);
        Engine.Step();

        Assert.Equal(xPos, At("WeaponsBackButton").x);
        Assert.Equal(-xPos, At("WeaponsLeaderboardButton").x);
        Assert.Equal(-xPos, At("LevelsLeaderboardButton").x);
        // Worked cases: 1024x768 puts the back button at 230, 1920x1080 at 70, 1280x1024 at 145;
        // only the last keeps the arrows at scale 1, and each layout places the briefing ammo and
        // vibration toggle differently.
        float arrows = xPos == 145 ? 1f : 1.35f;
        Assert.Equal(arrows, Host.Find("PreviousWeaponButton").transform.localScale.x);
        Assert.Equal(xPos == 230 ? new Vector2(-310, 3.6f) : Vector2.zero, At("BriefingAmmo"));
        Assert.Equal(xPos == 230 ? new Vector2(345, -165) : xPos == 70 ? new Vector2(410, -165) : Vector2.zero, At("VibrationToggle"));
    }

    [Fact]
    public void A_weapons_level_list_shows_its_distances_unlocks_and_best_scores_and_reports_their_sum()
    {
        Host host = Fresh.Range();
        // Unlocks level 4 of weapon 0; level 1 is tappable with no key, levels 2, 3 and 5 stay
        // locked.
        PlayerPrefs.SetInt("gun0level3", 1);
        PlayerPrefs.SetFloat("bestScoreGun0level0", 31.36f);
        PlayerPrefs.SetFloat("bestScoreGun0level3", 42.5f);
        // A best score on another weapon still counts toward the reported total.
        PlayerPrefs.SetFloat("bestScoreGun7level9", 10.126f);

        OpenWeapon(host, 0);
        Assert.Equal(GameModeSelection.pistolLevels.Select(l => l.targetDistance + "m"), Enumerable.Range(1, 50).Select(i => Text("Distance" + i)));
        Assert.Equal(new[] { true, false, false, true, false }, Enumerable.Range(1, 5).Select(i => Tappable("Level" + i)));
        Assert.False(Shown("Lock4"));
        Assert.True(Shown("Lock5"));
        Assert.Equal("31.36", Text("Best1"));
        Assert.Equal("42.50", Text("Best4"));
        // The sum 31.36 + 42.5 + 10.126 = 83.986 is reported in hundredths as 8399.
        Assert.Contains("[leaderboard] report 8399 to LEADERBOARD_ID", Engine.Log);

        host.Tap("LevelsBackButton");
        OpenWeapon(host, 1);
        Assert.Equal(GameModeSelection.rifleLevels[3].targetDistance + "m", Text("Distance4"));
        // Unlock and best-score keys are per weapon, so weapon 0's level 4 entries do not carry
        // over to weapon 1.
        Assert.False(Tappable("Level4"));
        Assert.Equal("", Text("Best4"));

        host.Tap("LevelsBackButton");
        OpenWeapon(host, 2);
        Assert.Equal(GameModeSelection.sniperLevels[29].targetDistance + "m", Text("Distance30"));
        Assert.False(Shown("Level31"));
        // Weapon 2 has 30 levels: rows past 30 are hidden and the scroll content is sized for
        // them.
        Assert.Equal(941, ((RectTransform)Host.Find("LevelContent").transform).sizeDelta.y);

        host.Tap("LevelsBackButton");
        OpenWeapon(host, 0);
        // Rows hidden for the 30-level list come back for a 50-level weapon.
        Assert.True(Shown("Level50"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Weapon 10 with more than 6 rounds gets 4 s more, weapon 2 with more than 5 gets 2 s,
    /// as the round's timer does; an untimed level shows the rotated "8".</summary>
    [Theory]
    [InlineData(0, 1, "8", 0)]
    [InlineData(0, 25, "26 S", 2)]
    [InlineData(10, 25, "30 S", 2)]
    [InlineData(2, 20, "25 S", 1)]
    public void Tapping_a_level_sets_its_background_and_opens_the_briefing(int weapon, int level, string time, int band)
    {
        Host host = Fresh.Range();
        // Unlocks the level under test for its weapon.
        PlayerPrefs.SetInt("gun" + weapon + "level" + (level - 1), 1);
        // Saved inverted: 1 means vibration off, which the toggle must show.
        PlayerPrefs.SetInt("vibrationOn", 1);
        OpenWeapon(host, weapon);
        host.Tap("Level" + level);

        PrecisionLevel l = LevelManagerScript.Instance.levels[level - 1];
        Assert.True(Shown("NotificationMenu"));
        Assert.False(Shown("SelectPrecisionLevels"));
        Assert.Equal("Level " + level, Text("BriefingLevel"));
        Assert.Equal(l.numberOfAmmo.ToString(), Text("BriefingAmmo"));
        Assert.Equal(l.targetDistance + "M", Text("BriefingDistance"));
        Assert.Equal(l.reqScore + " pts", Text("BriefingRequired"));
        Assert.Equal(time, Text("BriefingTime"));
        // Only the untimed briefing is turned by 90 degrees.
        Assert.Equal(time == "8" ? 90f : 0f, Host.Find("BriefingTime").transform.eulerAngles.z, 3);
        // band picks which of the backgrounds the level's scene image uses.
        Assert.Same(GameModeSelection.backgrounds[band], Fresh.Get<Image>("SceneImage").sprite);
        Assert.False(Fresh.Get<Toggle>("VibrationToggle").isOn);
    }

    [Theory]
    [InlineData(false, "LEADERBOARD_ID", "ExampleStudio")]
    [InlineData(true, "PRO_LEADERBOARD_ID", "ExampleStudioPlus")]
    public void Menu_buttons_call_the_device_and_the_leaderboard_for_the_edition(bool pro, string board, string developer)
    {
        RangeScene.Pro = pro;
        try
        {
            Host host = Fresh.Range();
            // Counts banner calls after scene 2 loads: one in the free edition, none in pro.
            Assert.Equal(pro ? 0 : 1, Engine.Log.SkipWhile(l => l != "[scene] 2 (Range) loaded").Count(l => l == "[device] ShowBanner(\"\")"));
            host.Tap("WeaponsLeaderboardButton");
            host.Tap("RateButton");
            host.Tap("MoreGamesButton");
            // From weapon 0 this wraps to 18, where the free edition shows the pro offer.
            host.Tap("PreviousWeaponButton");
            if (!pro) host.Tap("GoProButton");

            Assert.Contains("[leaderboard] show " + board, Engine.Log);
            Assert.Contains("[device] Rate(\"\")", Engine.Log);
            Assert.Contains("[device] open URL https://play.google.com/store/apps/developer?id=" + developer, Engine.Log);
            // Only the free edition's offer opens the pro store page.
            Assert.Equal(!pro, Engine.Log.Contains("[device] open URL https://play.google.com/store/apps/details?id=com.example.targetapp.plus"));
        }
        finally { RangeScene.Pro = false; }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void The_vibration_toggle_is_saved_inverted_and_shots_follow_it(bool on)
    {
        Host host = Fresh.Range();
        OpenWeapon(host, 0);
        host.Tap("Level1");
        // With fresh data the toggle starts on.
        Assert.True(Fresh.Get<Toggle>("VibrationToggle").isOn);
        if (!on) host.Tap("VibrationToggle");
        Assert.Equal(on ? 0 : 1, PlayerPrefs.GetInt("vibrationOn"));

        host.Tap("StartButton");
        // 1.5 s of frames lets the round begin before Space fires one shot.
        Engine.Run(1.5f);
        host.Execute("key Space");
        Assert.Equal("4", Text("BulletsLeft"));
        // A shot calls the device's vibrate only while the toggle is on.
        Assert.Equal(on, Engine.Log.Contains("[device] Vibrate(\"\")"));
    }

    [Fact]
    public void A_language_load_relabels_the_scene_and_falls_back_to_local_en()
    {
        Host host = Fresh.Range();
        Assert.Equal("Back", Text("WeaponsBackButtonLabel"));
        // A loaded language replaces the scene's default labels, and screens opened later use it
        // too.
        host.Execute("send Language SetLanguage local_en");
        Assert.Equal("BACK", Text("WeaponsBackButtonLabel"));
        Assert.Equal("MORE GAMES", Text("MoreGamesButtonLabel"));
        OpenWeapon(host, 0);
        host.Tap("Level1");
        Assert.Equal("START", Text("StartButtonLabel"));

        // With no language loaded, GetText returns the key as given.
        TextManager.LoadLanguage(null);
        Assert.Equal("Start", TextManager.GetText("Start"));
        // An unknown language name falls back to local_en, so "Start" becomes "START" while
        // "Required" comes back unchanged.
        TextManager.GetInstance().SetLanguage("no_such_language");
        Assert.Equal("START", TextManager.GetText("Start"));
        Assert.Equal("Required", TextManager.GetText("Required"));
        Assert.Empty(Engine.Errors);
    }
}

/*
 * Tests the precision range from weapon choice to results. Round reaches the range, marks the
 * previous level unlocked in PlayerPrefs, picks the weapon and level, and taps Start. Aim and
 * Shoot then move the gun so its barrel sits at a chosen offset from the target centre and press
 * Space. Results come from LevelManagerScript.Instance, UI Text components, PlayerPrefs and
 * "[device]" log lines. Offer builds the state after a second failed pistol round, which the
 * reward-video tests start from.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
    /// <summary>
    /// Read again on each access, so the fields reflect the current round; after Back, for example,
    /// the gun is null.
    /// </summary>
    static LevelManagerScript Lm => LevelManagerScript.Instance;
    static string Text(string name) => Fresh.Get<Text>(name).text;
    static bool Shown(string name) => Host.Find(name).activeInHierarchy;
    /// <summary>
    /// Counts only exact matches, with the "[device] " prefix added.
    /// </summary>
    static int Logged(string line) => Engine.Log.Count(l => l == "[device] " + line);
    static Color Colour(string name) => Fresh.Get<Text>(name).color;

    /// <summary>Reaches the range, opens the weapon's level list (the level before unlocked, as an
    /// earlier pass leaves it), taps the level and Start, and lets the gun rise.</summary>
    static Host Round(int weapon, int level, float rise = 2f)
    {
        Host host = Fresh.Range();
        // Level unlocks are stored as "gun{weapon}level{n}". Round(0, 1) sets gun0level0, and
        // passing level 1 later sets gun0level1.
        PlayerPrefs.SetInt("gun" + weapon + "level" + (level - 1), 1);
        // Weapon n is reached by n taps on NextWeaponButton before its own button.
        for (int i = 0; i < weapon; i++) host.Tap("NextWeaponButton");
        host.Tap("Weapon" + weapon);
        host.Tap("Level" + level);
        host.Tap("StartButton");
        Engine.Run(rise);
        return host;
    }

    /// <summary>Puts the barrel (dx, dy) half-widths off the target's centre.</summary>
    static void Aim(float dx, float dy)
    {
        // Offsets are measured in target half-widths (extents.x) along both axes. The pass tests
        // show a hit scoring 10 × (1 − offset): 0 gives 10.00, 0.25 gives 7.50 and 0.4 gives 6.00.
        // An offset of 3 lands off the target.
        Bounds b = Lm.precisionTarget.GetComponent<Collider2D>().bounds;
        Vector2 to = (Vector2)b.center + new Vector2(dx, dy) * b.extents.x;
        // Moves the whole gun by the gap between the barrel and the aim point, so the barrel lands
        // exactly on the point; z is unchanged.
        Lm.gun.transform.position += (Vector3)(to - (Vector2)Lm.gunScript.gunBarrel.transform.position);
    }

    static void Shoot(float dx, float dy, float after = 1.5f)
    {
        Aim(dx, dy);
        // One step processes the key press, and the wait lets the shot and its score display
        // resolve.
        Engine.PressKey(KeyCode.Space);
        Engine.Step();
        Engine.Run(after);
    }

    /// <summary>Five shots at one offset, then rest seconds (2: the gun lowers) before the next tap.</summary>
    static void Five(float dx, float rest = 2f)
    {
        // Shots 0.2 s apart. With the default 2 s rest, the gun has lowered before the next tap.
        for (int i = 0; i < 5; i++) Shoot(dx, 0, 0.2f);
        Engine.Run(rest);
    }

    static void Fail() => Five(3);

    /// <summary>A failed pistol level, the device's answer, Replay, and a second failure.</summary>
    static Host Offer(string answer = "ima", bool online = true, int level = 1)
    {
        // The first failure lets the device answer the video-availability question by SendMessage.
        // Reachability is cut before Replay when online is false, and the second failure is the
        // point at which the offer decision is made.
        Host host = Round(0, level);
        Fail();
        Host.Find("GameModeSelection").SendMessage("IzAS_statusRewardVideo", answer);
        if (!online) Application.internetReachability = NetworkReachability.NotReachable;
        host.Tap("ReplayButton");
        Engine.Run(2f);
        Fail();
        return host;
    }

    /// <summary>
    /// Rows give the target scale and camera size for the weapon's distance, and the magazine text
    /// when full and after two shots. A shot at a quarter half-width scores 7.50 in green; the
    /// second shot misses.
    /// </summary>
    [Theory]
    [InlineData(0, 1, 0.7505f, 1.401f, "5 / 9", "3 / 9")]
    [InlineData(1, 1, 0.3752f, 0.7004f, "5 / 30", "3 / 30")]
    [InlineData(2, 19, 0.1134f, 0.2051f, "5 / 5", "3 / 5")]
    public void Start_sets_the_range_for_the_distance_and_a_hit_scores_by_its_distance_from_the_centre(int weapon, int level, float scale, float camera, string full, string after)
    {
        Round(weapon, level);
        Assert.Equal(scale, Lm.precisionTarget.transform.localScale.x, 3);
        Assert.Equal(camera, Lm.precisionCamera.orthographicSize, 3);
        Assert.Equal("Start_Round_16_9", Fresh.Get<Animator>("GameUI").state);
        Assert.True(Lm.gunScript.startReloadFinished);
        Assert.Equal(full, Text("Magazine"));
        string rounds = Text("BulletsLeft");

        Shoot(0.25f, 0, 0);
        Assert.Equal(("7.50", Color.green), (Text("ShotScore"), Colour("ShotScore")));
        Engine.Run(1.5f);
        // The sniper row misses downward and the others to the right. Either way the shot shows
        // MISS and the target ends with three children.
        Shoot(weapon == 2 ? 0 : 2, weapon == 2 ? -2 : 0);
        Assert.Equal(("MISS", 3), (Text("ShotScore"), Lm.precisionTarget.transform.childCount));
        Assert.Equal(((int.Parse(rounds) - 2).ToString(), after), (Text("BulletsLeft"), Text("Magazine")));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void The_sniper_rechambers_between_shots_and_an_empty_magazine_refills_with_what_is_left_and_clicks_only_out_of_a_reload()
    {
        Round(2, 19);
        AudioSource gun = Lm.gun.GetComponent<AudioSource>();
        // The baseline separates the click from earlier gunshot plays.
        int plays = gun.plays;
        Shoot(0, 0, 0);
        Assert.Equal("10.00", Text("ShotScore"));
        // Two Space presses right after a shot: neither fires (6 rounds became 5 after one shot),
        // and together they add only one EmptyClick.
        Engine.PressKey(KeyCode.Space); Engine.Step();
        Engine.PressKey(KeyCode.Space); Engine.Step();
        Assert.Equal("5", Text("BulletsLeft"));
        Assert.Equal(("EmptyClick", plays + 1), (gun.lastPlayed, gun.plays));
        Engine.Run(1.5f);
        // Four more shots 1.5 s apart leave one round overall and an empty magazine. The magazine
        // then refills by itself to "1 / 5" with what is left.
        for (int i = 0; i < 4; i++) Shoot(0, 0);
        Assert.Equal(("1", "0 / 5"), (Text("BulletsLeft"), Text("Magazine")));
        Fresh.Until(() => Text("Magazine") == "1 / 5");
        Assert.True(Lm.canFire);

        // R starts a manual reload and disables the reload button. During the reload, Space plays
        // nothing at all.
        Engine.PressKey(KeyCode.R); Engine.Step();
        Assert.False(Lm.reloadButton.interactable);
        plays = gun.plays;
        Engine.PressKey(KeyCode.Space); Engine.Step();
        Assert.Equal(plays, gun.plays);
        Fresh.Until(() => Lm.reloadButton.interactable);
        Assert.Equal("MagazineIn", Fresh.Get<AudioSource>("GameUI").lastPlayed);
        // The last round fires, and the next Space clicks empty.
        Shoot(0, 0, 0);
        Engine.PressKey(KeyCode.Space); Engine.Step();
        Assert.Equal("EmptyClick", gun.lastPlayed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void The_axes_move_the_gun_within_its_clamp_and_the_slider_is_saved()
    {
        Round(2, 1);
        (double, double) Push(float axis)
        {
            Engine.SetAxis("Horizontal", axis); Engine.SetAxis("Vertical", axis);
            Engine.Run(10f);
            Vector3 v = Lm.precisionCamera.WorldToViewportPoint(Lm.gun.transform.position);
            return (Math.Round(v.x, 3), Math.Round(v.y, 3));
        }
        // +1 stops at (0.6, 0.5) and −1 at (0.3, −0.25), so the clamp is not symmetric about the
        // centre.
        Assert.Equal((0.6, 0.5), Push(1));
        Assert.Equal((0.3, -0.25), Push(-1));

        // Setting the slider writes the sensitivity PlayerPrefs value at once.
        Fresh.Get<Slider>("SensitivitySlider").value = 2.5f;
        Assert.Equal(2.5f, PlayerPrefs.GetFloat("sensitivity"));
    }

    [Fact]
    public void A_pass_unlocks_the_next_level_keeps_the_higher_best_and_a_later_failure_keeps_Next()
    {
        Host host = Round(0, 1);
        // Five centre hits total 50.00. They unlock gun0level1 and save the best under the
        // zero-based key bestScoreGun0level0. The gun is hidden on the results screen.
        Five(0);
        Assert.Equal(("MISSION COMPLETED", Color.green), (Text("LevelStatus"), Colour("LevelStatus")));
        Assert.Equal("50.00", Text("RoundOverScore"));
        Assert.Equal("01\t-\t10.00\t\t-\tHIT", Text("ScoreRow1"));
        Assert.Equal((1, 50f), (PlayerPrefs.GetInt("gun0level1"), PlayerPrefs.GetFloat("bestScoreGun0level0")));
        Assert.True(Fresh.Get<Button>("NextLevelButton").interactable);
        Assert.False(Lm.gun.activeSelf);

        host.Tap("ReplayButton"); Engine.Run(2f);
        // A replay scoring 5 × 7.50 = 37.50 keeps the saved best at 50.
        Five(0.25f);
        Assert.Equal("37.50", Text("RoundOverScore"));
        Assert.Equal(50f, PlayerPrefs.GetFloat("bestScoreGun0level0"));

        host.Tap("ReplayButton"); Engine.Run(2f);
        // After a pass, a later failure still leaves Next enabled because the unlock stays saved.
        Fail();
        Assert.Equal("MISSION FAILED", Text("LevelStatus"));
        Assert.True(Fresh.Get<Button>("NextLevelButton").interactable);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void A_failure_shows_a_miss_per_row_and_leaves_Next_disabled()
    {
        Round(0, 1);
        // The diagonal offset √(0.8² + 0.8²) ≈ 1.13 half-widths is past the scoring radius. The
        // shot text shows "0", and its row reports MISS.
        Shoot(0.8f, 0.8f);
        Assert.Equal("0", Text("ShotScore"));
        for (int i = 0; i < 4; i++) Shoot(3, 0);
        Assert.Equal(("MISSION FAILED", Color.red), (Text("LevelStatus"), Colour("LevelStatus")));
        // Five shots give five rows; row 6 is not shown.
        Assert.Equal(("01\t-\t0.00\t\t-\tMISS", "05\t-\t0.00\t\t-\tMISS", false), (Text("ScoreRow1"), Text("ScoreRow5"), Shown("ScoreRow6")));
        Assert.False(Fresh.Get<Button>("NextLevelButton").interactable);
        Assert.Equal(0, PlayerPrefs.GetInt("gun0level1"));
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(0.40008f, "30.00", "MISSION COMPLETED")]
    [InlineData(0.4002f, "29.99", "MISSION FAILED")]
    public void The_total_is_rounded_to_two_decimals_before_the_pass_check(float off, string total, string status)
    {
        // 10 × (1 − 0.40008) = 5.9992 per shot, and five make 29.996, which rounds to 30.00 and
        // passes. 10 × (1 − 0.4002) = 5.998, and five make 29.99, which fails. The pass line is
        // therefore compared with the rounded total.
        Round(0, 1);
        Five(off);
        Assert.Equal((total, status), (Text("RoundOverScore"), Text("LevelStatus")));
    }

    [Fact]
    public void A_held_fire_button_fires_bursts_when_toggled_and_always_on_full_auto_guns()
    {
        Host host = Round(1, 1);
        Assert.True(Shown("BurstToggle"));
        // Turning bursts on disables the single-shot fire button component, so holding the button
        // drives the firing instead.
        host.Tap("BurstToggle");
        Assert.False(Lm.fireButton.enabled);
        host.Press("FireButton", null);
        // The hold fires at once (5 → 4) and reaches 2 within 0.25 s, a burst of three. Nothing
        // more fires after release.
        Assert.Equal("4", Text("BulletsLeft"));
        Engine.Run(0.25f);
        Assert.Equal("2", Text("BulletsLeft"));
        Engine.Release(); Engine.Step(); Engine.Run(0.5f);
        Assert.Equal("2", Text("BulletsLeft"));

        // Weapon 5 hides the toggle and keeps burst fire on, so a 0.25 s hold also fires three.
        host = Round(5, 1);
        Assert.False(Shown("BurstToggle"));
        Assert.True(Lm.rafalFireToggle.isOn);
        host.Press("FireButton", null);
        Engine.Run(0.25f);
        Engine.Release(); Engine.Step();
        Assert.Equal("2", Text("BulletsLeft"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void A_timed_level_counts_down_in_red_and_ends_with_one_scoreless_shot()
    {
        // Round's short rise is followed by Back and a restart of level 5, after which the test
        // measures time from the restart. 4.5 s later the timer shows 16, counting down from 20.
        Host host = Round(0, 5, 0.5f);
        host.Tap("GameBackButton"); host.Tap("Level5"); host.Tap("StartButton");
        Engine.Run(4.5f);
        Text timer = Fresh.Get<Text>("Timer");
        Assert.Equal("16", timer.text);
        // At 5 seconds the timer turns red and plays Beep.
        Fresh.Until(() => timer.text == "5", 20f);
        Assert.Equal(Color.red, timer.color);
        Assert.Equal("Beep", timer.GetComponent<AudioSource>().lastPlayed);
        Fresh.Until(() => timer.text == "1");
        // Aiming at the centre without firing: when time runs out one shot is taken. It scores
        // 0.00 with an empty result field, and the target gains one child.
        Aim(0, 0);
        Fresh.Until(() => Shown("RoundOver"));
        Assert.Equal(("0", "0.00", "MISSION FAILED"), (timer.text, Text("RoundOverScore"), Text("LevelStatus")));
        Assert.Equal(2, Lm.precisionTarget.transform.childCount);
        Assert.Equal("01\t-\t0.00\t\t-\t", Text("ScoreRow1"));
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(0, 5, "20")]
    [InlineData(10, 25, "30")]
    [InlineData(2, 20, "25")]
    public void The_timer_starts_at_the_level_time_plus_the_bonus_of_weapons_10_and_2(int weapon, int level, string time)
    {
        // A rise of 0 reads the timer before it starts counting. The bonus weapons 10 and 2 start
        // higher than weapon 0.
        Round(weapon, level, 0);
        Assert.Equal(time, Text("Timer"));
    }

    [Theory]
    [InlineData("ima", true, true)]
    [InlineData("nema", true, false)]
    [InlineData("ima", false, false)]
    public void The_second_failure_offers_the_video_only_when_the_device_has_one_online(string answer, bool online, bool offered)
    {
        // The device is asked once per offer. The video menu replaces the results only when the
        // device answered "ima" and the network is reachable, and while it shows, the fire button
        // is not interactable.
        Offer(answer, online);
        Assert.Equal(1, Logged("ImaLiVideoReward(\"\")"));
        Assert.Equal((offered, !offered), (Shown("VideoAdMenu"), Shown("RoundOver")));
        Assert.Equal(!offered, Lm.fireButton.interactable);
    }

    [Theory]
    [InlineData("IzAS_OdgledaoVideo", 1, false)]
    [InlineData("onIncomplete", 5, true)]
    public void Watch_then_Claim_gives_two_red_bonus_shots_and_five_seconds_when_timed(string reply, int level, bool timed)
    {
        // Level 5 is timed, so the offer also shows the bonus time.
        Host host = Offer(level: level);
        Assert.Equal(timed, Shown("BonusTimeOffer"));
        host.Tap("WatchButton");
        Assert.Equal((1, false), (Logged("ShowRewardVide0(\"\")"), Shown("VideoAdMenu")));
        // Both a completed reply and "onIncomplete" lead to the claim screen.
        Host.Find("GameModeSelection").SendMessage(reply, "");
        Assert.Equal((true, timed), (Shown("AfterRewardVideo"), Shown("BonusTime")));
        Engine.Run(1f);
        string left = Text("Timer");
        // Claiming sets two rounds and, on a timed level, adds 5 s to the timer as read just
        // before.
        host.Tap("ClaimButton");
        Assert.Equal("2", Text("BulletsLeft"));
        if (timed) Assert.Equal((int.Parse(left) + 5).ToString(), Text("Timer"));
        Engine.Run(2f);
        // The five earlier shots all missed, so the total comes only from the two bonus hits
        // (20.00). They appear as rows 6 and 7 in red, while row 5 stays white.
        Shoot(0, 0, 0.2f); Shoot(0, 0, 0.2f);
        Assert.Equal("20.00", Text("RoundOverScore"));
        Assert.Equal("07\t-\t10.00\t\t-\tHIT", Text("ScoreRow7"));
        Assert.Equal(new[] { Color.white, Color.red, Color.red },
            new[] { "ScoreRow5", "ScoreRow6", "ScoreRow7" }.Select(Colour).ToArray());
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("SkipButton")]
    [InlineData("GameBackButton")]
    [InlineData("Escape")]
    public void Skip_Back_or_Escape_on_the_offer_ends_the_round(string how)
    {
        Host host = Offer();
        // Escape is sent as a key press; the other two options are button taps.
        if (how == "Escape") { Engine.PressKey(KeyCode.Escape); Engine.Step(); }
        else host.Tap(how);
        // Each way closes the offer, shows the results with the end animation and re-enables the
        // fire button. After 2 s the gun is hidden.
        Assert.Equal((false, true), (Shown("VideoAdMenu"), Shown("RoundOver")));
        Assert.Equal("End_Round_16_9", Fresh.Get<Animator>("GameUI").state);
        Assert.True(Lm.fireButton.interactable);
        Engine.Run(2f);
        Assert.False(Lm.gun.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Replay_Next_Back_Escape_and_Home_step_through_the_range()
    {
        Host host = Round(0, 1);
        // A 0.5 s rest keeps the results open for the Next tap.
        Five(0, 0.5f);
        host.Tap("NextLevelButton");
        Assert.Equal((true, false), (Shown("SelectPrecisionLevels"), Shown("GameUI")));
        host.Tap("Level2");
        host.Tap("StartButton");
        Assert.Equal("Level\n2", Text("LevelName"));
        Engine.Run(2f);
        Assert.True(Lm.gun.activeSelf);
        // Back returns to the level list and destroys the gun, so Lm.gun compares equal to null
        // under Unity's overloaded equality. A following Escape goes up to the weapon menu.
        host.Tap("GameBackButton");
        Assert.True(Shown("SelectPrecisionLevels"));
        Assert.True(Lm.gun == null);
        Engine.PressKey(KeyCode.Escape); Engine.Step();
        Assert.True(Shown("ChooseWeaponMenu"));

        host.Tap("Weapon0"); host.Tap("Level1"); host.Tap("StartButton");
        Engine.Run(2f);
        Five(3, 0.5f);
        // Replay hides the results at once and restores five rounds before the gun rises again.
        host.Tap("ReplayButton");
        Assert.Equal((false, "5"), (Shown("RoundOver"), Text("BulletsLeft")));
        Engine.Run(2f);
        Assert.True(Lm.gun.activeSelf);
        Fail();
        host.Tap("HomeButton");
        Assert.True(Shown("ChooseWeaponMenu"));
        Assert.False(Shown("GameUI"));
        // Escape from the weapon menu loads scene 0.
        Engine.PressKey(KeyCode.Escape); Engine.Step();
        Assert.Equal(0, Application.loadedLevel);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Rows: sniper level 21 and pistol level 31 sweep the target, sniper level 20 does not.
    /// </summary>
    [Theory]
    [InlineData(2, 21, true)]
    [InlineData(0, 31, true)]
    [InlineData(2, 20, false)]
    public void Late_levels_sweep_the_target_and_breath_messages_drift_and_stop_the_gun_also_after_Next(int weapon, int level, bool sweeps)
    {
        Host host = Round(weapon, level, 0);
        Transform target = Lm.precisionTarget.transform;
        float left = 0;
        // Each loop pass also steps a frame. left starts at 0, so a target that never moves leaves
        // it at 0. A sweeping target reaches −2 × its scale and has moved back right by the end.
        for (int i = 0; i < 150; i++, Engine.Step()) left = Math.Min(left, target.position.x);
        Assert.Equal(sweeps ? -2 * target.localScale.x : 0, left, 4);
        Assert.Equal(sweeps, target.position.x > left);

        GameObject bar = Host.Find("BreathBar");
        // Sends a breath message to the bar and returns how far the gun moved in the following
        // second.
        float Drift(string message)
        {
            Vector3 from = Lm.gun.transform.position;
            bar.SendMessage(message);
            Engine.Run(1f);
            return Vector3.Distance(from, Lm.gun.transform.position);
        }
        Assert.True(Drift("MoveAim") > 0.001f);
        Assert.True(Drift("StopCoroutine") < 0.0001f);

        // Shoots until the round ends (at most 30 shots), then takes Next into the following level
        // to check that the drift works there too.
        for (int i = 0; i < 30 && !Shown("RoundOver"); i++) Shoot(0, 0);
        Engine.Run(2f);
        host.Tap("NextLevelButton"); host.Tap("Level" + (level + 1)); host.Tap("StartButton");
        Engine.Run(2f);
        Assert.True(Drift("MoveAim") > 0.001f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Clouds_are_tinted_for_the_band_at_most_three_each_sends_the_next_Back_clears()
    {
        Host host = Round(0, 11);
        CloudManagerScript sky = Fresh.Get<CloudManagerScript>("CloudManager");
        // On level 11 the first cloud takes the road colour.
        Assert.Equal(sky.roadColor, sky.clouds[0].GetComponent<SpriteRenderer>().color);
        // Three requests activate three of the four clouds. Waiting up to 60 s for the fourth to
        // appear shows a new one starts only while at most three are active.
        for (int i = 0; i < 3; i++) Host.Find("CloudManager").SendMessage("GenerateCloud");
        Assert.Equal(new[] { true, true, true, false }, sky.clouds.Select(c => c.activeSelf));
        Fresh.Until(() => sky.clouds[3].activeSelf, 60f);
        Assert.Equal(3, sky.clouds.Count(c => c.activeSelf));

        // Back makes every cloud inactive and moves it to the left position.
        host.Tap("GameBackButton");
        Assert.All(sky.clouds, c => Assert.Equal((false, sky.leftPosition.transform.position), (c.activeSelf, c.transform.position)));
        host.Tap("Level11"); host.Tap("StartButton");
        for (int i = 0; i < 2; i++) Host.Find("CloudManager").SendMessage("GenerateCloud");
        // After a restart, two requests and 45 s bring back three active clouds.
        Engine.Run(45f);
        Assert.Equal(3, sky.clouds.Count(c => c.activeSelf));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Rounds_hide_the_banner_vibrate_report_weapon_and_failures_and_every_fifth_shows_an_ad()
    {
        Host host = Round(0, 1);
        // The last HideBanner comes after the last ShowBanner, so the banner is hidden during
        // play.
        Assert.True(Engine.Log.LastIndexOf("[device] HideBanner(\"\")") > Engine.Log.LastIndexOf("[device] ShowBanner(\"\")"));
        Assert.Equal(1, Logged("callFlurry(\"MG_Precision_WeaponSelected***Gun0(Clone)_0\")"));
        // Each failed round of five misses adds five Vibrate lines and one failure report. The ad
        // line first appears in round 5, and its count stays 1 through round 10.
        for (int round = 1; round <= 10; round++)
        {
            if (round > 1) { host.Tap("ReplayButton"); Engine.Run(2f); }
            Fail();
            Assert.Equal(round * 5, Logged("Vibrate(\"\")"));
            Assert.Equal(round, Logged("callFlurry(\"MG_Precision_PistolLevels***Level_1_FAILED\")"));
            Assert.Equal(round < 5 ? 0 : 1, Logged("Galdetia_Reklame_Set1(\"\")"));
        }
        host.Tap("HomeButton");
        // Home shows the banner as the last device call.
        Assert.Equal("[device] ShowBanner(\"\")", Engine.Log.Last(l => l.StartsWith("[device]")));
        Assert.Empty(Engine.Errors);
    }
}

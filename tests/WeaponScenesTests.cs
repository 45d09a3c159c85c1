/*
 * Drives the Bazooka, MP7 and Shotgun scenes through taps, presses, drags and stepped time. After
 * each action it checks counter text, animation clips, sounds, particle plays, static weapon flags
 * and device calls in the engine log. Each test starts from Load, and the helpers look objects up
 * by name at call time, so they always see the current scene's copies. Every test ends by
 * asserting the engine logged no errors.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponScenesTests
{
    /// <summary>
    /// Both names carry the "(Clone)" suffix because the grenade and shell are instantiated copies;
    /// finding by name reaches whichever copy currently exists.
    /// </summary>
    const string Grenade = "bz_011_bulletB(Clone)", Shell = "sp_010_bullet(Clone)";

    /// <summary>
    /// Counter text in "loaded/capacity" form, for example "0/1" for an empty bazooka.
    /// </summary>
    static string Count => Fresh.Get<Text>("txt_bullets_num").text;
    static string Clip(string name) => Fresh.Get<Animation>(name).clip;
    static AudioSource Sound(string name) => Fresh.Get<AudioSource>(name);
    static int Plays(string name) => Fresh.Get<ParticleSystem>(name).plays;
    /// <summary>
    /// Counts only log entries equal to this exact device call with an empty argument; the same
    /// call with any other argument is not counted.
    /// </summary>
    static int Ads => Engine.Log.Count(l => l == "[device] Galdetia_Reklame_Set1(\"\")");

    static Host Load(string scene)
    {
        // Starting a fresh host before the scene loads keeps state from an earlier test out of
        // this one; the single Step lets the scene's start-up run before anything is asserted.
        Host host = Fresh.Start();
        Engine.LoadScene(scene);
        Engine.Step();
        return host;
    }

    /// <summary>The grenade pressed, dragged to a world point's place on screen and released there.</summary>
    static void DropGrenade(Host host, Vector3 at)
    {
        host.Press(Grenade, null);
        // The grenade is dragged to where the world point appears on screen. The Step before
        // Release lets the drag land there, and the final Step lets the release handling run.
        Engine.Drag(Camera.main.WorldToScreenPoint(at));
        Engine.Step();
        Engine.Release();
        Engine.Step();
    }

    /// <summary>
    /// Read on each use from the scene's tube object, so drops aim at its current position.
    /// </summary>
    static Vector3 Tube => Host.Find("bz_011_cev").transform.position;

    /// <summary>Loads, launches, and removes the grenade as the launch animation does; a new one is there after.</summary>
    static void LoadAndLaunch(Host host)
    {
        // 0.4 s covers the grenade going in, which the first test shows takes 0.3 s. The message
        // then stands in for the launch animation's removal, and 2.3 s covers the 1.6 s + 0.2 s
        // after which a new grenade exists.
        DropGrenade(host, Tube);
        Engine.Run(0.4f);
        host.Tap("bz_011_trigger");
        Engine.Run(1f);
        Host.Find(Grenade).SendMessage("UnistiME");
        Engine.Run(2.3f);
    }

    [Fact]
    public void Bazooka_grenade_dragged_into_the_tube_loads_and_the_trigger_launches_it()
    {
        Host host = Load("Bazooka");
        Assert.Equal("0/1", Count);
        DropGrenade(host, Tube);
        Assert.Equal("GranUlazi", Clip(Grenade));
        Engine.Run(0.3f);
        // After 0.3 s the counter, the grenade's load sound and the static loaded flag all show
        // the grenade as loaded.
        Assert.Equal(("1/1", "GrenadeIn", true), (Count, Sound(Grenade).lastPlayed, bz_bullet.bz_loaded));

        // Press rather than Tap keeps the pointer held, and the recoil clip starts at once; the
        // release comes only after the launch checks.
        host.Press("bz_011_trigger", null);
        Assert.Equal("bazooka_recoil", Clip("MasterParent"));
        Engine.Run(0.5f);
        Assert.Equal(("bz_bullet_launch", "BazookaShot", 1), (Clip(Grenade), Sound("bz_011_trigger").lastPlayed, Plays("eff_pucaj")));
        Assert.True(Host.Find(Grenade + "/bz_011_explosion").activeInHierarchy);
        Assert.Contains("[device] Vibrate(\"\")", Engine.Log);
        Engine.Release();
        Engine.Step();
        // The counter drops back to empty only once the held trigger is released.
        Assert.Equal("0/1", Count);
        Engine.Run(1f);
        Assert.Equal(("Explosion", 1), (Sound("bz_011_trigger").lastPlayed, Plays("CameraSmoke")));

        Host.Find(Grenade).SendMessage("UnistiME");
        Engine.Run(1.6f);
        // 1.6 s after the message the grenade is gone; 0.2 s later a new one sits under the
        // Bazooka object, ready for the next load.
        Assert.Null(GameObject.Find(Grenade));
        Engine.Run(0.2f);
        Assert.Equal("Bazooka", GameObject.Find(Grenade).transform.parent.name);
        Assert.Equal(0, Ads);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Bazooka_refuses_a_grenade_released_outside_the_tube_and_a_trigger_with_none_loaded()
    {
        Host host = Load("Bazooka");
        // A point away from the tube makes the grenade play its spawn clip with the Locked sound
        // instead of going in.
        DropGrenade(host, new Vector3(-4, 0, 0));
        Assert.Equal(("GranSpawn", "Locked"), (Clip(Grenade), Sound(Grenade).lastPlayed));
        Engine.Run(1f);
        Assert.Equal(("0/1", false), (Count, bz_bullet.bz_loaded));

        host.Tap("bz_011_trigger");
        Engine.Run(1f);
        // One tap gives exactly one click. The empty MasterParent clip below shows that the recoil
        // never started.
        Assert.Equal(("Locked", 1), (Sound("bz_011_trigger").lastPlayed, Sound("bz_011_trigger").plays));
        Assert.Equal(("", "GranSpawn", 0), (Clip("MasterParent"), Clip(Grenade), Plays("eff_pucaj")));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>The load message, on its own or while a dragged-in grenade is going in.</summary>
    [Theory]
    [InlineData(false, "GranUlazi2")]
    [InlineData(true, "GranUlazi")]
    public void Bazooka_load_message_plays_the_grenade_sound_once(bool dropped, string clip)
    {
        Host host = Load("Bazooka");
        // Whether or not a drop is already under way, the message loads once: the grenade sound
        // plays a single time and the counter stops at 1/1.
        if (dropped) DropGrenade(host, Tube);
        Host.Find(Grenade).SendMessage("DodajMetak");
        Engine.Run(0.5f);
        Assert.Equal((clip, "1/1", 1, true), (Clip(Grenade), Count, Sound(Grenade).plays, bz_bullet.bz_loaded));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Every_fourth_bazooka_launch_asks_for_an_interstitial()
    {
        Host host = Load("Bazooka");
        // Three launches request nothing; the fourth requests one.
        for (int i = 0; i < 3; i++) LoadAndLaunch(host);
        Assert.Equal(0, Ads);
        LoadAndLaunch(host);
        Assert.Equal(1, Ads);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MP7_clip_stock_and_handle_taps_toggle_their_animations_and_sounds()
    {
        Host host = Load("MP7");
        Assert.Equal("0/30", Count);
        host.Tap("mp_012_clip_full");
        Assert.Equal(("30/30", "mp_clip_up", "ClipIn"), (Count, Clip("mp_012_clip_full"), Sound("mp_012_clip_full").lastPlayed));
        Engine.Run(0.2f);
        // The z angle must fall within 0.1–1.25 degrees 0.2 s after the clip goes in. Since
        // eulerAngles are 0–360, a tilt the other way (about 359) fails this check.
        Assert.InRange(Host.Find("MasterParent").transform.eulerAngles.z, 0.1f, 1.25f);
        host.Tap("mp_012_clip_full");
        Assert.Equal(("0/30", "mp_clip_down", "ClipOut"), (Count, Clip("mp_012_clip_full"), Sound("mp_012_clip_full").lastPlayed));
        // Each tuple gives the part, the clip after the first and second tap, and the sound for
        // each. The handle plays Cock both ways, so its play count of 2 is what tells the taps
        // apart.
        foreach ((string part, string on, string off, string sIn, string sOut) in new[] {
            ("mp_012_gunstock", "mp_gunstock_closed", "mp_gunstock_open", "StockIn", "StockOut"), ("mp_012_handle", "mp_handle_closed", "mp_handle_open", "Cock", "Cock") })
        {
            host.Tap(part);
            Assert.Equal((on, sIn), (Clip(part), Sound(part).lastPlayed));
            host.Tap(part);
            Assert.Equal((off, sOut, 2), (Clip(part), Sound(part).lastPlayed, Sound(part).plays));
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MP7_trigger_fires_a_chambered_round_and_the_clip_out_keeps_it()
    {
        Host host = Load("MP7");
        host.Tap("mp_012_clip_full");
        host.Tap("mp_012_trigger");
        // With the clip in but the handle never tapped, the trigger only clicks and the counter
        // stays 30/30.
        Assert.Equal(("30/30", "Locked", 0), (Count, Sound("mp_012_trigger").lastPlayed, mp_trigger.P));
        host.Tap("mp_012_handle");
        host.Tap("mp_012_trigger");
        Assert.Equal(("29/30", "MP7Shot", 1), (Count, Sound("mp_012_trigger").lastPlayed, mp_trigger.P));
        // Taking the clip out after one shot leaves 1/30, and putting it back in shows 31/30: 30
        // from the clip plus the one that stayed.
        host.Tap("mp_012_clip_full");
        Assert.Equal("1/30", Count);
        host.Tap("mp_012_clip_full");
        Assert.Equal("31/30", Count);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Rounds fired through the trigger, a fresh clip in and the handle tapped whenever the count runs out.</summary>
    [Theory]
    [InlineData(119, 0, 119, "1/30")]
    [InlineData(120, 1, 0, "0/30")]
    public void MP7_clip_out_asks_for_an_interstitial_once_120_shots_are_counted(int shots, int ads, int after, string left)
    {
        Host host = Load("MP7");
        for (int i = 0; i < shots; i++)
        {
            // When the count hits zero, an inserted clip is pulled out, a fresh one goes in and
            // the handle is tapped. With 119 shots (three clips plus 29), one round remains; with
            // 120, the fourth clip is empty.
            if (mp7_bullets.Bullets_MP7 == 0)
            {
                if (mp_clip_script.mp_clip) host.Tap("mp_012_clip_full");
                host.Tap("mp_012_clip_full");
                host.Tap("mp_012_handle");
            }
            host.Tap("mp_012_trigger");
        }
        // The firing alone requests nothing; the request is checked only on the clip-out tap that
        // follows.
        Assert.Equal(0, Ads);
        host.Tap("mp_012_clip_full");
        Assert.Equal((ads, after, left), (Ads, mp_trigger.P, Count));
        Assert.Empty(Engine.Errors);
    }

    static void Pull(Host host)
    {
        // Holds the trigger for 0.5 s, then releases it and steps so the release is handled.
        host.Press("sp_010_trigger", null);
        Engine.Run(0.5f);
        Engine.Release();
        Engine.Step();
    }

    /// <summary>Clip in, safety to fire, then the pump before each shot; a pull without pumping clicks.</summary>
    [Fact]
    public void Shotgun_fires_one_shell_a_pump_and_pull_and_the_last_hides_its_sprite()
    {
        Host host = Load("Shotgun");
        // The shell starts parented under Spas; after it is destroyed, the test waits until the
        // scene puts a new one back.
        Assert.Equal("Spas", Host.Find(Shell).transform.parent.name);
        Object.Destroy(Host.Find(Shell));
        Engine.Step();
        Assert.Null(GameObject.Find(Shell));
        Fresh.Until(() => GameObject.Find(Shell) != null, 0.9f);
        Assert.NotNull(GameObject.Find(Shell));

        host.Tap("sp_010_clip");
        host.Tap("sp_010_lock");
        // The clip plus the safety tap give 8/8.
        Assert.Equal(("8/8", "ClipIn"), (Count, Sound("sp_010_clip").lastPlayed));
        host.Tap("sp_010_reload");
        Pull(host);
        Assert.Equal(("7/8", "SpasShot", "sp_recoil_back", 1), (Count, Sound("sp_010_trigger").lastPlayed, Clip("MasterParent"), Plays("eff_pucaj")));
        // A second pull without pumping clicks and leaves the count at 7/8.
        Pull(host);
        Assert.Equal(("7/8", "Locked"), (Count, Sound("sp_010_trigger").lastPlayed));
        // Each pump and pull spends one shell. The sprite stays enabled only while shells remain,
        // so 0/8 hides it.
        for (int left = 6; left >= 0; left--)
        {
            host.Tap("sp_010_reload");
            Pull(host);
            Assert.Equal(($"{left}/8", left > 0), (Count, Fresh.Get<SpriteRenderer>("BulletSprite").enabled));
        }
        host.Tap("sp_010_reload"); // no shell to chamber: clicks for not rearmed, not chambered, no shells
        Pull(host);
        // Eight effect plays match eight shots. The trigger's 12 plays are those 8 shots, the 1
        // earlier click and the 3 clicks of this final pull.
        Assert.Equal(("Locked", 8, 8 + 1 + 3), (Sound("sp_010_trigger").lastPlayed, Plays("eff_pucaj"), Sound("sp_010_trigger").plays));
        // Exactly one vibration per shot.
        Assert.Equal(8, Engine.Log.Count(l => l == "[device] Vibrate(\"\")"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>The gun made ready through its controls, then one of them undone; a second touch
    /// holds the pump back while the trigger is pulled.</summary>
    [Theory]
    [InlineData("clip out", "1/8")]
    [InlineData("locked", "8/8")]
    [InlineData("not reloaded", "8/8")]
    [InlineData("reloading", "8/8")]
    public void Shotgun_press_that_cannot_fire_clicks_once_per_press(string why, string left)
    {
        Host host = Load("Shotgun");
        host.Tap("sp_010_clip");
        host.Tap("sp_010_lock");
        // Each case makes the gun ready and then undoes one step. "reloading" presses the pump
        // without releasing it, so each trigger press is a second touch.
        if (why != "not reloaded") host.Tap("sp_010_reload");
        if (why == "clip out") host.Tap("sp_010_clip");
        if (why == "locked") host.Tap("sp_010_lock");
        if (why == "reloading") host.Press("sp_010_reload", null);
        for (int press = 1; press <= 2; press++)
        {
            host.Press("sp_010_trigger", null);
            Engine.Run(0.5f);
            // The play count equals the press number, so a held press clicks once, not on every
            // frame it is held.
            Assert.Equal((press, "Locked"), (Sound("sp_010_trigger").plays, Sound("sp_010_trigger").lastPlayed));
            Engine.Release();
            Engine.Step();
        }
        // Pumping and then removing the clip leaves 1/8; every case fires no effect.
        Assert.Equal((left, 0), (Count, Plays("eff_pucaj")));
        Assert.Empty(Engine.Errors);
    }
}

using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponScenesTests
{
    const string Grenade = "bz_011_bulletB(Clone)", Shell = "sp_010_bullet(Clone)";

    static string Count => Fresh.Get<Text>("txt_bullets_num").text;
    static string Clip(string name) => Fresh.Get<Animation>(name).clip;
    static AudioSource Sound(string name) => Fresh.Get<AudioSource>(name);
    static int Plays(string name) => Fresh.Get<ParticleSystem>(name).plays;
    static int Ads => Engine.Log.Count(l => l == "[device] Galdetia_Reklame_Set1(\"\")");

    static Host Load(string scene)
    {
        Host host = Fresh.Start();
        Engine.LoadScene(scene);
        Engine.Step();
        return host;
    }

    /// <summary>The grenade pressed, dragged to a world point's place on screen and released there.</summary>
    static void DropGrenade(Host host, Vector3 at)
    {
        host.Press(Grenade, null);
        Engine.Drag(Camera.main.WorldToScreenPoint(at));
        Engine.Step();
        Engine.Release();
        Engine.Step();
    }

    static Vector3 Tube => Host.Find("bz_011_cev").transform.position;

    /// <summary>Loads, launches, and removes the grenade as the launch animation does; a new one is there after.</summary>
    static void LoadAndLaunch(Host host)
    {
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
        Assert.Equal(("1/1", "GrenadeIn", true), (Count, Sound(Grenade).lastPlayed, bz_bullet.bz_loaded));

        host.Press("bz_011_trigger", null);
        Assert.Equal("bazooka_recoil", Clip("MasterParent"));
        Engine.Run(0.5f);
        Assert.Equal(("bz_bullet_launch", "BazookaShot", 1), (Clip(Grenade), Sound("bz_011_trigger").lastPlayed, Plays("eff_pucaj")));
        Assert.True(Host.Find(Grenade + "/bz_011_explosion").activeInHierarchy);
        Assert.Contains("[device] Vibrate(\"\")", Engine.Log);
        Engine.Release();
        Engine.Step();
        Assert.Equal("0/1", Count);
        Engine.Run(1f);
        Assert.Equal(("Explosion", 1), (Sound("bz_011_trigger").lastPlayed, Plays("CameraSmoke")));

        Host.Find(Grenade).SendMessage("UnistiME");
        Engine.Run(1.6f);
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
        DropGrenade(host, new Vector3(-4, 0, 0));
        Assert.Equal(("GranSpawn", "Locked"), (Clip(Grenade), Sound(Grenade).lastPlayed));
        Engine.Run(1f);
        Assert.Equal(("0/1", false), (Count, bz_bullet.bz_loaded));

        host.Tap("bz_011_trigger");
        Engine.Run(1f);
        Assert.Equal(("Locked", 1), (Sound("bz_011_trigger").lastPlayed, Sound("bz_011_trigger").plays));
        Assert.Equal(("", "GranSpawn", 0), (Clip("MasterParent"), Clip(Grenade), Plays("eff_pucaj")));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Every_fourth_bazooka_launch_asks_for_an_interstitial()
    {
        Host host = Load("Bazooka");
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
        Assert.InRange(Host.Find("MasterParent").transform.eulerAngles.z, 0.1f, 1.25f);
        host.Tap("mp_012_clip_full");
        Assert.Equal(("0/30", "mp_clip_down", "ClipOut"), (Count, Clip("mp_012_clip_full"), Sound("mp_012_clip_full").lastPlayed));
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
    public void MP7_clip_out_keeps_the_chambered_round_and_the_next_clip_adds_to_it()
    {
        Host host = Load("MP7");
        host.Tap("mp_012_clip_full");
        mp_reload.mp_OnceReloaded = true;
        host.Tap("mp_012_clip_full");
        Assert.Equal("1/30", Count);
        host.Tap("mp_012_clip_full");
        Assert.Equal("31/30", Count);
    }

    [Theory]
    [InlineData(119, 0, 119)]
    [InlineData(120, 1, 0)]
    public void MP7_clip_out_asks_for_an_interstitial_once_120_shots_are_counted(int shots, int ads, int after)
    {
        Host host = Load("MP7");
        host.Tap("mp_012_clip_full");
        mp_trigger.P = shots;
        host.Tap("mp_012_clip_full");
        Assert.Equal((ads, after, "0/30"), (Ads, mp_trigger.P, Count));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Flags as the clip button, lock and pump set them when the gun is ready, and the shells.</summary>
    static void Ready(int shells)
    {
        sp_clip_button.sp_clip = sp_lock.sp_fire = sp_reload_right_script.sp_OnceReloaded = true;
        Fresh.Get<spas_bullets>("spas_gui_bullets").set_bulets_spas(shells);
        Engine.Step();
    }

    /// <summary>Shells and flags as the missing pickup, clip, lock and pump scripts set them; the
    /// pump rearms (sp_clicked) between shots.</summary>
    [Fact]
    public void Shotgun_fires_one_shell_a_press_when_ready_and_the_last_hides_its_sprite()
    {
        Host host = Load("Shotgun");
        Assert.Equal("Spas", Host.Find(Shell).transform.parent.name);
        Object.Destroy(Host.Find(Shell));
        Engine.Step();
        Assert.Null(GameObject.Find(Shell));
        Fresh.Until(() => GameObject.Find(Shell) != null, 0.9f);
        Assert.NotNull(GameObject.Find(Shell));

        Ready(2);
        foreach ((string left, bool sprite) in new[] { ("1/8", true), ("0/8", false) })
        {
            sp_trigger.sp_clicked = false;
            host.Press("sp_010_trigger", null);
            Engine.Run(0.5f);
            Assert.Equal((left, sprite), (Count, Fresh.Get<SpriteRenderer>("BulletSprite").enabled));
            Engine.Release();
            Engine.Step();
        }
        Assert.Equal(("sp_recoil_back", 2), (Clip("MasterParent"), Plays("eff_pucaj")));
        Assert.Equal(("SpasShot", 2, "sp_trigger_pull_off"), (Sound("sp_010_trigger").lastPlayed, Sound("sp_010_trigger").plays, Clip("sp_010_trigger")));
        Assert.Equal(2, Engine.Log.Count(l => l == "[device] Vibrate(\"\")"));
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("clip out", 1)]
    [InlineData("locked", 1)]
    [InlineData("not reloaded", 1)]
    [InlineData("no shells", 2)]
    [InlineData("reloading", 1)]
    [InlineData("clicked", 1)]
    public void Shotgun_press_that_cannot_fire_clicks_once_per_press(string why, int clicks)
    {
        Host host = Load("Shotgun");
        Ready(why == "no shells" ? 0 : 3);
        switch (why)
        {
            case "clip out": sp_clip_button.sp_clip = false; break;
            case "locked": sp_lock.sp_locked = !(sp_lock.sp_fire = false); break;
            case "not reloaded": sp_reload_right_script.sp_OnceReloaded = false; break;
            case "reloading": sp_reload_right_script.reload_part_back_sp = true; break;
            case "clicked": sp_trigger.sp_clicked = true; break;
        }
        for (int press = 1; press <= 2; press++)
        {
            host.Press("sp_010_trigger", null);
            Engine.Run(0.5f);
            Assert.Equal((press * clicks, "Locked"), (Sound("sp_010_trigger").plays, Sound("sp_010_trigger").lastPlayed));
            Engine.Release();
            Engine.Step();
        }
        Assert.Equal((why == "no shells" ? "0/8" : "3/8", 0), (Count, Plays("eff_pucaj")));
        Assert.Empty(Engine.Errors);
    }
}

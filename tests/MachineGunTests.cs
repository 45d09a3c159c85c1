using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class MachineGunTests
{
    // At the default 1920x1080 the scene's camera shows 100 pixels a world unit: the panel sits at
    // (660, 740), the handle at rest at (1160, 640), and one unit of the handle's local travel
    // (scale 2) is 200 pixels.
    static Host Scene()
    {
        Host host = Fresh.Start();
        Engine.LoadScene("MachineGun");
        Engine.Run(1.2f);
        return host;
    }

    static void Swipe(Host host, float dx, float dy)
    {
        host.Press("PanelUp", new Vector3(660, 740, 0));
        Engine.Drag(new Vector3(660 + dx, 740 + dy, 0));
        Engine.Step();
        Engine.Release();
        Engine.Step();
    }

    /// <summary>Presses the handle at rest, drags it through the given local x stops (0 rest, -1
    /// full back), one frame each, and lets go.</summary>
    static void Stroke(Host host, params float[] stops)
    {
        host.Press("Handle", new Vector3(1160, 640, 0));
        foreach (float x in stops)
        {
            Engine.Drag(new Vector3(1160 + 200 * x, 640, 0));
            Engine.Step();
        }
        Engine.Release();
        Engine.Step();
    }

    static SpriteRenderer Chamber => Fresh.Get<SpriteRenderer>("metakCev");

    /// <summary>Presses of the Trigger, the clip taken out and put back through Magazine whenever
    /// the count is 0.</summary>
    static void Shoot(Host host, int shots)
    {
        for (int i = 0; i < shots; i++)
        {
            if (bulletsNo_MG.Bullets == 0)
            {
                host.Tap("Magazine");
                host.Tap("Magazine");
            }
            host.Tap("Trigger");
        }
    }

    [Fact]
    public void Swipes_open_and_close_the_panel_toward_its_state_only_the_pitch_and_opening_after_four_magazines_of_shots_asks_for_an_interstitial()
    {
        Host host = Scene();
        Animation cover = Fresh.Get<Animation>("PanelUp");
        AudioSource button = Fresh.Get<AudioSource>("PanelUp");
        Transform gun = Host.Find("MasterParent").transform;
        int max = bulletsNo_MG.max_bullets;
        host.Tap("Magazine");
        Stroke(host, -1.3f, 0.2f);
        Shoot(host, 4 * max - 1);
        Assert.Equal(("GatlingShot", 4 * max - 1), (Fresh.Get<AudioSource>("Trigger").lastPlayed, gatlingtrigger.P));

        Swipe(host, 200, 0);
        Assert.True(PanelUp_MG.panelOpen);
        Assert.Equal("panelOpen", cover.clip);
        Assert.Equal(0.96f, button.pitch, 3);
        Assert.Equal(4 * max - 1, gatlingtrigger.P);
        Swipe(host, 0, 200);
        Assert.True(PanelUp_MG.panelOpen);
        Assert.Equal(1.8f, button.pitch, 3);

        float tilt = gun.eulerAngles.z;
        Swipe(host, -200, 0);
        Assert.False(PanelUp_MG.panelOpen);
        Assert.Equal("panelClosed", cover.clip);
        Assert.Equal(1.1f, button.pitch, 3);
        Engine.Run(0.7f);
        Assert.True(gun.eulerAngles.z > tilt + 0.1f);
        Assert.Equal("PanelOn2", button.lastPlayed);
        Swipe(host, 0, -200);
        Assert.False(PanelUp_MG.panelOpen);
        Assert.Equal(1.8f, button.pitch, 3);

        Shoot(host, 1);
        Swipe(host, 0, 200);
        Assert.True(PanelUp_MG.panelOpen);
        Assert.Equal(0, gatlingtrigger.P);
        Swipe(host, 0, -200);
        Assert.False(PanelUp_MG.panelOpen);
        Assert.Equal(new[] { "[device] Galdetia_Reklame_Set1(\"\")" }, Engine.Log.Where(l => l.StartsWith("[device]")));

        host.Tap("PanelUp");
        Assert.True(PanelUp_MG.panelOpen);
        Assert.Equal("panelOpen", cover.clip);
        host.Tap("PanelUp");
        Assert.False(PanelUp_MG.panelOpen);
        Assert.Equal("panelClosed", cover.clip);
        Assert.Empty(Engine.Errors);
    }

    // Horizontal swipes lie within 30 degrees of the x axis, vertical ones within about 60 degrees
    // of the y axis.
    [Theory]
    [InlineData(200, 90, false, true, 0.96f)]
    [InlineData(200, 140, false, true, 0.96f)]
    [InlineData(200, -140, false, false, 1.8f)]
    [InlineData(-200, 90, true, false, 1.1f)]
    [InlineData(-200, 140, true, true, 1.8f)]
    public void A_swipe_counts_by_its_angle(float dx, float dy, bool open, bool opened, float pitch)
    {
        Host host = Scene();
        if (open) Swipe(host, 200, 0);
        AudioSource button = Fresh.Get<AudioSource>("PanelUp");
        int plays = button.plays;

        Swipe(host, dx, dy);

        Assert.Equal(opened, PanelUp_MG.panelOpen);
        Assert.Equal(pitch, button.pitch, 3);
        Assert.Equal(plays + 1, button.plays);
    }

    [Fact]
    public void The_first_back_stroke_chambers_a_round_later_strokes_spend_one_each_and_at_0_the_chamber_empties()
    {
        Host host = Scene();
        AudioSource aud = Fresh.Get<AudioSource>("rel_button");
        host.Tap("Magazine");

        host.Press("Handle", new Vector3(1160, 640, 0));
        Engine.Drag(new Vector3(900, 640, 0));
        Engine.Step();
        Assert.Equal("Gun_Reload_Back", aud.lastPlayed);
        Assert.True(Chamber.enabled);
        Engine.Drag(new Vector3(1200, 640, 0));
        Engine.Step();
        Assert.Equal("Gun_Reload_Fwd", aud.lastPlayed);
        Engine.Release();
        Engine.Step();
        Assert.Equal(30, bulletsNo_MG.Bullets);

        Stroke(host, -1.3f, 0.2f);
        Assert.Equal(29, bulletsNo_MG.Bullets);
        Engine.Run(1f);
        Assert.Equal("Bull_Fall", aud.lastPlayed);
        Assert.Equal(1, Fresh.Get<ParticleSystem>("Meci").emitted);
        Assert.True(Chamber.enabled);

        for (int i = 0; i < 29; i++) Stroke(host, -1.3f, 0.2f);
        Assert.Equal(0, bulletsNo_MG.Bullets);
        Assert.False(Chamber.enabled);
        Assert.All(Enumerable.Range(1, 4), i => Assert.False(Fresh.Get<SpriteRenderer>("MetakT" + i).enabled));
        Stroke(host, -1.3f, 0.2f);
        Engine.Run(0.2f);
        Assert.Equal(0, bulletsNo_MG.Bullets);
        Assert.False(Chamber.enabled);
        Assert.Equal(30, Fresh.Get<ParticleSystem>("Meci").emitted);
        Assert.Empty(Engine.Errors);
    }

    // Without the clip or with the panel open the second stroke ejects the chambered round and
    // spends none; with unlimited ammo it fires (the casing effect) and keeps the count.
    [Theory]
    [InlineData(false, false, false, 30, 0, false)]
    [InlineData(true, true, false, 30, 0, false)]
    [InlineData(true, false, true, 30, 1, true)]
    public void A_later_stroke_spends_a_round_only_with_the_clip_in_the_panel_closed_and_limited_ammo(bool clip, bool open, bool unlimited, int bullets, int emitted, bool chambered)
    {
        Host host = Scene();
        if (clip) host.Tap("Magazine");
        main_init._unlimitAmmo = unlimited;
        if (open) Swipe(host, 200, 0);

        Stroke(host, -1.3f, 0.2f);
        Stroke(host, -1.3f, 0.2f);
        Engine.Run(0.2f);

        Assert.Equal(bullets, bulletsNo_MG.Bullets);
        Assert.Equal(emitted, Fresh.Get<ParticleSystem>("Meci").emitted);
        Assert.Equal(chambered, Chamber.enabled);
    }

    // The press arms a back stroke; a stop in -0.1 .. -0.383 (the drag's window) or -0.05 ..
    // -0.383 (Update's) disarms it; -0.625 .. -0.769 (the drag's) or -0.78 .. -1 (Update's)
    // arms it again; it counts when the handle is dragged past full travel (-1) while armed.
    [Theory]
    [InlineData(new[] { -1.3f }, true)]
    [InlineData(new[] { -0.07f, -1.3f }, false)]
    [InlineData(new[] { -0.2f, -1.3f }, false)]
    [InlineData(new[] { -0.2f, -0.5f, -1.3f }, false)]
    [InlineData(new[] { -0.2f, -0.7f, -1.3f }, true)]
    [InlineData(new[] { -0.2f, -0.9f, -1.3f }, true)]
    [InlineData(new[] { -0.2f, -0.9f, -0.95f }, false)]
    public void A_back_stroke_counts_only_when_armed_as_it_passes_full_travel(float[] stops, bool counts)
    {
        Host host = Scene();

        Stroke(host, stops);

        Assert.Equal(counts, Chamber.enabled);
        Assert.Equal(counts ? 2 : 1, Fresh.Get<AudioSource>("rel_button").plays);
    }

    // Pressed where it was left halfway, the handle follows the pointer from there.
    [Fact]
    public void A_drag_from_a_handle_left_halfway_starts_where_it_is()
    {
        Host host = Scene();
        Stroke(host, -0.5f);
        host.Press("Handle", new Vector3(1060, 640, 0));
        Engine.Drag(new Vector3(1000, 640, 0));
        Engine.Step();
        Assert.Equal(-0.8f, Host.Find("Handle").transform.localPosition.x, 3);
    }

    // The options' mirror setting tilts the gun the other way as the panel closes at the start.
    [Fact]
    public void The_mirror_option_tilts_the_gun_the_other_way()
    {
        Fresh.Start();
        main_init.checkKontrole_b[3] = true;
        Engine.LoadScene("MachineGun");
        Engine.Run(0.7f);
        Assert.True(Host.Find("MasterParent").transform.eulerAngles.z > 180f);
    }

    [Fact]
    public void ReloadBack_and_ReloadFwd_messages_rack_the_handle_by_animation()
    {
        Host host = Scene();
        GameObject handle = Host.Find("Handle");
        Animation rel = Fresh.Get<Animation>("rel_button");
        AudioSource aud = Fresh.Get<AudioSource>("rel_button");
        host.Tap("Magazine");

        handle.SendMessage("ReloadBack");
        Engine.Step();
        Assert.Equal("rel_part_back2", rel.clip);
        Assert.Equal("Gun_Reload_Back", aud.lastPlayed);
        Assert.False(handle.GetComponent<Animator>().enabled);
        Assert.False(Chamber.enabled);
        handle.SendMessage("ReloadFwd");
        Engine.Step();
        Assert.Equal("rel_part_fwd2", rel.clip);
        Assert.Equal("Gun_Reload_Fwd", aud.lastPlayed);
        Assert.True(handle.GetComponent<Animator>().enabled);

        handle.SendMessage("ReloadBack");
        handle.SendMessage("ReloadFwd");
        Engine.Step();
        Assert.True(Chamber.enabled);
        Assert.Equal(30, bulletsNo_MG.Bullets);
        Stroke(host, -1.3f, 0.2f);
        Assert.Equal(29, bulletsNo_MG.Bullets);
        Assert.Empty(Engine.Errors);
    }

    // Taken out, the clip keeps only a chambered round; put back, it gives max_bullets from 0 or
    // max_bullets + 1 from 1.
    [Fact]
    public void The_clip_out_keeps_a_chambered_round_and_back_in_refills_the_count()
    {
        Host host = Scene();
        AudioSource aud = Fresh.Get<AudioSource>("Magazine");
        host.Tap("Magazine");
        host.Tap("Magazine");
        Assert.Equal((0, "ClipOut"), (bulletsNo_MG.Bullets, aud.lastPlayed));
        host.Tap("Magazine");
        Assert.Equal((30, "ClipIn"), (bulletsNo_MG.Bullets, aud.lastPlayed));
        Stroke(host, -1.3f, 0.2f);
        host.Tap("Magazine");
        Assert.Equal(1, bulletsNo_MG.Bullets);
        host.Tap("Magazine");
        Assert.Equal(31, bulletsNo_MG.Bullets);
    }

    // With no round chambered, the panel open, or the count at 0, the trigger only clicks.
    [Theory]
    [InlineData(false, false, 0)]
    [InlineData(true, true, 0)]
    [InlineData(true, false, 30)]
    public void The_trigger_clicks_and_spends_nothing_unless_chambered_with_rounds_and_the_panel_closed(bool chambered, bool open, int shots)
    {
        Host host = Scene();
        host.Tap("Magazine");
        if (chambered) Stroke(host, -1.3f, 0.2f);
        if (open) Swipe(host, 200, 0);
        for (int i = 0; i < shots; i++) host.Tap("Trigger");
        int left = bulletsNo_MG.Bullets;

        host.Tap("Trigger");

        Assert.Equal(("Locked", left, shots), (Fresh.Get<AudioSource>("Trigger").lastPlayed, bulletsNo_MG.Bullets, gatlingtrigger.P));
    }
}

/*
 * Drives the revolver scenes through a Host that taps or holds named controls while Engine
 * advances simulated time, then reads static fields on guncontrol, lockSC, backtriger, chamber3d
 * and DragObject, along with animator states, audio play counts and renderer visibility. Load,
 * Reload and Pull are shared call sequences. The state lives in static fields, so later taps
 * depend on earlier ones within a test; a Lock tap, for example, opens a closed cylinder and
 * closes an open one. Waits such as Run(1.6f) give an animation time to finish before the next
 * tap.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class RevolverTests
{
    /// <summary>
    /// The exact device log entry for the ad request. It is compared against whole Engine.Log
    /// entries, so it must match the prefix and quoting exactly.
    /// </summary>
    const string Ad = "[device] Galdetia_Reklame_Set1(\"\")";

    /// <summary>
    /// Steps one frame after loading so that start-up code has run before the first tap. The
    /// default is the six-chamber scene; "RevolverSingle" is the other one tested.
    /// </summary>
    static Host Load(string scene = "Revolver")
    {
        Host host = Fresh.Start();
        Engine.LoadScene(scene);
        Engine.Step();
        return host;
    }

    /// <summary>
    /// Builds a new array on each read. The assertions treat 0 as an empty chamber, 1 as a live
    /// round and 2 as a fired shell.
    /// </summary>
    static int[] Chambers => new[] { guncontrol.bullet1State, guncontrol.bullet2State, guncontrol.bullet3State,
        guncontrol.bullet4State, guncontrol.bullet5State, guncontrol.bullet6State };

    /// <summary>
    /// Counts every play since the scene loaded, so a test that needs only the new plays stores a
    /// baseline first and subtracts it (see the EjectRod count in the eject test).
    /// </summary>
    static int Plays(string name) => Fresh.Get<AudioSource>(name).plays;
    static string Anim(string name) => Fresh.Get<Animator>(name).state;
    static bool Drawn(string name) => Fresh.Get<Renderer>(name).enabled;

    /// <summary>
    /// Unity names an instantiated copy prefab + "(Clone)", so this counts the hints spawned under
    /// EmptObj. The count only grows across a test.
    /// </summary>
    static int Hints(string prefab)
    {
        Transform t = Host.Find("EmptObj").transform;
        return Enumerable.Range(0, t.childCount).Count(i => t.GetChild(i).name == prefab + "(Clone)");
    }

    /// <summary>Opens the cylinder, empties it, fills it with the speed loader and closes it.</summary>
    static void Reload(Host host)
    {
        // The first Lock tap opens the cylinder. 1.6 s lets the eject finish before the speed
        // loader is tapped, and 1.2 s lets the loader finish before the last tap closes the
        // cylinder again.
        host.Tap("Lock");
        host.Tap("EjectRod");
        Engine.Run(1.6f);
        host.Tap("SpeedLoader");
        Engine.Run(1.2f);
        host.Tap("Lock");
    }

    static void Pull(Host host)
    {
        // 0.3 s is enough for the turn and any shot to settle before the next pull.
        host.Tap("Trigger");
        Engine.Run(0.3f);
    }

    /// <summary>Taps the trigger and lists the muzzle sprites drawn, one entry per change.</summary>
    static List<string> Flashes(Host host)
    {
        host.Tap("Trigger");
        List<string> seen = new List<string>();
        // Samples 20 frames after the tap. Drawn sprites are joined in a fixed order, and a new
        // entry is added only when the combination changes, so a steady state is recorded once and
        // "" stands for no flash drawn.
        for (int i = 0; i < 20; i++)
        {
            Engine.Step();
            string on = string.Join("+", new[] { "Flash2", "MuzzleFlash", "Flash1" }.Where(Drawn));
            if (seen.Count == 0 || seen[^1] != on) seen.Add(on);
        }
        return seen;
    }

    /// <summary>
    /// The expected flash order when a live round fires: nothing, Flash2, nothing, MuzzleFlash,
    /// Flash1, nothing.
    /// </summary>
    static readonly string[] FlashSequence = { "", "Flash2", "", "MuzzleFlash", "Flash1", "" };

    /// <summary>
    /// Each row gives the scene, the lock and cylinder animations for opening and closing, and
    /// metakid after each step. On Revolver, opening sets metakid to 60 and closing sets it to 120;
    /// on RevolverSingle it stays 0.
    /// </summary>
    [Theory]
    [InlineData("Revolver", "lockrotate", "chamberstart", "lockrotatestop", "chamberstop", 60, 120)]
    [InlineData("RevolverSingle", "locksingle", "", "locksingleBack", "", 0, 0)]
    public void A_lock_tap_opens_and_the_next_closes_the_cylinder_stepping_metakid_back_and_forward(
        string scene, string open, string cylinderOpen, string close, string cylinderClose, int openId, int closeId)
    {
        Host host = Load(scene);

        host.Tap("Lock");
        Assert.True(lockSC.locktrig);
        Assert.Equal((open, cylinderOpen, 1, openId), (Anim("Lock"), Anim("Cylinder"), Plays("LockOpen"), guncontrol.metakid));

        host.Tap("Lock");
        Assert.False(lockSC.locktrig);
        Assert.Equal((close, cylinderClose, 2, closeId), (Anim("Lock"), Anim("Cylinder"), Plays("LockClose"), guncontrol.metakid));
        // A third tap proves the toggle repeats: reopening gives the opening metakid again.
        host.Tap("Lock");
        Assert.Equal(openId, guncontrol.metakid);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("Revolver", "HelpMe")]
    [InlineData("RevolverSingle", "HelpMeS")]
    public void The_eject_hint_shows_half_a_second_after_opening_with_rounds_in_three_times_at_most(string scene, string hint)
    {
        // The first opening has no rounds, so no hint appears even after a full second.
        Host host = Load(scene);
        host.Tap("Lock");
        Engine.Run(1f);
        Assert.Equal(0, Hints(hint));
        host.Tap("Round");
        host.Tap("Lock");

        // This open–close pair lasts only 0.3 s, under the half-second delay, so a loaded cylinder
        // still gets no hint.
        host.Tap("Lock");
        Engine.Run(0.3f);
        host.Tap("Lock");
        Engine.Run(1f);
        Assert.Equal(0, Hints(hint));
        // Four open cycles that each last a second, with a round loaded, give only three hints
        // because the count is capped.
        for (int i = 0; i < 4; i++)
        {
            host.Tap("Lock");
            Engine.Run(1f);
            host.Tap("Lock");
        }
        Assert.Equal(3, Hints(hint));
    }

    [Fact]
    public void Opening_the_cylinder_after_24_shots_asks_for_an_interstitial_and_restarts_the_count()
    {
        Host host = Load();
        // Reload opens the cylinder at 0, 6, 12 and 18 shots, all below 24, so none of those
        // openings asks for the ad. After 4 × 6 = 24 pulls the next opening logs Ad exactly once
        // and resets NoOfShots to 0.
        for (int i = 0; i < 4; i++)
        {
            Reload(host);
            for (int s = 0; s < 6; s++) Pull(host);
        }
        Assert.DoesNotContain(Ad, Engine.Log);
        Assert.Equal(24, guncontrol.NoOfShots);

        host.Tap("Lock");
        Assert.Single(Engine.Log, l => l == Ad);
        Assert.Equal(0, guncontrol.NoOfShots);
    }

    [Fact]
    public void Round_taps_load_one_each_not_past_bulletnumber_and_the_speed_loader_fills_an_empty_cylinder()
    {
        // With the cylinder closed, neither a Round tap nor a SpeedLoader tap loads anything.
        Host host = Load();
        host.Tap("Round");
        host.Tap("SpeedLoader");
        Assert.Equal(0, guncontrol.metakint);

        host.Tap("Lock");
        host.Tap("Round");
        Assert.Equal(new[] { 1, 0, 0, 0, 0, 0 }, Chambers);
        Assert.Equal(("metakload", true, false), (Anim("RoundLoading"), Drawn("RoundLoading"), Drawn("Round")));
        // The speed loader refuses a cylinder that already holds a round. After its animation
        // metakint is still 1 and the single round is shown in place.
        host.Tap("SpeedLoader");
        Engine.Run(1.1f);
        Assert.Equal(("iddle", false, true), (Anim("RoundLoading"), Drawn("RoundLoading"), Drawn("Round")));
        Assert.Equal(1, guncontrol.metakint);

        // Once the eject has emptied the cylinder, the speed loader fills all six chambers at
        // once.
        host.Tap("EjectRod");
        Engine.Run(1.6f);
        host.Tap("SpeedLoader");
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, Chambers);
        Assert.Equal("moonload", Anim("SpeedLoaderLoading"));
        Engine.Run(1.05f);
        // Unity reports eulerAngles in 0–360, so 359–359.9 is a small turn just below zero. One
        // second later the parent is back at 0 modulo 360.
        Assert.InRange(Host.Find("MasterParent").transform.eulerAngles.z, 359f, 359.9f);
        Engine.Run(1f);
        Assert.InRange(Host.Find("MasterParent").transform.eulerAngles.z % 360f, 0f, 0.01f);
        Assert.Equal(("mooniddle", true), (Anim("SpeedLoaderLoading"), Drawn("SpeedLoader")));
        // A Round tap on a full cylinder does not raise metakint beyond 6.
        host.Tap("Round");
        Assert.Equal(6, guncontrol.metakint);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void The_eject_rod_empties_the_open_cylinder_with_one_sound_per_live_round_and_per_shell()
    {
        Host host = Load();
        // After a reload and two pulls the cylinder holds two fired shells and four live rounds.
        // The EjectRod count taken before the eject is the baseline for the plays it causes.
        Reload(host);
        Pull(host);
        Pull(host);
        host.Tap("Lock");
        int rod = Plays("EjectRod");

        host.Tap("EjectRod");
        Assert.Equal(("gunanime", "emptyanim"), (Anim("Gun"), Anim("Shells")));
        Engine.Run(2f);
        // ShellOut plays once per fired shell (2). EjectRod adds one play per chamber emptied, 2
        // shells + 4 rounds = 6.
        Assert.Equal((2, 2 + 4), (Plays("ShellOut"), Plays("EjectRod") - rod));
        Assert.Equal(new int[6], Chambers);
        Assert.Equal(("gunanime stop", "emptystop", 0), (Anim("Gun"), Anim("Shells"), Plays("EjectRefused")));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Rows: Revolver closed; Revolver open during a drag; RevolverSingle open but not at half
    /// cock, which also spawns one HelpPoz hint; RevolverSingle closed at half cock. Every row
    /// loads one round while open, and the refused eject leaves metakint at 1.
    /// </summary>
    [Theory]
    [InlineData("Revolver", false, false, false, 0)]
    [InlineData("Revolver", true, false, true, 0)]
    [InlineData("RevolverSingle", true, false, false, 1)]
    [InlineData("RevolverSingle", false, true, false, 0)]
    public void The_eject_is_refused_with_a_sound_when_closed_not_at_half_cock_or_while_a_drag_runs(
        string scene, bool open, bool halfcock, bool dragging, int hints)
    {
        Host host = Load(scene);
        host.Tap("Lock");
        host.Tap("Round");
        if (!open) host.Tap("Lock");
        if (halfcock) host.Tap("Oroz");
        // Sets the static flag directly to stand for a drag already in progress.
        DragObject.animRun = dragging;

        host.Tap("EjectRod");
        Engine.Run(2f);
        Assert.Equal((1, 1, hints), (Plays("EjectRefused"), guncontrol.metakint, Hints("HelpPoz")));
        Assert.Equal("", Anim("Gun"));
    }

    [Fact]
    public void On_the_single_shot_gun_at_half_cock_the_eject_takes_out_the_round_under_the_barrel()
    {
        Host host = Load("RevolverSingle");
        host.Tap("Lock");
        host.Tap("Round");
        // Sets metakid directly before half-cocking. From that position the eject logs
        // "BulletInBarrel  1" and plays extractShell on IglaBurence.
        guncontrol.metakid = 330;
        host.Tap("Oroz");

        host.Tap("EjectRod");
        Assert.Equal(("extractShell", "emptyanim"), (Fresh.Get<Animation>("IglaBurence").clip, Anim("Shells")));
        Assert.Contains("BulletInBarrel  1", Engine.Log);
        Engine.Run(1f);
        Assert.Equal(("gunanime stop", "emptystop", 0), (Anim("Gun"), Anim("Shells"), Plays("EjectRefused")));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void A_trigger_press_turns_the_cylinder_and_fires_the_live_round_there_else_only_clicks()
    {
        // Closing leaves metakid at 120 with one round in chamber 1.
        Host host = Load();
        host.Tap("Lock");
        host.Tap("Round");
        host.Tap("Lock");

        // The first pull turns to 60, which holds no live round, so it only clicks: the trigger
        // sound plays but no shot is counted and no smoke shows.
        Pull(host);
        Assert.Equal((60, 0, 1, ""), (guncontrol.metakid, guncontrol.NoOfShots, Plays("TriggerCock"), Anim("Smoke")));

        // The second pull wraps from 60 to 360 and fires chamber 1. That chamber changes from 1 to
        // 2 and smoke starts.
        Assert.Equal(FlashSequence, Flashes(host));
        Assert.Equal((360, 1, 2, "smokestart"), (guncontrol.metakid, guncontrol.NoOfShots, Plays("TriggerCock"), Anim("Smoke")));
        Assert.Equal(new[] { 2, 0, 0, 0, 0, 0 }, Chambers);

        // Resets the Smoke animator so that a later smokestart would show again. Six more pulls
        // complete a full turn back to 360 with only clicks: TriggerCock reaches 2 + 6 = 8 and no
        // shot is added.
        Fresh.Get<Animator>("Smoke").Play("");
        for (int i = 0; i < 6; i++) Pull(host);
        Assert.Equal((360, 1, 8, ""), (guncontrol.metakid, guncontrol.NoOfShots, Plays("TriggerCock"), Anim("Smoke")));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void No_shot_with_the_cylinder_open_and_a_cocked_hammer_turns_one_chamber_so_the_pull_does_not_turn_again()
    {
        Host host = Load();
        host.Tap("Lock");
        host.Tap("SpeedLoader");
        Engine.Run(1.2f);
        // Neither this pull nor the one after the hammer tap turns the cylinder or fires while it
        // is open, so metakid stays 60.
        Pull(host);
        host.Tap("Oroz");
        Pull(host);
        Assert.Equal((60, 0, ""), (guncontrol.metakid, guncontrol.NoOfShots, Anim("Smoke")));

        // After closing and two hammer taps, metakid is 60 and the hammer is cocked. The pull then
        // fires from there without another turn, so chamber 2 becomes 2 and cock is cleared.
        host.Tap("Lock");
        host.Tap("Oroz");
        host.Tap("Oroz");
        Assert.Equal((60, true, false), (guncontrol.metakid, backtriger.cock, backtriger.prstDole));
        Pull(host);
        Assert.Equal((60, 1, false), (guncontrol.metakid, guncontrol.NoOfShots, backtriger.cock));
        Assert.Equal(new[] { 1, 2, 1, 1, 1, 1 }, Chambers);
    }

    [Fact]
    public void The_single_shot_gun_fires_only_once_the_hammer_is_half_then_fully_cocked()
    {
        Host host = Load("RevolverSingle");
        // Two Round taps load chambers 1 and 2. A trigger pull with the hammer down does not fire.
        host.Tap("Lock");
        host.Tap("Round");
        host.Tap("Round");
        host.Tap("Lock");
        Pull(host);
        Assert.Equal((0, ""), (guncontrol.NoOfShots, Anim("Smoke")));

        // The first hammer tap gives half cock with metakid still 0. The second cocks fully, and
        // only then does the trigger fire: metakid moves to 360 and chamber 1 becomes a shell.
        host.Tap("Oroz");
        Assert.Equal((true, false, 0), (backtriger.halfcock, backtriger.cock, guncontrol.metakid));
        host.Tap("Oroz");
        Assert.Equal(FlashSequence, Flashes(host));
        Assert.Equal((360, 1, "smokestart", false), (guncontrol.metakid, guncontrol.NoOfShots, Anim("Smoke"), backtriger.cock));
        Assert.Equal(new[] { 2, 1, 0, 0, 0, 0 }, Chambers);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(6, new[] { 60, 360, 300, 240, 180, 120, 60 })]
    [InlineData(5, new[] { 60, 300, 240, 180, 120, 60 })]
    public void Each_pull_turns_the_cylinder_back_a_chamber_wrapping_at_60_so_a_full_cylinder_fires_every_round_once(int rounds, int[] ids)
    {
        Host host = Load();
        // bulletnumber is set before Reload, which stops at metakid 120. Each pull subtracts 60.
        // From 60 the next pull wraps to 60 × bulletnumber: 360 for 6, 300 for 5. The listed ids
        // therefore pass every chamber once, and NoOfShots equals rounds.
        guncontrol.bulletnumber = rounds;
        Reload(host);
        Assert.Equal(120, guncontrol.metakid);

        foreach (int id in ids)
        {
            Pull(host);
            Assert.Equal(id, guncontrol.metakid);
        }
        Assert.Equal(rounds, guncontrol.NoOfShots);
        Assert.All(Chambers.Take(rounds), s => Assert.Equal(2, s));
    }

    /// <summary>
    /// Rows: hammer down and closed; half cock; fully cocked and closed; fully cocked and open.
    /// They give the trigger and hammer animations and the dry-shot volume, where 0 means no
    /// dry-shot sound. Every row spawns one HelpPoz hint and leaves the hammer uncocked.
    /// </summary>
    [Theory]
    [InlineData(false, false, false, "triggerdecock", "", 0.35f)]
    [InlineData(false, true, false, "triggerMalo", "orozHalfCockMalo", 0.35f)]
    [InlineData(true, false, false, "triggeranim", "orozDecockF", 0f)]
    [InlineData(true, false, true, "triggeranim", "orozDecockF", 1f)]
    public void A_single_shot_pull_follows_the_hammer_and_asks_for_the_hammer_hint(
        bool cock, bool halfcock, bool open, string trigger, string hammer, float dryShot)
    {
        Host host = Load("RevolverSingle");
        if (open) host.Tap("Lock");
        if (cock || halfcock) host.Tap("Oroz");
        if (cock) host.Tap("Oroz");

        // Press holds the trigger, unlike Tap, until Engine.Release. The release animation is
        // checked one frame after letting go.
        host.Press("Trigger", null);
        Engine.Run(0.3f);
        Assert.Equal((trigger, hammer, 1), (Anim("Trigger"), Anim("Oroz"), Hints("HelpPoz")));
        Assert.Equal(dryShot > 0 ? 1 : 0, Plays("TriggerDryShot"));
        if (dryShot > 0) Assert.Equal(dryShot, Fresh.Get<AudioSource>("TriggerDryShot").volume);
        Assert.False(backtriger.cock);
        Engine.Release();
        Engine.Step();
        Assert.Equal(halfcock ? "triggerMaloBack" : "triggeriddle", Anim("Trigger"));
    }

    [Theory]
    [InlineData(null, 1)]
    [InlineData("EjectRod", 0)]
    [InlineData("Lock", 0)]
    [InlineData("Oroz", 0)]
    public void A_trigger_press_is_refused_while_the_spin_is_held_and_fires_once_it_is_let_go_unless_another_control_is_held(string other, int shots)
    {
        Host host = Load();
        Reload(host);
        // A control held with Press stays down for the whole test.
        if (other != null) host.Press(other, null);
        int id = guncontrol.metakid;
        // Setting the static flag stands for the spin being held. For the half second it is held,
        // the trigger does not turn the cylinder, count a shot or play a sound.
        chamber3d.prstDole = true;

        host.Press("Trigger", null);
        Engine.Run(0.5f);
        Assert.Equal((id, 0, 0), (guncontrol.metakid, guncontrol.NoOfShots, Plays("TriggerCock")));

        // Once the spin is let go, the still-held trigger fires once, but only in the row where no
        // other control is held.
        chamber3d.prstDole = false;
        Engine.Run(0.5f);
        Assert.Equal((shots, shots), (guncontrol.NoOfShots, Plays("TriggerCock")));
    }
}

/*
 * Checks the arcade scene's modes through the test host: each test loads the scene, starts a mode
 * by tapping its button, advances time with Engine.Run or Engine.Step, then reads back pooled
 * targets, their positions, sizes and colours, and the Combo and Score labels. Starting a mode
 * always logs the one error that Arcade asserts, so those tests end with
 * Assert.Single(Engine.Errors), and tests that start no mode expect none. A target's HP is its
 * localScale.x's index in a table of three sizes, plus one: with sizes 3, 2 and 1.5, a scale of 2
 * means 2 HP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArcadeTests
{
    /// <summary>The arcade scene, with a mode started by its button (SetGameMode, then the round's
    /// start: PassLevelNotification and SelectWeapon).</summary>
    static LevelManagerScript Arcade(string mode = null)
    {
        Host host = Fresh.Start();
        Engine.LoadScene("Arcade");
        // One frame is run after loading, so the scene has stepped once before the button is
        // tapped or anything is looked up.
        Engine.Step();
        if (mode != null)
        {
            host.Tap(mode + "Button");
            // SelectWeapon's arcade branches end by reading the gun of an earlier precision round,
            // which this scene never had: the one error, left as it is.
            Assert.Contains("NullReferenceException", Assert.Single(Engine.Errors));
            Assert.Contains("SelectWeapon", Engine.Errors[0]);
        }
        return Fresh.Get<LevelManagerScript>("LevelManager");
    }

    static GameObject Obj(string name) => Host.Find(name);
    static string Shown(string label) => Fresh.Get<Text>(label).text;
    /// <summary>
    /// Looks the pool's entries up by index, 0 to PoolSize - 1, and keeps those active themselves,
    /// whatever their parents' state.
    /// </summary>
    static GameObject[] Up(string pool) => Enumerable.Range(0, ArcadeScene.PoolSize).Select(i => Obj(pool + i)).Where(g => g.activeSelf).ToArray();

    /// <summary>
    /// True when any scene object named with the given prefix sits within 1e-4 of g; names ending
    /// in Direction are left out, so only the points themselves count.
    /// </summary>
    static bool AtOneOf(GameObject g, string points) =>
        Engine.Objects.Any(p => p.name.StartsWith(points) && !p.name.EndsWith("Direction") && Vector3.Distance(p.transform.position, g.transform.position) < 1e-4f);

    static void TakeDown(GameObject target)
    {
        // At most three ReduceHP messages, the most HP a target rolls; the loop stops as soon as
        // the target goes inactive.
        for (int i = 0; i < 3 && target.activeSelf; i++) target.SendMessage("ReduceHP");
        Assert.False(target.activeSelf);
    }

    [Fact]
    public void Linear_lanes_launch_their_targets_in_turn_toward_their_end_points()
    {
        Arcade("Linear");
        // Entries 0 and 3 are launched first, one moving right from near -6 and one left from near
        // 6; entries 1 and 4 follow later.
        GameObject left = Obj("LinearTarget0"), right = Obj("LinearTarget3");
        Assert.True(left.activeSelf && right.activeSelf);
        Assert.False(Obj("LinearTarget1").activeSelf || Obj("LinearTarget4").activeSelf);
        Engine.Run(1f);
        Assert.InRange(left.transform.position.x, -6f, -5.8f);
        Assert.InRange(right.transform.position.x, 5.8f, 6f);
        Assert.Equal(2f, left.transform.position.y);
        Engine.Run(2f);
        Assert.True(Obj("LinearTarget1").activeSelf && Obj("LinearTarget4").activeSelf);
        // Hit down to its last HP (yellow) and left at the end: relaunched, it rolls anew (size, colour).
        GameObject hit = Obj("LinearTarget4");
        float[] sizes = { 3f, 2f, 1.5f };
        // Sends one ReduceHP fewer than the target's HP: the size index gives 0 hits at 1 HP and 2
        // hits at 3 HP.
        for (int hp = Array.IndexOf(sizes, hit.transform.localScale.x); hp > 0; hp--) hit.SendMessage("ReduceHP");
        Engine.Run(4f);
        // Seven seconds in, both first targets rest exactly at their end points, 9 and -9.
        Assert.Equal(9f, left.transform.position.x);
        Assert.Equal(-9f, right.transform.position.x);
        Engine.Run(2.1f);
        // Back within -9 to -8.5 after 2.1 s more: the left target has been relaunched from its
        // lane's start.
        Assert.InRange(left.transform.position.x, -9f, -8.5f);
        Engine.Run(3f);
        // The expected colour comes from the size the target has now, so whichever HP the relaunch
        // rolled, size and colour must agree.
        Assert.Equal(new[] { Color.yellow, Color.magenta, Color.red }[Array.IndexOf(sizes, hit.transform.localScale.x)], hit.GetComponent<SpriteRenderer>().color);
        Assert.Single(Engine.Errors);
    }

    [Theory]
    [InlineData("Balloon", 2f)]
    [InlineData("Zombie", 3f)]
    public void Spawners_place_the_next_pooled_target_at_a_spawn_point_every_spawnTime(string mode, float spawnTime)
    {
        Arcade(mode);
        GameObject first = Obj(mode + "0");
        Assert.Equal(new[] { first }, Up(mode));
        Assert.True(AtOneOf(first, mode + "Spawn"));
        // 0.1 s either side of spawnTime brackets the second spawn: entry 1 is still down just
        // before it and at a spawn point just after it.
        Engine.Run(spawnTime - 0.1f);
        Assert.False(Obj(mode + "1").activeSelf);
        Engine.Run(0.2f);
        Assert.True(AtOneOf(Obj(mode + "1"), mode + "Spawn"));
        TakeDown(first);
        // By now spawnTime * PoolSize + 0.1 s have passed, time for PoolSize + 1 spawns, so the
        // last spawn has wrapped round to the taken-down entry 0 and the whole pool is up.
        Engine.Run(spawnTime * (ArcadeScene.PoolSize - 1));
        Assert.True(first.activeSelf);
        Assert.True(AtOneOf(first, mode + "Spawn"));
        Assert.Equal(ArcadeScene.PoolSize, Up(mode).Length);
        Assert.Single(Engine.Errors);
    }

    [Fact]
    public void Rotating_targets_pop_up_and_drop_on_their_own_after_4_to_7_seconds()
    {
        Arcade("Rotating");
        GameObject first = Assert.Single(Up("Rotating"));
        RotatingTargetManager manager = Fresh.Get<RotatingTargetManager>("LevelManager");
        Assert.Equal(1, manager.activeTargets);
        // Time is counted from the mode's start to the frame the entry goes inactive; by then its
        // Animator must be in GoDown.
        float start = Time.time;
        Fresh.Until(() => !first.activeSelf, 8f);
        Assert.False(first.activeSelf);
        Assert.InRange(Time.time - start, 4.7f, 7.8f);
        Assert.Equal("GoDown", first.GetComponent<Animator>().state);
        Assert.NotEmpty(Up("Rotating"));
        // The count follows the targets up (one more while a pick is retried), so they keep coming.
        for (int i = 0; i < 3600; i++)
        {
            Engine.Step();
            // Checked on every frame, so a count that ever exceeds the targets up plus one fails
            // at once.
            Assert.InRange(manager.activeTargets, 0, Up("Rotating").Length + 1);
        }
        Assert.Single(Engine.Errors);
    }

    [Fact]
    public void A_rotating_target_shot_just_before_its_timeout_frees_its_slot_once()
    {
        // The same start twice: the first target left to its timeout, then shot 0.25 s before it.
        int[] counted = new int[2];
        float timeout = 0;
        for (int run = 0; run < 2; run++)
        {
            Arcade("Rotating");
            GameObject first = Assert.Single(Up("Rotating"));
            if (run == 0)
            {
                Fresh.Until(() => first.GetComponent<Animator>().state == "GoDown", 8f);
                timeout = Time.time;
                Engine.Run(0.25f);
            }
            else
            {
                // Runs to 0.25 s before the recorded GoDown time, then sends three hits, enough
                // for any roll, to the entry's first child.
                Engine.Run(timeout - 0.25f - Time.time);
                for (int i = 0; i < 3; i++) first.transform.GetChild(0).SendMessage("ReduceHP");
                // The extra 0.5 s carries this run past the moment the timeout would have fired.
                Engine.Run(0.5f);
            }
            counted[run] = Fresh.Get<RotatingTargetManager>("LevelManager").activeTargets;
        }
        // The shot target must leave the count where the timeout alone left it, so its slot is not
        // freed a second time.
        Assert.Equal(counted[0], counted[1]);
    }

    [Fact]
    public void Ducks_fly_from_a_spawn_point_toward_its_direction_and_shrink()
    {
        Arcade("Duck");
        GameObject duck = Assert.Single(Up("Duck"));
        // The spawn point nearer the duck is the one it left from; that point's first child marks
        // its course.
        Transform from = Enumerable.Range(0, 2).Select(i => Obj("DuckSpawn" + i).transform).OrderBy(p => Vector3.Distance(p.position, duck.transform.position)).First();
        Vector3 course = from.GetChild(0).position - from.position;
        float size = duck.transform.localScale.x;
        Engine.Run(1f);
        Vector3 flown = duck.transform.position - from.position;
        // After 1 s the duck has covered 0.3 to 0.62 of the course along x and the same share
        // along y to three places, so it flies straight toward that child.
        Assert.InRange(flown.x / course.x, 0.3f, 0.62f);
        Assert.Equal(flown.x / course.x, flown.y / course.y, 3);
        // Its scale has dropped by at least 0.1 but not below 1.25.
        Assert.InRange(duck.transform.localScale.x, 1.25f, size - 0.1f);
        Engine.Run(1.1f);
        Assert.Equal(2, Up("Duck").Length);
        Assert.Single(Engine.Errors);
    }

    [Fact]
    public void Whack_a_mole_shows_its_field_and_pops_up_moles_from_the_pool()
    {
        Arcade("Mole");
        Assert.True(Obj("MoleGround").activeSelf && Obj("MoleHoles").activeSelf);
        GameObject first = Assert.Single(Up("Mole"));
        // After 4.6 s the first mole is still up and one to three more have joined it.
        Engine.Run(4.6f);
        Assert.True(first.activeSelf);
        Assert.InRange(Up("Mole").Length, 2, 4);
        Assert.Single(Engine.Errors);
    }

    [Fact]
    public void A_target_hit_enough_times_scores_combo_times_value_and_a_miss_resets_the_combo()
    {
        LevelManagerScript lm = Arcade("Zombie");
        int score = 0;
        for (int kill = 1; kill <= 2; kill++)
        {
            GameObject zombie = Obj("Zombie" + (kill - 1));
            int hp = Array.IndexOf(new[] { 3f, 2f, 1.5f }, zombie.transform.localScale.x) + 1;
            // Every hit but the last leaves the zombie up; the last one takes it down.
            for (int hit = 1; hit < hp; hit++) zombie.SendMessage("ReduceHP");
            Assert.True(zombie.activeSelf);
            zombie.SendMessage("ReduceHP");
            Assert.False(zombie.activeSelf);
            // Each kill pays combo times starting HP, the combo being the kill's number: a second
            // kill of a 3 HP zombie adds 2 * 3 = 6.
            score += kill * hp;
            Assert.Equal(kill.ToString(), Shown("Combo"));
            Assert.Equal(score.ToString(), Shown("Score"));
            // The newest HitParticles clone marks the hit; it must sit on the zombie and be
            // destroyed within 3 s, which the == null check sees because a destroyed object equals
            // null.
            GameObject burst = Engine.Objects.Last(g => g.name == "HitParticles(Clone)");
            Assert.Equal(zombie.transform.position, burst.transform.position);
            Engine.Run(3f);
            Assert.True(burst == null);
        }
        // A combo of 0 with a value of 0 stands for a miss: the combo shows 0 and the score stays
        // as it was.
        lm.ChangeComboAndScore(0, 0);
        Assert.Equal("0", Shown("Combo"));
        Assert.Equal(score.ToString(), Shown("Score"));
        Assert.Single(Engine.Errors);
    }

    [Fact]
    public void The_combo_stops_at_9()
    {
        LevelManagerScript lm = Arcade();
        // Eleven calls of (1, 2): the combo climbs from 1 to 9, then stays at 9, so the score is 2
        // * (1 + ... + 9 + 9 + 9) = 126.
        for (int i = 0; i < 11; i++) lm.ChangeComboAndScore(1, 2);
        Assert.Equal("9", Shown("Combo"));
        Assert.Equal((2 * (45 + 9 + 9)).ToString(), Shown("Score"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Each pooled target rolls 1 to 3 HP each time it is reused, shown by its size (and
    /// colour); it goes down after HP hits (a duck after one) and pays its starting HP.</summary>
    [Theory]
    [InlineData("LinearTarget0", "", 3f, 2f, 1.5f, true)]
    [InlineData("Rotating0", "Target", 1.4f, 1.2f, 1f, true)]
    [InlineData("Duck0", "", 3f, 2.5f, 2f, false)]
    public void Targets_roll_1_to_3_HP_and_pay_their_starting_HP(string pooled, string part, float size1, float size2, float size3, bool hitPerHp)
    {
        LevelManagerScript lm = Arcade();
        GameObject entry = Obj(pooled), target = Obj(pooled + part);
        Color[] colours = { Color.yellow, Color.magenta, Color.red };
        HashSet<int> seen = new HashSet<int>();
        for (int roll = 0; roll < 40 && seen.Count < 3; roll++)
        {
            // Turning the entry off and on makes it roll again; up to 40 rolls are tried until all
            // three HP values have been seen.
            entry.SetActive(false);
            entry.SetActive(true);
            int hp = Array.IndexOf(new[] { size1, size2, size3 }, target.transform.localScale.x) + 1;
            Assert.InRange(hp, 1, 3);
            seen.Add(hp);
            // Resets the combo before each kill, so the kill pays combo 1 times its HP.
            lm.ChangeComboAndScore(0, 0);
            int score = int.Parse(Shown("Score"));
            // Each hit before the last must find the colour for the HP left: yellow at 1, magenta
            // at 2, red at 3. Ducks skip this and go down after one hit.
            for (int left = hp; hitPerHp && left > 1; left--)
            {
                Assert.Equal(colours[left - 1], target.GetComponent<SpriteRenderer>().color);
                target.SendMessage("ReduceHP");
            }
            Assert.True(target.activeInHierarchy);
            target.SendMessage("ReduceHP");
            // The 0.8 s lets the entry itself go inactive after its target is hit.
            Engine.Run(0.8f);
            Assert.False(entry.activeSelf);
            Assert.Equal((score + hp).ToString(), Shown("Score"));
        }
        Assert.Equal(3, seen.Count);
        Assert.Empty(Engine.Errors);
    }
}

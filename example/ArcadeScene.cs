using System.Linq;
using UnityEngine;
using B = Example.Build;

namespace Example
{
    /// <summary>
    /// The arcade modes: LevelManagerScript's object with the rotating, balloon and zombie managers,
    /// the linear lanes, the ducks and the moles, each with its pool of targets. A mode button sets
    /// the mode (GameModeSelection.SetGameMode) and starts the round as the briefing's Start does
    /// (PassLevelNotification, which calls SelectWeapon).
    /// </summary>
    public static class ArcadeScene
    {
        public const int PoolSize = 4;

        public static void Build()
        {
            GameObject manager = B.Obj("LevelManager", null);
            manager.AddComponent<AudioSource>();
            LevelManagerScript lm = manager.AddComponent<LevelManagerScript>();
            RotatingTargetManager rotating = manager.AddComponent<RotatingTargetManager>();
            BalloonSpawner balloons = manager.AddComponent<BalloonSpawner>();
            ZombieSpawner zombies = manager.AddComponent<ZombieSpawner>();
            // The GameModeSelection kept from scene 0, else the scene's own (its Awake keeps it too).
            GameModeSelection modes = Object.FindObjectOfType<GameModeSelection>() ?? B.Obj("GameModeSelection", null).AddComponent<GameModeSelection>();

            lm.bulletMark = Prefabs.BulletMark;
            lm.particles = Prefabs.HitParticles;
            lm.aimPos = B.Obj("AimPos", null).transform;
            lm.aim = B.Hidden(B.SpriteObj("Aim", null).gameObject);

            // Linear: two lanes (child 0 of each marks the far end) and a pool for each.
            lm.linearTargets = B.Obj("LinearTargets", null);
            LinearTargetControl[] lanes = Points(lm.linearTargets, "Lane", -9, 2, 9, -1).Select(t => t.gameObject.AddComponent<LinearTargetControl>()).ToArray();
            for (int lane = 0; lane < 2; lane++)
            {
                B.Obj("Lane" + lane + "End", lanes[lane].gameObject, lane == 0 ? 18 : -18, 0);
                lanes[lane].targets = Pool(lm.linearTargets, "LinearTarget", lane * 3, 3, Target<LinearTarget>);
            }

            // Balloons (one hit pops them) and zombies (1 to 3 hits), placed at spawn points.
            GameObject sky = B.Obj("Balloons", null);
            balloons.spawnPoints = Points(sky, "BalloonSpawn", -6, -4, 6, -4, 0, -4);
            balloons.balloons = Pool(sky, "Balloon", 0, PoolSize, Target<DuckScript>);
            GameObject street = B.Obj("Zombies", null);
            zombies.spawnPoints = Points(street, "ZombieSpawn", -7, -3, 7, -3);
            zombies.zombies = Pool(street, "Zombie", 0, PoolSize, Target<LinearTarget>);

            // Rotating targets: each pops up on its holder, whose Animator plays the drop.
            rotating.maxTargets = 3;
            rotating.targets = Pool(B.Obj("RotatingTargets", null), "Rotating", 0, PoolSize, PopUp);

            // Ducks: each spawn point's child gives the direction of the impulse.
            lm.duckTargets = B.Obj("DuckTargets", null);
            DuckManager ducks = lm.duckTargets.AddComponent<DuckManager>();
            ducks.spawnTime = 2f;
            ducks.duckPos = Points(lm.duckTargets, "DuckSpawn", -9, -4, 9, -4);
            for (int i = 0; i < 2; i++) B.Obj("DuckSpawn" + i + "Direction", ducks.duckPos[i].gameObject, i == 0 ? 18 : -18, 6);
            ducks.ducks = Pool(lm.duckTargets, "Duck", 0, PoolSize, (name, parent) =>
            {
                GameObject duck = Target<DuckScript>(name, parent);
                duck.AddComponent<Rigidbody2D>().gravityScale = 0f;
                return duck;
            });

            // Moles: children 0 and 1 are the field that the mode shows, then the pool.
            lm.whackAMole = B.Obj("WhackAMole", null);
            MoleManager moles = lm.whackAMole.AddComponent<MoleManager>();
            B.Hidden(B.SpriteObj("MoleGround", lm.whackAMole).gameObject);
            B.Hidden(B.SpriteObj("MoleHoles", lm.whackAMole).gameObject);
            moles.moles = Pool(lm.whackAMole, "Mole", 0, PoolSize, PopUp);

            GameObject canvas = B.UI("Canvas", null);
            lm.notificationMenu = B.Hidden(B.UI("NotificationMenu", canvas));
            lm.sceneImage = B.Hidden(B.UI("SceneImage", canvas));
            lm.gameUI = B.Hidden(B.UI("GameUI", canvas));
            lm.gameUI.AddComponent<AudioSource>();
            lm.roundOver = B.Hidden(B.UI("RoundOver", lm.gameUI));
            lm.comboDisplay = B.Label("Combo", canvas, "0");
            lm.scoreDisplay = B.Label("Score", canvas, "0");
            foreach ((string name, int mode) in new[] { ("Linear", 1), ("Balloon", 2), ("Zombie", 3), ("Rotating", 4), ("Duck", 6), ("Mole", 7) })
                B.Button(name + "Button", canvas, name, () => modes.SetGameMode(mode), lm.PassLevelNotification);
        }

        static GameObject[] Pool(GameObject parent, string name, int first, int count, System.Func<string, GameObject, GameObject> make) =>
            Enumerable.Range(first, count).Select(i => B.Hidden(make(name + i, parent))).ToArray();

        static Transform[] Points(GameObject parent, string name, params float[] xy) =>
            Enumerable.Range(0, xy.Length / 2).Select(i => B.Obj(name + i, parent, xy[2 * i], xy[2 * i + 1]).transform).ToArray();

        /// <summary>A pooled target: its sprite, a collider for the shots, its script.</summary>
        static GameObject Target<T>(string name, GameObject parent) where T : Component
        {
            GameObject g = B.SpriteObj(name, parent).gameObject;
            g.AddComponent<Collider2D>().size = new Vector2(0.5f, 0.5f);
            g.AddComponent<T>();
            return g;
        }

        /// <summary>A pop-up target: a holder with the Animator, the target as its child.</summary>
        static GameObject PopUp(string name, GameObject parent)
        {
            int i = int.Parse(name.Substring(name.Length - 1));
            GameObject holder = B.Obj(name, parent, -4.5f + 3 * i, 0);
            holder.AddComponent<Animator>();
            Target<RotatingTargetScript>(name + "Target", holder);
            return holder;
        }
    }
}

using UnityEngine;

namespace Example
{
    /// <summary>
    /// Prefab assets, built once and shared between scenes: the loading scene sets the downloaded
    /// pictures on the guns' renderers, and the range instantiates the same guns.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>Magazine sizes as UIScript's descriptions give them (weapon 18 has none).</summary>
        public static readonly int[] ClipSizes = { 9, 30, 5, 30, 30, 32, 30, 9, 30, 30, 6, 9, 9, 10, 30, 30, 30, 20, 30 };

        /// <summary>Level list of each weapon: 1 pistol, 2 rifle, 3 sniper.</summary>
        public static readonly int[] LevelScales = { 1, 2, 3, 2, 2, 2, 2, 1, 2, 2, 1, 1, 1, 1, 2, 2, 2, 2, 2 };

        /// <summary>"Semi & Full Auto" in the description: burst on the toggle; "Full Auto": burst only.</summary>
        static readonly bool[] Rafal = { false, true, false, true, true, true, true, false, true, true, false, true, false, false, false, false, false, true, false };
        static readonly bool[] OnlyRafal = { false, false, false, false, false, true, false, false, false, true, false, false, false, false, false, false, false, false, false };

        static GameObject[] guns;
        static GameObject gameModeSelection, bulletMark, hitParticles;
        static GameObject[] shells;

        public static GameObject[] Guns => guns ??= BuildGuns();
        public static GameObject[] Shells => shells ??= new[] { Shell("PistolShell"), Shell("RifleShell") };

        public static GameObject GameModeSelection => gameModeSelection ??= Engine.Prefab("GameModeSelection", g =>
        {
            g.AddComponent<AudioSource>();
            g.AddComponent<GameModeSelection>().aclip = Build.Clip("NextButton");
        });

        public static GameObject BulletMark => bulletMark ??= Engine.Prefab("BulletMark", g => g.AddComponent<SpriteRenderer>());

        public static GameObject HitParticles => hitParticles ??= Engine.Prefab("HitParticles", g => g.AddComponent<ParticleSystem>());

        static GameObject Shell(string name) => Engine.Prefab(name, g =>
        {
            g.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
            g.AddComponent<Rigidbody2D>();
        });

        /// <summary>The 19 guns: the root holds the picture (SpriteRenderer) and GunScript; the
        /// barrel sits above the grip by a height that lets each kind reach the target within its
        /// screen clamp.</summary>
        static GameObject[] BuildGuns()
        {
            GameObject[] all = new GameObject[ClipSizes.Length];
            for (int i = 0; i < all.Length; i++)
            {
                int id = i;
                all[i] = Engine.Prefab("Gun" + id, g =>
                {
                    int scale = LevelScales[id];
                    float barrel = scale == 1 ? 0.6f : scale == 2 ? 0.25f : 0.05f;
                    g.tag = scale == 1 ? "PrecisionGun" : scale == 3 ? "Sniper" : "Untagged";
                    g.transform.position = new Vector3(0, -barrel - 0.45f, 0);
                    g.AddComponent<SpriteRenderer>();
                    g.AddComponent<AudioSource>();
                    GunScript gun = g.AddComponent<GunScript>();
                    gun.gunBarrel = Build.Obj("Barrel", g, 0, barrel);
                    gun.shellEjectPos = Build.Obj("ShellEject", g, 0.1f, barrel / 2).transform;
                    gun.gunFlash = Build.Obj("Flash", g, 0, barrel);
                    gun.gunFlash.AddComponent<SpriteRenderer>();
                    gun.clipSize = ClipSizes[id];
                    gun.recoilMultiplier = scale == 3 ? 0.02f : 0.05f;
                    gun.reloadSounds = new[] { Build.Clip("MagazineOut", 0.3f), Build.Clip("MagazineIn", 0.3f) };
                    gun.gunShot = Build.Clip("Shot" + id, 0.4f);
                    gun.gunReload = Build.Clip("Reload", 0.5f);
                    gun.noAmmo = Build.Clip("EmptyClick", 0.2f);
                    gun.yHidePos = -3f;
                    gun.hideSpeed = 1f;
                    gun.reloadTime = 1f;
                    gun.rafal = Rafal[id];
                    gun.onlyRafal = OnlyRafal[id];
                    gun.fireRate = 0.1f;
                    gun.numberOfProjectiles = 1;
                });
            }
            return all;
        }
    }
}

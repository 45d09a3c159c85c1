using UnityEngine;
using B = Example.Build;

namespace Example
{
    /// <summary>
    /// The bazooka (loaded by name): the grenade is dragged into the tube and the trigger launches
    /// it. The camera stands 18.5 in front of the gun, so bz_bullet's drag (depth distance - 1.5)
    /// keeps the grenade at z = 0, where the tube's box is: "drag 960 756" is the tube's point on a
    /// 1920x1080 screen. The launch animation's UnistiME event is sent by the host.
    /// </summary>
    public static class BazookaScene
    {
        static GameObject grenade;

        /// <summary>The grenade: its sound (AudioSource.clip) plays when it is in; the explosion is child 0.</summary>
        public static GameObject Grenade => grenade ??= Engine.Prefab("bz_011_bulletB", g =>
        {
            g.AddComponent<SpriteRenderer>().sprite = B.Sprite("bz_011_bulletB");
            g.AddComponent<Animation>();
            g.AddComponent<AudioSource>().clip = B.Clip("GrenadeIn", 0.4f);
            g.AddComponent<BoxCollider>().size = new Vector3(0.4f, 1f, 0.4f);
            bz_bullet b = g.AddComponent<bz_bullet>();
            b.Grenade_In = g.GetComponent<AudioSource>().clip;
            b.Locked = B.Clip("Locked", 0.1f);
            b.cekajZvuk = 0.2f;
            b.cekajZvuk2 = 0.3f;
            B.Hidden(B.Obj("bz_011_explosion", g)).AddComponent<ParticleSystem>();
        });

        public static void Build()
        {
            B.Obj("_init", null).AddComponent<main_init>();
            B.Obj("MainCamera", null, 0, 0, -18.5f).AddComponent<Camera>().tag = "MainCamera";
            GameObject master = B.Obj("MasterParent", B.Obj("MasterParent_drag", null));
            master.AddComponent<Animation>();
            GameObject bazooka = B.SpriteObj("Bazooka", master).gameObject;
            GameObject tube = B.Obj("bz_011_cev", bazooka, 0, 2);
            tube.tag = "cev";
            tube.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);

            GameObject trigger = B.Obj("bz_011_trigger", bazooka, 1, -1);
            trigger.AddComponent<Animation>();
            trigger.AddComponent<AudioSource>();
            bz_trigger t = trigger.AddComponent<bz_trigger>();
            t.Bazooka = bazooka.transform;
            t.bz_011_bulletB = Grenade;
            t.GunShot = B.Clip("BazookaShot", 0.8f);
            t.Locked = B.Clip("Locked", 0.1f);
            t.Explosion = B.Clip("Explosion", 1.5f);
            B.Obj("eff_pucaj", bazooka, 0, 3).AddComponent<ParticleSystem>();
            Camera fx = B.Obj("Camera", bazooka).AddComponent<Camera>();
            fx.enabled = false;
            B.Hidden(B.Obj("CameraSmoke", fx.gameObject)).AddComponent<ParticleSystem>();

            B.Label("txt_bullets_num", null);
            // Switched off: its Update would write the bare count (0) over the "1/1" and "0/1"
            // that bz_bullet and bz_trigger write on the same label each frame.
            B.Obj("bz_gui_bullets", null).AddComponent<bazuka_bullets>().enabled = false;
        }
    }

    /// <summary>
    /// The MP7 (loaded by name): clip, stock, handle (mp_handle and mp_reload) and trigger taps;
    /// shakeRotate on MasterParent tilts the gun.
    /// </summary>
    public static class MP7Scene
    {
        public static void Build()
        {
            B.Obj("_init", null).AddComponent<main_init>();
            B.Obj("MainCamera", null, 0, 0, -10).AddComponent<Camera>().tag = "MainCamera";
            GameObject master = B.SpriteObj("MasterParent", null).gameObject;
            master.AddComponent<shakeRotate>();
            mp_clip_script clip = Part("mp_012_clip_full", master, 0.3f, -1.2f).AddComponent<mp_clip_script>();
            clip.clip_in = B.Clip("ClipIn");
            clip.clip_out = B.Clip("ClipOut");
            mp_gunstock stock = Part("mp_012_gunstock", master, -2.5f, 0).AddComponent<mp_gunstock>();
            stock.stockIn = B.Clip("StockIn");
            stock.stockOut = B.Clip("StockOut");
            GameObject handle = Part("mp_012_handle", master, 1.5f, -0.8f);
            handle.AddComponent<mp_handle>().cock = B.Clip("Cock");
            handle.AddComponent<mp_reload>();
            mp_trigger trigger = Part("mp_012_trigger", master, 0.8f, -0.6f).AddComponent<mp_trigger>();
            trigger.GunShot = B.Clip("MP7Shot", 0.1f);
            trigger.Locked = B.Clip("Locked", 0.1f);

            B.Label("txt_bullets_num", null);
            B.Obj("mp7_gui_bullets", null).AddComponent<mp7_bullets>();
        }

        static GameObject Part(string name, GameObject parent, float x, float y)
        {
            GameObject g = B.SpriteObj(name, parent, x, y).gameObject;
            g.AddComponent<Animation>();
            g.AddComponent<AudioSource>();
            return g;
        }
    }

    /// <summary>
    /// The shotgun (loaded by name): sp_trigger keeps a loose shell under Spas and fires when the
    /// clip (sp_010_clip), the safety (sp_010_lock) and the pump (sp_010_reload) allow it.
    /// </summary>
    public static class ShotgunScene
    {
        static GameObject shell;

        public static GameObject Shell => shell ??= Engine.Prefab("sp_010_bullet", g =>
            g.AddComponent<SpriteRenderer>().sprite = B.Sprite("sp_010_bullet"));

        public static void Build()
        {
            B.Obj("_init", null).AddComponent<main_init>();
            B.Obj("MainCamera", null, 0, 0, -10).AddComponent<Camera>().tag = "MainCamera";
            GameObject master = B.Obj("MasterParent", B.Obj("MasterParent_drag", null, 1, 0));
            master.AddComponent<Animation>();
            GameObject spas = B.SpriteObj("Spas", master).gameObject;
            GameObject trigger = B.Obj("sp_010_trigger", spas, 0.5f, -0.8f);
            trigger.AddComponent<Animation>();
            trigger.AddComponent<AudioSource>();
            sp_trigger t = trigger.AddComponent<sp_trigger>();
            t.Spas = spas.transform;
            t.sp_010_bullet = Shell;
            t.GunShot = B.Clip("SpasShot", 0.6f);
            t.Locked = B.Clip("Locked", 0.1f);
            B.Obj("eff_pucaj", spas, 4, 0.3f).AddComponent<ParticleSystem>();
            B.SpriteObj("BulletSprite", spas, 1, -0.3f);
            GameObject clip = B.SpriteObj("sp_010_clip", spas, 0.2f, -1.2f).gameObject;
            clip.AddComponent<AudioSource>();
            sp_clip_button c = clip.AddComponent<sp_clip_button>();
            c.clip_in = B.Clip("ClipIn");
            c.clip_out = B.Clip("ClipOut");
            B.SpriteObj("sp_010_lock", spas, -0.4f, -0.5f).gameObject.AddComponent<sp_lock>();
            B.SpriteObj("sp_010_reload", spas, 2.5f, -0.4f).gameObject.AddComponent<sp_reload_right_script>();

            B.Label("txt_bullets_num", null);
            B.Obj("spas_gui_bullets", null).AddComponent<spas_bullets>();
        }
    }
}

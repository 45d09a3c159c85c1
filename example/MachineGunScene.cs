using UnityEngine;
using B = Example.Build;

namespace Example
{
    /// <summary>
    /// The machine gun: the top panel (PanelUp_MG) opened and closed by swipes, the charging
    /// handle (gizmo_MG) dragged back and forward, the clip (clip_script_MG, a tap on Magazine)
    /// and the trigger (gatlingtrigger). The camera shows 100 pixels a world unit at the
    /// default 1920x1080; the gun is drawn at scale 2, so the handle's local travel from 0 (rest)
    /// to -1 (full back) is 200 pixels on screen.
    /// </summary>
    public static class MachineGunScene
    {
        public static void Build()
        {
            B.Obj("_init", null).AddComponent<main_init>();
            Camera cam = B.Obj("MainCamera", null, 0, 0, -10).AddComponent<Camera>();
            cam.tag = "MainCamera";
            cam.orthographicSize = 5.4f;

            // The handle's ancestor five levels up (MachineGun) sets the scale of the drag.
            GameObject gun = B.Obj("MachineGun", null);
            gun.transform.localScale = new Vector3(2, 2, 1);
            GameObject master = B.Obj("MasterParent", gun);
            master.AddComponent<shakeRotate>();
            GameObject body = B.Obj("Body", master);
            GameObject receiver = B.Obj("Receiver", body);

            GameObject panel = B.Obj("PanelUp", body, -1.5f, 1f);
            panel.AddComponent<BoxCollider>().size = new Vector3(1f, 0.5f, 1f);
            panel.AddComponent<Animation>();
            panel.AddComponent<AudioSource>().clip = B.Clip("PanelButton");
            PanelUp_MG cover = panel.AddComponent<PanelUp_MG>();
            cover.on = B.Clip("PanelOn");
            cover.on2 = B.Clip("PanelOn2");
            cover.off = B.Clip("PanelOff");
            B.Obj("PanelDown", body, -1.5f, 0.5f).AddComponent<AudioSource>();

            GameObject rel = B.Obj("rel_button", receiver, 1f, 0.3f);
            rel.AddComponent<Animator>();
            rel.AddComponent<AudioSource>();
            rel.AddComponent<Animation>();
            B.Obj("Meci", receiver, 0.5f, 0.6f).AddComponent<ParticleSystem>();
            SpriteRenderer chamber = B.SpriteObj("metakCev", receiver, 0.5f, 0.5f);
            GameObject magazine = B.Obj("Magazine", body, 0.3f, -0.6f);
            for (int i = 1; i <= 4; i++) B.SpriteObj("MetakT" + i, magazine, 0, -0.1f * i);
            magazine.AddComponent<AudioSource>();
            clip_script_MG clip = magazine.AddComponent<clip_script_MG>();
            clip.clip_in = B.Clip("ClipIn");
            clip.clip_out = B.Clip("ClipOut");

            GameObject trigger = B.Obj("Trigger", body, -0.2f, -0.5f);
            trigger.AddComponent<AudioSource>();
            gatlingtrigger t = trigger.AddComponent<gatlingtrigger>();
            t.GunShot = B.Clip("GatlingShot", 0.2f);
            t.Locked = B.Clip("Locked", 0.1f);

            // Rest at local x 0 (XlockMin), full back at -1 (XlockMax): the handle's windows
            // (XlockMax / 2.61, / 1.28, / 1.3, / 1.6, / 3) fall inside the travel only when
            // XlockMax is negative.
            GameObject handle = B.Obj("Handle", B.Obj("HandleSlot", receiver, 1f, 0.5f));
            handle.AddComponent<Animator>();
            gizmo_MG g = handle.AddComponent<gizmo_MG>();
            handle.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.3f, 1f);
            g.gatling = true;
            g.Transp = true;
            g.XlockMin = 0f;
            g.XlockMax = -1f;
            g.metakCev = chamber.gameObject;
            g.Gun_Reload_Back = B.Clip("Gun_Reload_Back");
            g.Gun_Reload_Fwd = B.Clip("Gun_Reload_Fwd");
            g.Bull_Fall = B.Clip("Bull_Fall");

            B.Obj("gui_bullets", null).AddComponent<bulletsNo_MG>();
        }
    }
}

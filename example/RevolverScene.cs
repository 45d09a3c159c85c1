using UnityEngine;
using B = Example.Build;

namespace Example
{
    /// <summary>
    /// The revolver: "Revolver" is a double-action six-shot gun with a swing-out cylinder
    /// (lockSC.lockRotate), "RevolverSingle" a single-shot gun with the half-cock rules
    /// (lockSingle, SingleShot). The player taps Lock, Round, SpeedLoader, EjectRod, Oroz and Trigger;
    /// the objects the scripts find by name are named so.
    /// </summary>
    public static class RevolverScene
    {
        public static void Build() => Make(false);

        public static void BuildSingle() => Make(true);

        static void Make(bool single)
        {
            B.Obj("_init", null).AddComponent<main_init>();
            Camera cam = B.Obj("Camera", null, 0, 0, -10).AddComponent<Camera>();
            cam.tag = "MainCamera";
            B.Obj("skripta", null).AddComponent<guncontrol>().SingleShot = single;
            B.Obj("EmptObj", null, 0, 3);
            B.Obj("touch_to_empty-chamber", null, 1, 2).AddComponent<Animator>();
            B.Obj("RainGO", null, -3.55f, 0.03f, -15.3f).transform.localEulerAngles = new Vector3(0, 335, 0);
            GameObject master = B.Obj("MasterParent", null);
            master.AddComponent<shakeRotate>();

            // The gun model: its animator plays the eject (gunanime) and the shake (gunshake), which
            // moves BureRain under Split2 and shows Split when option 10 is on.
            GameObject gun = B.Obj("Gun", master);
            gun.AddComponent<Animator>();
            gunshake shake = gun.AddComponent<gunshake>();
            shake.SplitGO = B.Obj("Split", gun);
            shake.SplitGO2 = B.Obj("Split2", gun);
            B.Obj("BureRain", gun, 2, 0.5f).AddComponent<EllipsoidParticleEmitter>();
            // The hammer: a tap cocks it (the single-shot gun's to half cock, then full cock).
            GameObject hammer = B.Obj("Oroz", gun, -1, 0.5f);
            hammer.AddComponent<Animator>();
            hammer.AddComponent<backtriger>().SingleShot = single;
            B.Obj("IglaBurence", gun, 0, 0.2f).AddComponent<Animation>();
            // The cock indicator, which trigerscript shows only on guns that are neither Colt nor SingleShot.
            B.SpriteObj("Indicator", gun, -2, 1).enabled = false;
            B.Obj("CockInd", gun, -2, 1);

            GameObject cylinder = B.Obj("Cylinder", gun, 0.5f, 0.2f);
            cylinder.AddComponent<Animator>();
            GameObject lockObj = B.SpriteObj("Lock", gun, 0.5f, -0.3f).gameObject;
            lockObj.AddComponent<Animator>();
            lockSC lk = lockObj.AddComponent<lockSC>();
            lk.chamberObj = cylinder;
            lk.BurenceOtv = Sound("LockOpen", lockObj, "CylinderOpen");
            lk.BurenceZat = Sound("LockClose", lockObj, "CylinderClose");
            lk.helpPosition = new Vector2(1.5f, -1f);
            lk.lockRotate = !single;
            lk.lockSingle = single;

            // Loading: a single round and the speed loader, each with the object its animation shows.
            metakload round = B.SpriteObj("Round", null, 3, -2).gameObject.AddComponent<metakload>();
            round.metakobj = Animated("RoundLoading", cylinder);
            moon loader = B.SpriteObj("SpeedLoader", null, 4, -2).gameObject.AddComponent<moon>();
            loader.moonobj = Animated("SpeedLoaderLoading", cylinder);

            GameObject rod = B.SpriteObj("EjectRod", gun, 1.5f, 0.2f).gameObject;
            rod.AddComponent<AudioSource>();
            gunempty eject = rod.AddComponent<gunempty>();
            eject.EjectingRodClip = B.Clip("EjectingRod");
            eject.EjectingRodClipBack = B.Clip("EjectingRodBack");
            eject.Puni = B.Clip("RoundOut");
            eject.Prazni = Sound("ShellOut", rod, "ShellOut");
            eject.NijeSpusten = Sound("EjectRefused", rod, "Refused");
            eject.gunobj = gun;
            eject.emptyobj = B.Obj("Shells", cylinder);
            eject.emptyobj.AddComponent<Animator>();
            eject.SingleShot = single;

            // The trigger: eff (an animation event) plays eff_pucaj, a child of the trigger's parent.
            GameObject trigger = B.SpriteObj("Trigger", gun, -0.5f, -0.8f).gameObject;
            trigger.AddComponent<Animator>();
            B.Obj("eff_pucaj", gun, -3, 0.3f).AddComponent<ParticleSystem>();
            trigerscript trig = trigger.AddComponent<trigerscript>();
            trig.triggerObj = trigger;
            trig.TrigerAudioCock = Sound("TriggerCock", trigger, "Cock");
            trig.TrigerAudioDryShot = Sound("TriggerDryShot", trigger, "DryShot");
            trig.TrigerAudioRelease = Sound("TriggerRelease", trigger, "TriggerRelease");
            trig.Colt = !single;
            trig.SingleShot = single;

            // The muzzle: gunflash shows Flash2, itself, then Flash1, and starts the smoke.
            gunflash flash = B.SpriteObj("MuzzleFlash", gun, -3, 0.3f).gameObject.AddComponent<gunflash>();
            flash.flash1 = B.SpriteObj("Flash1", gun, -3.2f, 0.3f).gameObject;
            flash.flash2 = B.SpriteObj("Flash2", gun, -3.1f, 0.3f).gameObject;
            flash.animeSmoke = B.Obj("Smoke", gun, -3.5f, 0.3f);
            flash.animeSmoke.AddComponent<Animator>();
        }

        static AudioSource Sound(string name, GameObject parent, string clip)
        {
            AudioSource a = B.Obj(name, parent).AddComponent<AudioSource>();
            a.clip = B.Clip(clip);
            return a;
        }

        /// <summary>A sprite with an animator (its script hides it until it plays).</summary>
        static GameObject Animated(string name, GameObject parent)
        {
            GameObject g = B.SpriteObj(name, parent).gameObject;
            g.AddComponent<Animator>();
            return g;
        }
    }
}

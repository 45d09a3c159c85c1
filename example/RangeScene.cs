/*
 * Builds scene 2 in one pass: Build makes the LevelManagerScript object and the world, then one
 * canvas, and hands lm, ui and the canvas to helpers that each build one part of the UI and store
 * its objects in lm's and ui's fields. The helpers' order matters: LevelList fills the second
 * slots of arrays WeaponBrowser creates, and Briefing reads the cloud manager that Clouds
 * returned. Buttons, toggles and the slider are wired straight to LevelManagerScript and UIScript
 * methods, so this code only lays out and links objects. Of the menus, only the weapon browser is
 * not passed through B.Hidden.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using B = Example.Build;

namespace Example
{
    /// <summary>
    /// Scene 2: the range. LevelManagerScript's object comes first, so it wakes before the scripts
    /// that read LevelManagerScript.Instance; the menus hang under one canvas that holds UIScript.
    /// </summary>
    public static class RangeScene
    {
        /// <summary>
        /// Levels sets the number of level buttons and the length of both per-level label arrays,
        /// so index i in each matches button Level(i + 1); ScoreRows is the count of ScoreRow
        /// labels in the round summary.
        /// </summary>
        public const int Levels = 50, ScoreRows = 12;

        /// <summary>The edition: LevelManagerScript._pro (the host's --pro option).</summary>
        public static bool Pro;

        /// <summary>
        /// Reads Pro when it runs, so Pro must be set before scene 2 loads; Program sets it from
        /// --pro before its first load.
        /// </summary>
        public static void Build()
        {
            GameObject manager = B.Obj("LevelManager", null);
            manager.AddComponent<AudioSource>();
            LevelManagerScript lm = manager.AddComponent<LevelManagerScript>();
            // A copy of the bool: setting Pro after the scene is built does not change this lm.
            lm._pro = Pro;

            // The world: camera, target, aim, breath bar, clouds, effects.
            Camera cam = B.Obj("PrecisionCamera", null, 0, 0, -7).AddComponent<Camera>();
            // The MainCamera tag is what lets Camera.main return this camera.
            cam.tag = "MainCamera";
            lm.precisionCamera = cam;
            GameObject target = B.Hidden(B.Obj("PrecisionTarget", null, 0, 0, 1));
            target.AddComponent<SpriteRenderer>();
            target.AddComponent<Collider2D>().size = new Vector2(2, 2);
            target.AddComponent<PrecisionTargetScript>();
            B.SpriteObj("TargetRings", target);
            B.SpriteObj("TargetShadow", target);
            lm.precisionTarget = target;
            lm.targetGraphics = new[] { B.Sprite("TargetA"), B.Sprite("TargetB"), B.Sprite("TargetC") };
            lm.bulletMarkGraphics = new[] { B.Sprite("HoleA"), B.Sprite("HoleB"), B.Sprite("HoleC") };
            lm.bulletMark = Prefabs.BulletMark;
            lm.bulletShells = Prefabs.Shells;
            lm.particles = Prefabs.HitParticles;
            lm.weapons = Prefabs.Guns;
            lm.aimPos = B.Obj("AimPos", null).transform;
            lm.aim = B.Hidden(B.SpriteObj("Aim", null).gameObject);
            lm.breathBar = B.Hidden(B.Obj("BreathBar", null));
            lm.breathBar.AddComponent<BreathBarScript>();
            B.Obj("BreathAnimation", lm.breathBar).AddComponent<Animator>();
            lm.smokeParticles = B.Obj("Smoke", null).AddComponent<ParticleSystem>();
            lm.starParticles = B.Hidden(B.Obj("Stars", null));
            lm.tumbleWeed = B.Hidden(B.Obj("TumbleWeed", null));
            lm.bulletFallingSrc = B.Obj("BulletFalling", null).AddComponent<AudioSource>();
            lm.bulletFallingAudio = B.Clip("ShellFalling");
            // Clouds must run before Briefing, which fetches CloudManagerScript from this object
            // for the Start button.
            lm.cloudManager = Clouds();

            lm.gunUp = B.Clip("GunUp");
            lm.rifleUp = B.Clip("RifleUp");
            lm.nextButtonAudio = B.Clip("NextButton");
            lm.defaultTextColor = Color.white;
            lm.defaultScoreColor = Color.white;
            lm.targetYoffset = 0f;

            // Holds a TextManager, so a language can be set by a message (send Language SetLanguage local_en).
            B.Obj("Language", null).AddComponent(typeof(TextManager));

            GameObject canvas = B.UI("Canvas", null);
            canvas.AddComponent<AudioSource>();
            UIScript ui = canvas.AddComponent<UIScript>();
            // Panel_Main_Menu2.Unlock finds UIScript with GetComponent, so both must sit on this
            // same canvas object.
            canvas.AddComponent<Panel_Main_Menu2>();
            lm.SceneBG = B.UI("SceneBG", canvas);
            lm.sceneImage = B.Hidden(B.UI("SceneImage", canvas));
            lm.sceneImage.AddComponent<Image>();
            lm.targetPreview = B.Hidden(B.UI("TargetPreview", canvas));

            // WeaponBrowser must run before LevelList: it allocates ui.backButtons and
            // ui.leaderboardButtons with slot 1 left null, and LevelList fills that slot.
            WeaponBrowser(lm, ui, canvas);
            LevelList(lm, ui, canvas);
            Briefing(lm, ui, canvas);
            Round(lm, canvas);
            VideoOffer(lm, canvas);
        }

        /// <summary>
        /// Builds the sky at y = 150 with two position objects at x = -10 and x = 10 and a pool of
        /// four hidden clouds, and returns the sky object.
        /// </summary>
        static GameObject Clouds()
        {
            GameObject sky = B.Obj("CloudManager", null, 0, 150);
            CloudManagerScript clouds = sky.AddComponent<CloudManagerScript>();
            clouds.bridgeColor = B.Rgb(0.9f, 0.9f, 1f);
            clouds.roadColor = B.Rgb(1f, 0.95f, 0.85f);
            clouds.desertColor = B.Rgb(1f, 0.85f, 0.7f);
            clouds.cloudSprites = new[] { B.Sprite("CloudA"), B.Sprite("CloudB"), B.Sprite("CloudC") };
            clouds.leftPosition = B.Obj("CloudsLeft", sky, -10, 2);
            clouds.rightPosition = B.Obj("CloudsRight", sky, 10, 3);
            // ToArray runs the lazy Select at once, so Cloud0 to Cloud3 exist when Build returns;
            // each gets a SpriteRenderer and a CloudsScript.
            clouds.clouds = Enumerable.Range(0, 4).Select(i =>
            {
                GameObject c = B.Hidden(B.Obj("Cloud" + i, sky));
                c.AddComponent<SpriteRenderer>();
                c.AddComponent<CloudsScript>();
                return c;
            }).ToArray();
            return sky;
        }

        static void WeaponBrowser(LevelManagerScript lm, UIScript ui, GameObject canvas)
        {
            GameObject menu = B.UI("ChooseWeaponMenu", canvas);
            lm.chooseWeaponMenu = menu;
            // One button per entry of Prefabs.Guns; Prefabs.LevelScales must hold at least as many
            // entries, since each click reads LevelScales[i].
            ui.weapons = Enumerable.Range(0, Prefabs.Guns.Length).Select(i =>
            {
                Button b = B.UI("Weapon" + i, menu).AddComponent<Button>();
                b.gameObject.AddComponent<Image>().sprite = B.Sprite("WeaponPicture" + i);
                // Only indices 0 to 12 start pressable; with 15 guns, for example, Weapon13 and
                // Weapon14 stay disabled until Panel_Main_Menu2.Unlock turns interactable on.
                b.interactable = i < 13;
                // Listeners run in the order added, so the level scale is set before SelectWeapon
                // runs.
                b.onClick.AddListener(() => lm.GetGunLevelScale(Prefabs.LevelScales[i]));
                b.onClick.AddListener(() => lm.SelectWeapon(i));
                return b.gameObject;
            }).ToArray();
            ui.prevButton = B.Button("PreviousWeaponButton", menu, "<", ui.PreviousWeapon).gameObject;
            ui.nextButton = B.Button("NextWeaponButton", menu, ">", ui.NextWeapon).gameObject;
            ui.weaponNameDisplay = B.Label("WeaponDescription", menu);
            ui.goPro = B.Hidden(B.Button("GoProButton", menu, "Go Pro", ui.GoPRO).gameObject);
            // Made a child of goPro, so it shows and hides with that button.
            B.Button("UnlockVideoButton", ui.goPro, "Unlock", canvas.GetComponent<Panel_Main_Menu2>().WatchUnlockVideo);
            ui.rateButtons = new[] { B.Button("RateButton", menu, "Rate", ui.Rate).gameObject };
            B.Button("MoreGamesButton", menu, "More Games", ui.MoreGames);
            // Index 0 serves the weapon browser, index 1 the level list.
            ui.backButtons = new[]
            {
                B.Button("WeaponsBackButton", menu, "Back", lm.BackButton).gameObject,
                null,
            };
            ui.leaderboardButtons = new[]
            {
                B.Button("WeaponsLeaderboardButton", menu, "Leaderboard", lm.LeaderBoardUI).gameObject,
                null,
            };
        }

        static void LevelList(LevelManagerScript lm, UIScript ui, GameObject canvas)
        {
            GameObject levels = B.Hidden(B.UI("SelectPrecisionLevels", canvas));
            lm.selectPrecisionLevels = levels;
            lm.selectPrecisionScroll = B.UI("LevelScroll", levels);
            GameObject content = B.UI("LevelContent", lm.selectPrecisionScroll);
            // Both arrays are sized by Levels and filled inside the loop below, one entry per
            // level button.
            lm.distanceDisplays = new Text[Levels];
            lm.bestScoreDisplay = new Text[Levels];
            for (int i = 0; i < Levels; i++)
            {
                // The for variable i is one variable shared by every lambda in the loop, so
                // without this copy each button would call SelectPrecisionLevel(50).
                int id = i;
                // Object names count from 1 while id counts from 0: Level1 selects level 0.
                Button b = B.UI("Level" + (i + 1), content).AddComponent<Button>();
                b.onClick.AddListener(() => lm.SelectPrecisionLevel(id));
                // Added second, so the list hides only after SelectPrecisionLevel has run.
                b.onClick.AddListener(() => levels.SetActive(false));
                lm.distanceDisplays[i] = B.Label("Distance" + (i + 1), b.gameObject);
                lm.bestScoreDisplay[i] = B.Label("Best" + (i + 1), b.gameObject);
                B.Label("Number" + (i + 1), b.gameObject, (i + 1).ToString());
                B.UI("Lock" + (i + 1), b.gameObject);
            }
            ui.backButtons[1] = B.Button("LevelsBackButton", levels, "Back", lm.BackButton).gameObject;
            ui.leaderboardButtons[1] = B.Button("LevelsLeaderboardButton", levels, "Leaderboard", lm.LeaderBoardUI).gameObject;
        }

        /// <summary>
        /// Builds the hidden briefing panel, whose six labels are NotificationMenuScript fields
        /// and, for four of them, also UIScript objects.
        /// </summary>
        static void Briefing(LevelManagerScript lm, UIScript ui, GameObject canvas)
        {
            GameObject menu = B.Hidden(B.UI("NotificationMenu", canvas));
            lm.notificationMenu = menu;
            NotificationMenuScript brief = menu.AddComponent<NotificationMenuScript>();
            brief.defaultColor = Color.white;
            brief.levelID = B.Label("BriefingLevel", menu);
            brief.weaponName = B.Label("BriefingWeapon", menu);
            brief.ammoDisplay = B.Label("BriefingAmmo", menu);
            brief.distanceDisplay = B.Label("BriefingDistance", menu);
            brief.reqScoreDisplay = B.Label("BriefingRequired", menu);
            brief.timeDisplay = B.Label("BriefingTime", menu);
            // ui gets the GameObjects of four labels brief already holds, so both scripts act on
            // the same objects.
            ui.notifMenuAmmo = brief.ammoDisplay.gameObject;
            ui.notifMenuDistance = brief.distanceDisplay.gameObject;
            ui.notifmenuReqScore = brief.reqScoreDisplay.gameObject;
            ui.notifMenuTime = brief.timeDisplay.gameObject;
            // The toggle's new value is dropped; VibrationOnOff takes no argument.
            lm.vibrationToggle = B.Toggle("VibrationToggle", menu, on => ui.VibrationOnOff());
            ui.vibrateToggle = lm.vibrationToggle.gameObject;
            CloudManagerScript clouds = lm.cloudManager.GetComponent<CloudManagerScript>();
            // The Start button is given two handlers, lm.PassLevelNotification and the clouds'
            // GenerateCloud.
            B.Button("StartButton", menu, "Start", lm.PassLevelNotification, clouds.GenerateCloud);
            B.Button("BriefingBackButton", menu, "Back", lm.BackButton);
        }

        static void Round(LevelManagerScript lm, GameObject canvas)
        {
            GameObject game = B.Hidden(B.UI("GameUI", canvas));
            lm.gameUI = game;
            // BreathBar hangs under GameUI, so each round that shows GameUI enables it again.
            lm.breathBar.transform.SetParent(game.transform);
            game.AddComponent<AudioSource>();
            Animator gameAnimator = game.AddComponent<Animator>();
            lm.touchPad = B.Hidden(B.UI("TouchPad", game));
            lm.bulletsLeft = B.Label("BulletsLeft", game);
            lm.bulletDisplay = B.Label("Magazine", game);
            // The Score label is made a child of a RequiredCaption label, and only the Score label
            // is stored, in comboDisplay.
            lm.comboDisplay = B.Label("Score", B.Label("RequiredCaption", game).gameObject);
            lm.scoreDisplay = B.Label("ShotScore", game);
            lm.levelNameDisplay = B.Label("LevelName", game);
            lm.timerHolder = B.Hidden(B.UI("TimerHolder", game));
            lm.timer = B.Label("Timer", lm.timerHolder);
            lm.timer.gameObject.AddComponent<AudioSource>().clip = B.Clip("Beep", 0.1f);
            lm.fireButton = B.Button("FireButton", game, "Fire", lm.FireBullet);
            // B.OnPress attaches StartRafal and StopRafal to the same button whose click calls
            // FireBullet.
            B.OnPress(lm.fireButton.gameObject, lm.StartRafal, lm.StopRafal);
            lm.reloadButton = B.Button("ReloadButton", game, "Reload", lm.ReloadWeapon);
            lm.rafalFireToggle = B.Hidden(B.Toggle("BurstToggle", game, on => lm.EnableRafal()).gameObject).GetComponent<Toggle>();
            // Set without notify, so EnableRafal is not called while the scene is built.
            lm.rafalFireToggle.SetIsOnWithoutNotify(false);
            lm.sensitivitySlider = B.UI("SensitivitySlider", game).AddComponent<Slider>();
            lm.sensitivitySlider.minValue = 0.2f;
            lm.sensitivitySlider.maxValue = 3f;
            // The slider spans 0.2 to 3 and starts at 1 without invoking ChangeSensitivity; only
            // later changes reach it.
            lm.sensitivitySlider.SetValueWithoutNotify(1f);
            lm.sensitivitySlider.onValueChanged.AddListener(v => lm.ChangeSensitivity());
            B.Button("GameBackButton", game, "Back", lm.BackButton);

            GameObject over = B.Hidden(B.UI("RoundOver", game));
            lm.roundOver = over;
            lm.roundOverLevelName = B.Label("RoundOverLevel", over);
            lm.roundOverCurrentScoreDisplay = B.Label("RoundOverScore", over);
            lm.roundOverReqScoreDisplay = B.Label("RoundOverRequired", over);
            lm.levelStatusDisplay = B.Label("LevelStatus", over);
            lm.scoreHolder = B.UI("ScoreHolder", over);
            // Twelve hidden rows under ScoreHolder; none is stored in a field.
            for (int i = 0; i < ScoreRows; i++) B.Hidden(B.Label("ScoreRow" + (i + 1), lm.scoreHolder).gameObject);
            B.Button("ReplayButton", over, "Replay", lm.Replay);
            // Next is given two handlers, lm.PlayNextPrecisionLevel and lm.BackButton; its
            // GameObject is kept in lm.nextButton.
            lm.nextButton = B.Button("NextLevelButton", over, "Next", lm.PlayNextPrecisionLevel, lm.BackButton).gameObject;
            B.Button("HomeButton", over, "Home", lm.PrecisionHome);

            // The round-over clips show the summary panel; the start clips hide it.
            gameAnimator.clipEffects = state => over.SetActive(state == "RoundOver" || state == "EndRound43" || state == "End_Round_16_9");
        }

        /// <summary>
        /// Builds two hidden panels: the offer, with Watch and Skip, and the panel after the video,
        /// with Claim; both show the text +5 S.
        /// </summary>
        static void VideoOffer(LevelManagerScript lm, GameObject canvas)
        {
            lm.videoAdMenu = B.Hidden(B.UI("VideoAdMenu", canvas));
            lm.bonusTimeText1 = B.Label("BonusTimeOffer", lm.videoAdMenu, "+5 S").gameObject;
            // Watch also hides the offer panel itself, while Skip is left to lm.SkipWatchingVideo.
            B.Button("WatchButton", lm.videoAdMenu, "Watch", lm.ShowVideoAd, () => lm.videoAdMenu.SetActive(false));
            B.Button("SkipButton", lm.videoAdMenu, "Skip", lm.SkipWatchingVideo);
            lm.afterRewardVideo = B.Hidden(B.UI("AfterRewardVideo", canvas));
            lm.bonusTimeText = B.Label("BonusTime", lm.afterRewardVideo, "+5 S").gameObject;
            B.Button("ClaimButton", lm.afterRewardVideo, "Claim", lm.ClaimBonusAfterVideo);
        }
    }
}

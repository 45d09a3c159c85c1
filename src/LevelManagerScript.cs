/*
 * Runs the shooting scene. It covers weapon and precision-level menus, firing, reloading, scoring,
 * the round timer and the round-over screen, plus banner, reward-video and leaderboard calls to
 * the Android activity and Google Play Games. Menu buttons call SelectPrecisionLevel,
 * PassLevelNotification and SelectWeapon, which builds a round from the chosen PrecisionLevel and
 * the instantiated gun's GunScript. FireBullet is driven by the fire button, Space or the
 * FireRafal coroutine. It spends the clip and, in precision mode, the level's ammo; at zero ammo
 * it writes unlocks and best scores to PlayerPrefs and shows the results. ReloadWeapon hands off
 * to GunScript and ReloadFinished refills the clip, while Escape and BackButton unwind the menus
 * in the same order.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class LevelManagerScript : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently awakened instance; other scripts reach this manager
	/// through it.
	/// </summary>
	public static LevelManagerScript Instance;
	/// <summary>
	/// When set, banners, the reward-video offer and the interval ad are skipped, and the pro
	/// leaderboard ID is used.
	/// </summary>
	public bool _pro;

	[Space(10)]
	public Color defaultTextColor;
	//bullet falling
	public AudioClip bulletFallingAudio;
	public AudioSource bulletFallingSrc;
	public Toggle vibrationToggle;

	[Space(10)]
	public AudioClip gunUp;
	public AudioClip rifleUp;
	[HideInInspector]
	public AudioClip weaponUpSound;
	public AudioClip nextButtonAudio;
	public Color defaultScoreColor;

	[Space(10)]
	public GameObject cloudManager;
	public ParticleSystem smokeParticles;
	public GameObject starParticles;
	public Text bulletsLeft;
	public Sprite[] bulletMarkGraphics;
	public GameObject sceneImage;
	public Sprite[] targetGraphics;

	[Space(10)]
	public GameObject SceneBG;
	public GameObject touchPad;
	public Button reloadButton, fireButton;
	public Transform aimPos;
	public GameObject aim;
	/// <summary>
	/// Point used for hit tests and smoke placement; taken from the current GunScript.
	/// </summary>
	private Transform gunBarrel;
	public GameObject[] bulletShells;
	/// <summary>
	/// Shell prefab for this round: index 0 for levelScale 1, index 1 otherwise; only assigned in
	/// the precision branch of SelectWeapon.
	/// </summary>
	private GameObject bulletShell;
	Transform shellEjectPos;
	public Slider sensitivitySlider;

	/// <summary>
	/// Rounds left in the current clip; FireBullet decrements it and ReloadFinished refills it up
	/// to staticClipSize.
	/// </summary>
	private int clipSize;
	/// <summary>
	/// Ammo for the whole precision round, taken from the level's numberOfAmmo; reaching zero in
	/// FireBullet ends the round.
	/// </summary>
	[HideInInspector]
	public int numberOfBullets;
	/// <summary>
	/// Full clip capacity from GunScript.clipSize, shown as the right-hand number of bulletDisplay.
	/// </summary>
	private int staticClipSize;
	public Text bulletDisplay;

	/// <summary>
	/// Gate checked first by FireBullet. It is cleared when the clip empties, during a reload and
	/// after a sniper shot, and set again by ReloadFinished.
	/// </summary>
	[HideInInspector]
	public bool canFire;

	[Space(10)]
	public GameObject[] weapons;
	public GameObject chooseWeaponMenu;
	public GameObject selectPrecisionLevels;
	public GameObject gameUI;
	/// <summary>
	/// True between ReloadWeapon and ReloadFinished; it suppresses the empty-clip click.
	/// </summary>
	private bool reloading;
	/// <summary>
	/// GunScript.recoilMultiplier; scales the upward kick in FireBullet and the three-step return
	/// in AfterRecoil.
	/// </summary>
	private float recoil;
	[HideInInspector]
	public GunScript gunScript;
	private GameObject gunFlash;
	private AudioClip gunShot, gunReload, noAmmo;
	private AudioSource gunShotSrc;
	[HideInInspector]
	public AudioSource gunReloadSrc;
	/// <summary>
	/// Starts as GunScript.rafal, then EnableRafal overwrites it with the toggle state, so
	/// StartRafal and StopRafal do nothing while the toggle is off.
	/// </summary>
	private bool hasRafal;
	public Toggle rafalFireToggle;
	/// <summary>
	/// Loop condition of FireRafal; clearing it ends repeat fire after the current wait.
	/// </summary>
	private bool fireRafal;
	/// <summary>
	/// Seconds between shots in FireRafal.
	/// </summary>
	private float fireRate;
	private float reloadTime;
	/// <summary>
	/// Half-width of the square each pellet is scattered in; e.g. 0.2 gives offsets from -0.2 to
	/// 0.2 on each axis.
	/// </summary>
	private float spreadRadius;

	/// <summary>
	/// Limits the empty click to one per second through EnableNoAmmoAudio.
	/// </summary>
	private bool playNoAmmoAudio;

	//COMBO AND SCORE
	private int combo;
	public Text comboDisplay;
	/// <summary>
	/// Running total kept by ChangeComboAndScore; precision rounds use currentScore instead.
	/// </summary>
	private int score;
	public Text scoreDisplay;
	public GameObject particles;

	//OTHER
	private int gameMode;
	public GameObject tumbleWeed;

	[Header("PrecisionMode")]
	public Text roundOverLevelName;
	public Text[]
		bestScoreDisplay;
	public Text[]
		distanceDisplays;
	public Text levelNameDisplay;
	/// <summary>
	/// Set by the mode 5 branch of SelectWeapon; routes FireBullet into the ammo, scoring and
	/// round-over branch.
	/// </summary>
	private bool precission;
	public GameObject precisionTarget;
	public Camera precisionCamera;
	/// <summary>
	/// Level table for the current levelScale, assigned in CheckPrecisionLevelsScore and indexed by
	/// precisionLevelID.
	/// </summary>
	[HideInInspector]
	public PrecisionLevel[] levels;
	public GameObject bulletMark;
	public GameObject targetPreview;
	public GameObject breathBar;
	public Text roundOverCurrentScoreDisplay;
	public Text roundOverReqScoreDisplay;
	/// <summary>
	/// The level's reqScore; the rounded currentScore must reach it to pass.
	/// </summary>
	private float requiredScore;
	/// <summary>
	/// Sum of the positive hit values this round.
	/// </summary>
	private float currentScore;
	public GameObject roundOver;
	public GameObject scoreHolder;
	/// <summary>
	/// Per-shot labels, one slot per bullet, filled at index scoreCtrl and listed in scoreHolder at
	/// round end.
	/// </summary>
	private string[] hitOrMiss;
	private float[] scores;
	/// <summary>
	/// Index of the next shot's slot in scores and hitOrMiss; advanced after every precision shot.
	/// </summary>
	private int scoreCtrl;
	public Text levelStatusDisplay;
	public float targetYoffset;
	/// <summary>
	/// Seconds left on the round timer, counted down by TimeCoroutine.
	/// </summary>
	private int time;
	public GameObject timerHolder;
	public Text timer;
	private int numberOfProjectiles;
	/// <summary>
	/// Rises with every precision shot that hits a collider, so each new bullet mark draws over
	/// earlier ones; reset in SelectWeapon.
	/// </summary>
	private int bmarkSortOrder;
	public GameObject notificationMenu;
	/// <summary>
	/// Whether an empty clip triggers ReloadWeapon automatically. It is cleared once the round ends
	/// and set again when bonus shots are claimed.
	/// </summary>
	private bool shouldReload;
	//THREATS/FLAGS
	int numberOfFails;
	public GameObject videoAdMenu;
	/// <summary>
	/// Needed, together with two failures and no _pro, for the reward-video offer. Replay refreshes
	/// it and ShowVideoAd clears it.
	/// </summary>
	[HideInInspector]
	public bool hasRewardVideo;
	public GameObject afterRewardVideo;
	/// <summary>
	/// Index into weapons; also part of every PlayerPrefs key for unlocks and best scores.
	/// </summary>
	[HideInInspector]
	public int selectedWeapon;
	public GameObject nextButton;

	//GAME MODES
	[HideInInspector]
	public GameObject linearTargets;
	[HideInInspector]
	public GameObject ballons;
	[HideInInspector]
	public GameObject zombies;
	[HideInInspector]
	public GameObject rotatingTargets;
	[HideInInspector]
	public GameObject duckTargets;
	[HideInInspector]
	public GameObject whackAMole;
	/// <summary>
	/// When false, SelectWeapon only opens the level list; when true, it starts a round with the
	/// chosen weapon.
	/// </summary>
	[HideInInspector]
	public bool passSelectWeapon;

	string leaderboardID;
	/// <summary>
	/// Zero-based; shown to the player as ID + 1.
	/// </summary>
	[HideInInspector]
	public int precisionLevelID;
	/// <summary>
	/// Read from PlayerPrefs; 0 means vibration is on, so a missing key leaves it on.
	/// </summary>
	[HideInInspector]
	public int vibrationOn;
	/// <summary>
	/// Instance of weapons[selectedWeapon] for the current round; destroyed when leaving or
	/// replaying.
	/// </summary>
	[HideInInspector]
	public GameObject gun;

	float currScore;
	/// <summary>
	/// Weapon class set through GetGunLevelScale: 1 and 2 pick the pistol and rifle tables, 3 the
	/// sniper table. It also drives target layout, shell, sounds and the failure events.
	/// </summary>
	int levelScale;
	float hitValue;
	GameObject bmark;
	public GameObject selectPrecisionScroll;
	GameObject bShell;
	Vector2 projPos;
	/// <summary>
	/// True once the timer reaches zero; makes FireBullet skip effects and recording for the forced
	/// final shot.
	/// </summary>
	bool zeroTime;
	/// <summary>
	/// Loop condition of TimeCoroutine; clearing it ends the countdown after the current one-second
	/// wait.
	/// </summary>
	bool updateTime;
	public GameObject bonusTimeText1;
	public GameObject bonusTimeText;
	/// <summary>
	/// Set when bonus shots are claimed; it tints the last two result rows red and blocks the
	/// interval ad.
	/// </summary>
	bool watchedVideo;
	/// <summary>
	/// Handles kept so the back paths and Replay can stop these coroutines.
	/// </summary>
	Coroutine timeRoutine, hideRoutine;

	/// <summary>
	/// Starts 80 s in the past so the first interval ad is allowed at once: at level time 0, 0 -
	/// (-80) = 80 passes the 80 s check.
	/// </summary>
	private float lastTimeAd1WasUsed = -80f;

	/// <summary>
	/// Picks the leaderboard ID and caps the frame rate at 60; passSelectWeapon starts from
	/// GameModeSelection.PassSelection.
	/// </summary>
	void Awake()
	{
		Instance = this;
		passSelectWeapon = GameModeSelection.PassSelection;
		if (_pro)
			leaderboardID = "PRO_LEADERBOARD_ID";
		else
			leaderboardID = "LEADERBOARD_ID";
		Application.targetFrameRate = 60;
	}

	void OnEnable()
	{
		// Each time the manager is enabled, the level notification is closed and a banner is
		// requested.
		notificationMenu.SetActive(false);
		ShowBanner();
	}

	void Start()
	{
		playNoAmmoAudio = true;
		// The local gameMode is zeroed, but the static GameModeSelection.GameMode, which
		// SelectWeapon branches on, is forced to 5, the precision branch.
		gameMode = 0;
		scoreCtrl = 0;
		bulletMark.transform.localScale = Vector2.one;
		Time.timeScale = 1f;
		GameModeSelection.GameMode = 5;;
	}

	public void RESETLEVEL()
	{
		// Reloads scene index 1 of the build settings.
		Application.LoadLevel(1);
	}

	void Update()
	{
		// Moves the crosshair half of the remaining gap each frame, so a gap of 1 unit becomes
		// 0.5, then 0.25, easing toward aimPos.
		aim.transform.position = Vector2.Lerp(aim.transform.position, aimPos.position, 0.5f);

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Reward overlays take the Escape press first and stop any further unwinding for it.
			if (afterRewardVideo.activeSelf) { ClaimBonusAfterVideo(); return; }
			if (videoAdMenu.activeSelf) { SkipWatchingVideo(); return; }
			StopCoroutine(DeactivateFlash());
			if (hideRoutine != null) StopCoroutine(hideRoutine);
			StopCoroutine("AfterRecoil");
			starParticles.SetActive(false);
			sceneImage.SetActive(false);
			// Round-over screen back to the level list: resets the result list, removes bullet
			// marks and re-arms passSelectWeapon so picking a level starts a round. This block is
			// not chained with else, so when gameUI is also active the next block runs too.
			if (roundOver.activeSelf)
			{
				roundOver.SetActive(false);
				selectPrecisionLevels.SetActive(true);
				updateTime = false;
				zeroTime = false;
				scoreHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(166.75f, -858f);
				// Children 0 and 1 of the target are kept; later children are the bullet marks
				// parented at runtime. Destroy takes effect at frame end, so childCount stays
				// fixed during the loop.
				for (int i = 2; i < precisionTarget.transform.childCount; i++)
				{
					Destroy(precisionTarget.transform.GetChild(i).gameObject);
				}
				precisionTarget.transform.position = new Vector3(precisionTarget.transform.position.x, precisionTarget.transform.position.y, 1);
				Array.Clear(scores, 0, scores.Length);
				currentScore = 0;
				scoreCtrl = 0;
				starParticles.SetActive(false);
				scoreHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(332, 0);
				// Hides the rows used by the level's ammo count.
				for (int i = 0; i < levels[precisionLevelID].numberOfAmmo; i++)
				{
					scoreHolder.transform.GetChild(i).gameObject.SetActive(false);
				}
				passSelectWeapon = true;
				ShowBanner();
			}
			// Leaving a running round returns to the level list and refreshes unlocks and best
			// scores.
			if (gameUI.activeSelf)
			{
				gameUI.SetActive(false);
				selectPrecisionLevels.SetActive(true);
				chooseWeaponMenu.SetActive(false);
				precisionTarget.SetActive(false);
				passSelectWeapon = false;
				Array.Clear(scores, 0, scores.Length);
				currentScore = 0;
				scoreCtrl = 0;
				for (int i = 2; i < precisionTarget.transform.childCount; i++)
				{
					Destroy(precisionTarget.transform.GetChild(i).gameObject);
				}
				CheckPrecisionLevelsScore();
				ShowBanner();
			}
			else if (selectPrecisionLevels.activeSelf)
			{
				// Level list back to weapon choice.
				gameUI.SetActive(false);
				selectPrecisionLevels.SetActive(false);
				chooseWeaponMenu.SetActive(true);
				precisionTarget.SetActive(false);
				passSelectWeapon = false;
			}
			else if (chooseWeaponMenu.activeSelf)
			{
				// From weapon choice, hides the banner and loads scene 0; the activity call is
				// skipped in the editor.
				if (!Application.isEditor)
				{
					using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
						{
							obj_Activity.Call("HideBanner", string.Empty);
						}
					}
				}

				Application.LoadLevel(0);
			}
			else if (notificationMenu.activeSelf)
			{
				notificationMenu.SetActive(false);
				selectPrecisionLevels.SetActive(true);
			}
			// Whatever screen was left, the gun is removed, the background is restored and the
			// clouds are cleared.
			if (gun != null)
				Destroy(gun);
			SceneBG.SetActive(true);
			cloudManager.GetComponent<CloudManagerScript>().ClearSkies();
			// Stops the running timer, also one still waiting for the first reload.
			if (timeRoutine != null) StopCoroutine(timeRoutine);
			updateTime = false;
		}
		else if (Input.GetKeyDown(KeyCode.Space))
		{
			// Keyboard shortcut for the fire button.
			FireBullet();
		}
		else if (Input.GetKeyDown(KeyCode.R))
		{
			// R reloads only while the reload button is interactable, which ReloadWeapon turns off
			// until ReloadFinished.
			if (reloadButton.interactable)
				ReloadWeapon();
		}
	}

	/// <summary>
	/// Stores the level, picks one of three backgrounds by ID band and opens the notification
	/// panel; the round starts when PassLevelNotification runs.
	/// </summary>
	public void SelectPrecisionLevel(int _levelID)
	{
		precisionLevelID = _levelID;
		starParticles.SetActive(false);
		roundOver.SetActive(false);
		// IDs 0–9 use background 0, IDs 10–19 use background 1 at 0.7 scale, and 20 and up use
		// background 2; e.g. ID 15 gets backgrounds[1].
		if (_levelID < 10)
		{
			sceneImage.GetComponent<Image>().sprite = GameModeSelection.backgrounds[0];
			sceneImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1f, 30f);
			sceneImage.GetComponent<RectTransform>().sizeDelta = new Vector2(2048, 1024);
			sceneImage.GetComponent<RectTransform>().localScale = new Vector2(1f, 1f);
		}
		else if (_levelID >= 10 && _levelID < 20)
		{
			sceneImage.GetComponent<Image>().sprite = GameModeSelection.backgrounds[1];
			sceneImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 3.8f);
			sceneImage.GetComponent<RectTransform>().sizeDelta = new Vector2(2048, 1024);
			sceneImage.GetComponent<RectTransform>().localScale = new Vector2(.7f, .7f);
		}
		else
		{
			sceneImage.GetComponent<Image>().sprite = GameModeSelection.backgrounds[2];
			sceneImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-19f, -14.2f);
			sceneImage.GetComponent<RectTransform>().sizeDelta = new Vector2(2048, 1024);
			sceneImage.GetComponent<RectTransform>().localScale = new Vector2(1f, 1f);
		}
		GetComponent<AudioSource>().clip = nextButtonAudio;
		GetComponent<AudioSource>().Play();
		notificationMenu.SetActive(true);
		// A stored 0, which is also the default for a missing key, shows the toggle on.
		vibrationOn = PlayerPrefs.GetInt("vibrationOn");
		if (vibrationOn == 0)
		{
			vibrationToggle.isOn = true;
		}
		else
		{
			vibrationToggle.isOn = false;
		}
	}

	/// <summary>
	/// Forcing passSelectWeapon true makes SelectWeapon start the round with the remembered weapon.
	/// </summary>
	public void PassLevelNotification()
	{
		passSelectWeapon = true;
		SelectWeapon(selectedWeapon);
		if (precisionLevelID < 10)
		{
			starParticles.SetActive(true);
		}
		notificationMenu.SetActive(false);
		GetComponent<AudioSource>().clip = nextButtonAudio;
		GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Stores the mode locally; for mode 5 the next SelectWeapon only opens the level list.
	/// </summary>
	public void SelectGameMode(int _mode)
	{
		gameMode = _mode;
		if (gameMode == 5)
		{
			passSelectWeapon = false;
		}
		chooseWeaponMenu.SetActive(true);
	}

	/// <summary>
	/// With passSelectWeapon false, it only records the weapon and opens that weapon's level list.
	/// Otherwise it builds a round for GameModeSelection.GameMode, copies the gun's stats from its
	/// GunScript, picks the intro animation and fire controls, and hides the banner. gunScript is
	/// assigned in the mode 5 branch and read by every step after the branches.
	/// </summary>
	public void SelectWeapon(int ID)
	{
		selectedWeapon = ID;
		if (passSelectWeapon)
		{
			PlayerPrefs.SetInt("lastLookedWeapon", ID);
			gunReloadSrc = gameUI.GetComponent<AudioSource>();
			watchedVideo = false;
			zeroTime = false;
			roundOver.SetActive(false);
			sceneImage.SetActive(true);
			currentScore = 0;
			// Modes 1–4, 6 and 7 hand spawning to their own managers; mode 5 is the precision
			// round built here.
			if (GameModeSelection.GameMode == 1)
			{
				linearTargets.transform.GetChild(0).GetComponent<LinearTargetControl>().SpawnTargets();
				linearTargets.transform.GetChild(1).GetComponent<LinearTargetControl>().SpawnTargets();
			}
			else if (GameModeSelection.GameMode == 2)
			{
				GetComponent<BalloonSpawner>().SpawnBalloons();
			}
			else if (GameModeSelection.GameMode == 3)
			{
				GetComponent<ZombieSpawner>().SpawnZombies();
			}
			else if (GameModeSelection.GameMode == 4)
			{
				GetComponent<RotatingTargetManager>().GenerateTargets();
			}
			else if (GameModeSelection.GameMode == 5)
			{
				shouldReload = true;
				precisionTarget.SetActive(true);
				precisionTarget.GetComponent<SpriteRenderer>().sprite = targetGraphics[UnityEngine.Random.Range(0, targetGraphics.Length)];
				targetPreview.SetActive(true);
				aim.transform.localScale = new Vector2(.75f, .75f);
				if (precisionLevelID < 10)
				{
					starParticles.SetActive(true);
				}
				starParticles.SetActive(true);
				precission = true;
				sensitivitySlider.value = 1.0f;
				float xOffset = 0;
				float yOffset = 0;
				float scale = 0;
				float cameraSize = 0;
				// Maps target distance to a fraction near 0–1, where nearer is larger, then places
				// and sizes the target and camera from it. For levelScale 1 at 5 m: (100.1 - 5) /
				// 95 ≈ 1.001, giving scale ≈ 0.75, y ≈ -0.45 and camera size ≈ 1.40. At 100 m: ≈
				// 0.001, giving scale ≈ 0.25, y ≈ 0.69 and size ≈ 0.45.
				if (levelScale == 1)
				{
					yOffset = (100.1f - levels[precisionLevelID].targetDistance) / (100 - 5.0f);
					scale = yOffset * .5f + .25f;
					xOffset = yOffset * -1.14f + .69f;
					cameraSize = yOffset * .95f + .45f;
					bulletShell = bulletShells[0];
					sensitivitySlider.gameObject.SetActive(false);
					weaponUpSound = gunUp;
				}
				else if (levelScale == 2)
				{
					// Same mapping over 75–200 m at half the pistol scale: 75 m gives scale ≈
					// 0.375 and 200 m gives ≈ 0.125.
					yOffset = (200.1f - levels[precisionLevelID].targetDistance) / (200 - 75.0f);
					scale = yOffset * .25f + .125f;
					xOffset = yOffset * -.6472f + .736f;
					cameraSize = yOffset * .4745f + .2255f;
					bulletShell = bulletShells[1];
					sensitivitySlider.gameObject.SetActive(false);
					weaponUpSound = rifleUp;
				}
				else if (levelScale == 3)
				{
					// Over 100–1000 m: 100 m gives ≈ 1.0 and scale ≈ 0.25, while 1000 m gives ≈
					// 0.0001, scale ≈ 0.03 and camera size ≈ 0.056. The sensitivity slider is
					// shown only for this class.
					yOffset = (1000.1f - levels[precisionLevelID].targetDistance) / (1000 - 100.0f);
					scale = yOffset * .22f + .03f;
					xOffset = yOffset * -0.20499998f + 0.895f;
					cameraSize = yOffset * 0.39444998f + 0.05555f;
					bulletShell = bulletShells[1];
					sensitivitySlider.gameObject.SetActive(true);
					weaponUpSound = rifleUp;
				}
				// The computed offset becomes the target's y; the camera shares that y and sits 7
				// units in front on z (1 - 7 = -6).
				precisionTarget.transform.position = new Vector3(0, xOffset, 1);
				precisionCamera.transform.position = new Vector3(0, xOffset, precisionTarget.transform.position.z - 7);
				precisionCamera.orthographicSize = cameraSize;
				precisionTarget.transform.localScale = new Vector3(scale, scale, 1);
				// Target bounds are recalculated for sniper levels from ID 20 and for pistol or
				// rifle levels from ID 30; ClaimBonusAfterVideo repeats the same test.
				if (levelScale == 3 && precisionLevelID > 19)
				{
					precisionTarget.GetComponent<PrecisionTargetScript>().CalculateBounds();
				}
				else if (levelScale == 1 || levelScale == 2)
				{
					if (precisionLevelID > 29)
					{
						precisionTarget.GetComponent<PrecisionTargetScript>().CalculateBounds();
					}
				}


				gun = Instantiate(weapons[ID]) as GameObject;
				gun.transform.localScale = new Vector2(1, 1);
				gunScript = gun.GetComponent<GunScript>();
				breathBar.SetActive(true);
				// Breath animation speed follows the level's breathMultiplier.
				breathBar.transform.GetChild(0).GetComponent<Animator>().speed = levels[precisionLevelID].breathMultiplier;
				numberOfBullets = levels[precisionLevelID].numberOfAmmo;
				requiredScore = levels[precisionLevelID].reqScore;
				bulletsLeft.text = numberOfBullets.ToString();
				levelNameDisplay.text = "Level\n" + (precisionLevelID + 1);
				roundOverLevelName.text = "Level " + (precisionLevelID + 1);
				scoreDisplay.text = "0";
				// One slot per bullet; ClaimBonusAfterVideo may grow both arrays by two.
				scores = new float[numberOfBullets];
				hitOrMiss = new string[numberOfBullets];
				comboDisplay.transform.parent.GetComponent<Text>().text = "Required";
				comboDisplay.GetComponent<Text>().text = "0.00/" + requiredScore.ToString("0.00");
				aim.SetActive(false);
				// Timed levels add 4 s for weapon 10 with more than 6 shots, or 2 s for weapon 2
				// with more than 5; e.g. 20 s with weapon 10 and 8 shots gives 24 s.
				if (levels[precisionLevelID].useTimer)
				{
					timerHolder.SetActive(true);
					time = levels[precisionLevelID].time;
					if (selectedWeapon == 10 && numberOfBullets > 6)
					{
						time += 4;
					}
					else if (selectedWeapon == 2 && numberOfBullets > 5)
					{
						time += 2;
					}
					timer.text = time.ToString();
					updateTime = false;
					// The countdown waits for the gun's start reload before ticking.
					timeRoutine = StartCoroutine(TimeCoroutine());
				}
				else
				{
					timerHolder.SetActive(false);
					updateTime = false;
				}
				SceneBG.SetActive(false);
				ReportSelectedWeaponToFlurry();
			}
			else if (GameModeSelection.GameMode == 6)
			{
				duckTargets.GetComponent<DuckManager>().GenerateDucks();
			}
			else if (GameModeSelection.GameMode == 7)
			{
				whackAMole.GetComponent<MoleManager>().GenerateMoles();
				whackAMole.transform.GetChild(0).gameObject.SetActive(true);
				whackAMole.transform.GetChild(1).gameObject.SetActive(true);
			}

			// Stats are copied from the GunScript of the current gun.
			recoil = gunScript.recoilMultiplier;
			// Capacity goes into both fields; clipSize is zeroed again further down, so the
			// display reads 0 / capacity until ReloadFinished.
			staticClipSize = clipSize = gunScript.clipSize;
			gunBarrel = gunScript.gunBarrel.transform;
			canFire = true;
			chooseWeaponMenu.SetActive(false);
			gameUI.SetActive(true);
			shellEjectPos = gunScript.shellEjectPos;
			gunReload = gunScript.gunReload;
			gunShot = gunScript.gunShot;
			noAmmo = gunScript.noAmmo;
			gunShotSrc = gun.GetComponent<AudioSource>();
			gunFlash = gunScript.gunFlash;
			reloadTime = gunScript.reloadTime;
			hasRafal = gunScript.rafal;
			spreadRadius = gunScript.spreadRadius;
			gunFlash.transform.position = gunScript.gunBarrel.transform.position;

			//FireRate
			fireRate = gunScript.fireRate;
			numberOfProjectiles = gunScript.numberOfProjectiles;

			if (GameModeSelection.GameMode == 5)
			{
				// Screen aspect picks the intro animation: 4:3 ≈ 1.333 falls in 1.3–1.35, 16:9 ≈
				// 1.778 falls in 1.76–1.78, and anything else uses the generic clip.
				if(UnityEngine.Camera.main.aspect > 1.3f && UnityEngine.Camera.main.aspect < 1.35f){
					gameUI.GetComponent<Animator>().Play("StartRound43", 0, 0);
				}else if(UnityEngine.Camera.main.aspect > 1.76f && UnityEngine.Camera.main.aspect < 1.78f){
					gameUI.GetComponent<Animator>().Play("Start_Round_16_9", 0, 0);
				}else{
					gameUI.GetComponent<Animator>().Play("StartRound", 0, 0);
				}
				// The mark prefab uses order 0 in precision, where each instance's order is then
				// set per shot, and 3 elsewhere.
				bulletMark.GetComponent<SpriteRenderer>().sortingOrder = 0;
			}
			else
			{
				bulletMark.GetComponent<SpriteRenderer>().sortingOrder = 3;
			}


			//RAFAL...
			gunFlash.SetActive(false);
			// Guns with repeat fire disable the fire button; the toggle is offered only when
			// single shots are also allowed.
			if (hasRafal && !gunScript.onlyRafal)
			{
				fireButton.enabled = false;
				rafalFireToggle.gameObject.SetActive(true);
			}
			else if (hasRafal && gunScript.onlyRafal)
			{
				fireButton.enabled = false;
				rafalFireToggle.gameObject.SetActive(false);
			}
			else
			{
				fireButton.enabled = true;
				rafalFireToggle.gameObject.SetActive(false);
			}

			// With the crosshair shown, non-precision shots land at the crosshair; otherwise they
			// land at the barrel.
			if(gunScript.useAim)
			{
				aim.SetActive(true);
			}
			else
			{
				aim.SetActive(false);
				gunBarrel = gunScript.gunBarrel.transform;
			}
			// EnableRafal applies the toggle state, which can re-enable the fire button set above.
			EnableRafal();
			clipSize = 0;
			UpdateBulletDisplay();
			touchPad.SetActive(true);
			bmarkSortOrder = 0;
			// The banner is hidden during play, except in the editor or with _pro.
			if (!Application.isEditor && !_pro)
			{
				using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						obj_Activity.Call("HideBanner", string.Empty);
					}
				}
			}
		}
		else
		{
			// Weapon chosen without starting a round: refreshes the level list for that weapon and
			// shows it.
			GetComponent<AudioSource>().clip = nextButtonAudio;
			GetComponent<AudioSource>().Play();
			CheckPrecisionLevelsScore();
			chooseWeaponMenu.SetActive(false);
			selectPrecisionLevels.SetActive(true);
		}
	}

	/// <summary>
	/// Sets the weapon class used to pick the level table and layout formulas; values other than 1,
	/// 2 or 3 match no branch.
	/// </summary>
	public void GetGunLevelScale(int _levelScale)
	{
		levelScale = _levelScale;
	}

	///LEVELS////

	void CheckPrecisionLevelsScore()
	{

		// Rebuilds the level list for selectedWeapon. Every button but the first starts locked
		// with its child 3 shown. Each level whose key gun{weapon}level{i} equals 1 is then
		// unlocked and shows its best score. Level 0 is always open, and a best score of 0 shows
		// as blank.
		for (int i = 1; i < bestScoreDisplay.Length; i++)
		{
			bestScoreDisplay[i].transform.parent.GetComponent<Button>().interactable = false;
			bestScoreDisplay[i].transform.parent.GetChild(3).gameObject.SetActive(true);
		}

		currScore = PlayerPrefs.GetFloat("bestScoreGun" + selectedWeapon + "level" + 0);
		if (currScore != 0)
		{
			bestScoreDisplay[0].text = currScore.ToString("0.00");
		}
		else
		{
			bestScoreDisplay[0].text = string.Empty;
		}
		levels = new PrecisionLevel[1];
		if (levels.Length > 0)
		{
			Array.Clear(levels, 0, levels.Length);
		}


		// The table sets the list layout: pistol and rifle show entries 30 and up with content
		// height 1565, while sniper hides them and shrinks the height to 941. Entry 39 serves as
		// the visibility check.
		if (levelScale == 1)
		{
			levels = new PrecisionLevel[GameModeSelection.pistolLevels.Length];
			levels = GameModeSelection.pistolLevels;
			distanceDisplays[0].transform.parent.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(868, 1565);
			if (!distanceDisplays[39].gameObject.activeInHierarchy)
			{
				for (int i = 30; i < distanceDisplays.Length; i++)
				{
					distanceDisplays[i].transform.parent.gameObject.SetActive(true);
				}
			}
		}
		else if (levelScale == 2)
		{
			levels = new PrecisionLevel[GameModeSelection.rifleLevels.Length];
			levels = GameModeSelection.rifleLevels;
			distanceDisplays[0].transform.parent.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(868, 1565);
			if (!distanceDisplays[39].gameObject.activeInHierarchy)
			{
				for (int i = 30; i < distanceDisplays.Length; i++)
				{
					distanceDisplays[i].transform.parent.gameObject.SetActive(true);
				}
			}
		}
		else if (levelScale == 3)
		{
			levels = new PrecisionLevel[GameModeSelection.sniperLevels.Length];
			levels = GameModeSelection.sniperLevels;
			distanceDisplays[0].transform.parent.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(868, 941);
			if (distanceDisplays[39].gameObject.activeSelf)
			{
				for (int i = 30; i < distanceDisplays.Length; i++)
				{
					distanceDisplays[i].transform.parent.gameObject.SetActive(false);
				}
			}
		}

		// Distances are shown with a metre suffix, e.g. 25 becomes "25m".
		distanceDisplays[0].text = "" + levels[0].targetDistance + "m";
		for (int i = 1; i < levels.Length; i++)
		{

			bestScoreDisplay[i].text = string.Empty;
			distanceDisplays[i].text = "" + levels[i].targetDistance + "m";

			if (PlayerPrefs.GetInt("gun" + selectedWeapon + "level" + i) == 1)
			{
				bestScoreDisplay[i].transform.parent.GetComponent<Button>().interactable = true;
				bestScoreDisplay[i].transform.parent.GetChild(3).gameObject.SetActive(false);
				currScore = PlayerPrefs.GetFloat("bestScoreGun" + selectedWeapon + "level" + i);
				if (currScore != 0)
				{
					bestScoreDisplay[i].text = currScore.ToString("0.00");
				}
			}
		}
		// Each refresh also submits the summed best scores to the leaderboard.
		ReporScoreToPlayServices();
	}
	//LEVELS//

	public void FireBullet()
	{

		// One trigger pull. When canFire is false, it only plays the throttled empty click.
		// Otherwise it plays shell, sound, flash and smoke, scores the shot by mode, spends one
		// clip round, and reloads on an empty clip when shouldReload allows. The clip display is
		// refreshed in every case.
		if (canFire)
		{
			// The forced final shot at time zero skips all effects.
			if (!zeroTime)
			{
				scoreDisplay.color = defaultScoreColor;
				bShell = Instantiate(bulletShell, shellEjectPos.position, Quaternion.identity) as GameObject;
				bShell.GetComponent<Rigidbody2D>().AddForce((Vector2.right * UnityEngine.Random.Range(0.75f, 1.5f) + Vector2.up) * UnityEngine.Random.Range(16f, 18f), ForceMode2D.Impulse);
				Destroy(bShell, 1f);
				if (selectedWeapon != 10)
					Invoke("PlayBulletFallingAudio", .5f);
				GetComponent<AudioSource>().PlayOneShot(gunShot);
				gunFlash.SetActive(true);
				smokeParticles.transform.position = new Vector3(gunBarrel.position.x, gunBarrel.position.y, -5f);
				smokeParticles.Emit(UnityEngine.Random.Range(2, 5));

				StartCoroutine(DeactivateFlash());
			}

			// Precision shot: uses level ammo, tests the barrel point and records a value for this
			// shot.
			if (precission && numberOfBullets > 0)
			{
				// Vibrates through the Android activity, only on device and with vibration on.
				if (!Application.isEditor && vibrationOn == 0)
				{
					using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
						{
							obj_Activity.Call("Vibrate", string.Empty);
						}
					}
				}
				// Sniper-tagged guns with a clip count other than one block firing after each shot
				// and play the bolt sound; canFire must be set true again before the next shot.
				if (gun.tag == "Sniper" && clipSize != 1)
				{
					canFire = false;
					gunScript.PlaySniperReloadSound();
				}
				numberOfBullets--;
				bulletsLeft.text = numberOfBullets.ToString();
				Collider2D hit = Physics2D.OverlapCircle(gunBarrel.position, 0.001f);
				if (hit != null)
				{
					// Incremented for any collider, so each new mark sorts above all earlier ones.
					bmarkSortOrder++;
					if (hit.name == "PrecisionTarget" && !zeroTime)
					{
						bmark = Instantiate(bulletMark, new Vector3(gunBarrel.position.x, gunBarrel.position.y, hit.gameObject.transform.position.z), Quaternion.identity) as GameObject;
						bmark.transform.SetParent(precisionTarget.transform);
						bmark.transform.localScale = new Vector2(1.5f, 1.5f);
						bmark.GetComponent<SpriteRenderer>().sprite = bulletMarkGraphics[UnityEngine.Random.Range(0, bulletMarkGraphics.Length)];
						bmark.GetComponent<SpriteRenderer>().sortingOrder = bmarkSortOrder;
						// The value falls linearly from 10 at the centre to 0 at a distance of
						// extents.x. For example, 0.3 from the centre with extents 0.5 gives 10 -
						// 6 = 4. Beyond the edge it turns negative and counts as a miss.
						hitValue = 10 - (Vector2.Distance(gunBarrel.position, hit.bounds.center) / hit.bounds.extents.x) * 10;

						if (hitValue > 0)
						{
							scoreDisplay.text = hitValue.ToString("0.00");
							scoreDisplay.color = Color.green;
							currentScore += hitValue;
							scores[scoreCtrl] = hitValue;
							hitOrMiss[scoreCtrl] = "HIT";
							comboDisplay.GetComponent<Text>().text = currentScore.ToString("0.00") + "/" + requiredScore.ToString("0.00");
						}
						else
						{
							scoreDisplay.text = "0";
							scores[scoreCtrl] = 0;
							hitOrMiss[scoreCtrl] = "MISS";
						}
					}
				}
				else
				{
					// No collider under the barrel counts as a miss, unless this is the time-out
					// shot.
					if (!zeroTime)
					{
						scoreDisplay.text = "MISS";
						scoreDisplay.color = Color.red;
						scores[scoreCtrl] = 0;
						hitOrMiss[scoreCtrl] = "MISS";
					}
				}

				// Last bullet: stops repeat fire, builds the results list and decides pass or
				// fail.
				if (numberOfBullets == 0)
				{
					fireRafal = false;
					StopCoroutine(FireRafal());
					bulletsLeft.text = string.Empty;
					gameUI.GetComponent<Animator>().enabled = true;
					roundOverCurrentScoreDisplay.text = currentScore.ToString("0.00");
					roundOverReqScoreDisplay.text = requiredScore.ToString("0.00");
					// Rows are 49 units tall, e.g. 10 shots give a height of 490.
					scoreHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(332, scores.Length * 49);
					for (int i = 0; i < scoreHolder.transform.childCount; i++)
					{
						scoreHolder.transform.GetChild(i).gameObject.SetActive(false);
					}

					// Each row holds the shot number, its value to two decimals and HIT or MISS,
					// separated by tabs and dashes; the first nine numbers get a leading zero so
					// they line up with 10 and above.
					for (int i = 0; i < scores.Length; i++)
					{
						scoreHolder.transform.GetChild(i).gameObject.SetActive(true);
						scoreHolder.transform.GetChild(i).GetComponent<Text>().color = defaultTextColor;
						if (i < 9)
						{
							scoreHolder.transform.GetChild(i).GetComponent<Text>().text = "0" + (i + 1) + "\t-\t" + scores[i].ToString("0.00") + "\t\t-\t" + hitOrMiss[i];
							scoreHolder.transform.GetChild(i).GetComponent<Text>().color = defaultTextColor;
						}
						else
						{
							scoreHolder.transform.GetChild(i).GetComponent<Text>().text = (i + 1) + "\t-\t" + scores[i].ToString("0.00") + "\t\t-\t" + hitOrMiss[i];
						}
					}

					// The last two rows are the bonus shots from ClaimBonusAfterVideo and are
					// tinted red.
					if (watchedVideo)
					{
						scoreHolder.transform.GetChild(scores.Length - 1).GetComponent<Text>().color = Color.red;
						scoreHolder.transform.GetChild(scores.Length - 2).GetComponent<Text>().color = Color.red;
					}
					precisionTarget.GetComponent<PrecisionTargetScript>().StopAllCoroutines();
					rafalFireToggle.gameObject.SetActive(false);
					aim.SetActive(false);
					updateTime = false;
					// Rounded to two decimals before the pass test and the stored best, so both
					// match the shown figure.
					currentScore = (float)Math.Round(currentScore, 2);
					// Passing unlocks the next level through the key gun{weapon}level{id + 1} and
					// stores the best score only if it is higher; e.g. weapon 3 passing ID 4 sets
					// gun3level5 to 1.
					if (currentScore >= requiredScore)
					{
						PlayerPrefs.SetInt("gun" + selectedWeapon + "level" + (precisionLevelID + 1), 1);
						if (currentScore > PlayerPrefs.GetFloat("bestScoreGun" + selectedWeapon + "level" + precisionLevelID))
						{
							PlayerPrefs.SetFloat("bestScoreGun" + selectedWeapon + "level" + precisionLevelID, currentScore);
						}
						levelStatusDisplay.text = "MISSION COMPLETED";
						levelStatusDisplay.color = Color.green;
						nextButton.GetComponent<Button>().interactable = true;
					}
					else
					{
						// After a fail, Next stays available only if the next level was unlocked
						// earlier.
						if (PlayerPrefs.GetInt("gun" + selectedWeapon + "level" + (precisionLevelID + 1)) == 1)
						{
							nextButton.GetComponent<Button>().interactable = true;
						}
						else
						{
							nextButton.GetComponent<Button>().interactable = false;
						}
						numberOfFails++;
						levelStatusDisplay.text = "MISSION FAILED";
						levelStatusDisplay.color = Color.red;
						ReportLevelFailsToFlurry();
					}
					// From the second failure, with a video available and no _pro, the video offer
					// replaces the end animation. Firing and breathing stay frozen until the
					// player chooses.
					if (numberOfFails >= 2 && hasRewardVideo && !_pro)
					{
						shouldReload = false;
						numberOfFails = 0;
						videoAdMenu.SetActive(true);
						if (levels[precisionLevelID].useTimer)
						{
							bonusTimeText1.SetActive(true);
						}
						else
						{
							bonusTimeText1.SetActive(false);
						}
						breathBar.transform.GetChild(0).GetComponent<Animator>().enabled = false;
						fireButton.interactable = false;
					}
					else
					{
						// Same aspect test as the intro, then the weapon is hidden and the round
						// counts toward the interval ad.
						gameUI.GetComponent<Animator>().enabled = true;
						if(UnityEngine.Camera.main.aspect > 1.3f && UnityEngine.Camera.main.aspect < 1.35f){
							gameUI.GetComponent<Animator>().Play("EndRound43", 0, 0);
						}else if(UnityEngine.Camera.main.aspect > 1.76f && UnityEngine.Camera.main.aspect < 1.78f){
							gameUI.GetComponent<Animator>().Play("End_Round_16_9", 0, 0);
						}else{
							gameUI.GetComponent<Animator>().Play("RoundOver", 0, 0);
						}
						shouldReload = false;
						hideRoutine = StartCoroutine(HideWeapon());
						ReklameSet1();
					}
				}
				// Recoil: the gun jumps up by a random 0.5–1 times recoil, and AfterRecoil brings
				// it back over three frames.
				scoreCtrl++;
				float yRecoilAmount = UnityEngine.Random.Range(.5f, 1);
				StopCoroutine("AfterRecoil");
				gun.transform.position += new Vector3(0, yRecoilAmount * recoil, 0);
				StartCoroutine(AfterRecoil(yRecoilAmount));
			}
			else if (!precission && numberOfProjectiles > 1)
			{
				// Multi-projectile shot: each pellet lands at a random offset within spreadRadius
				// around the crosshair and sends ReduceHP to the collider it hits. Each pellet
				// that hits nothing resets the combo.
				if (aim.activeSelf)
				{
					for (int i = 0; i < numberOfProjectiles; i++)
					{
						projPos = new Vector2(aim.transform.position.x, aim.transform.position.y);
						projPos += new Vector2(UnityEngine.Random.Range(-spreadRadius, spreadRadius), UnityEngine.Random.Range(-spreadRadius, spreadRadius));
						Collider2D hit = Physics2D.OverlapPoint(projPos);
						if (hit != null)
						{
							hit.SendMessage("ReduceHP");
							bmark = Instantiate(bulletMark, new Vector3(projPos.x, projPos.y, 0), Quaternion.identity) as GameObject;
							bmark.transform.SetParent(hit.transform);
							bmark.transform.localScale = new Vector2(.35f, .35f);
						}
						else
						{
							ChangeComboAndScore(0, 0);
						}
					}
				}
				else
				{
					// Same pellets, scattered around the barrel when the crosshair is hidden.
					for (int i = 0; i < numberOfProjectiles; i++)
					{
						projPos = gunBarrel.position + new Vector3(UnityEngine.Random.Range(-spreadRadius, spreadRadius), UnityEngine.Random.Range(-spreadRadius, spreadRadius), 0);
						Collider2D hit = Physics2D.OverlapPoint(projPos);
						if (hit != null)
						{
							hit.SendMessage("ReduceHP");
							bmark = Instantiate(bulletMark, new Vector3(projPos.x, projPos.y, 0), Quaternion.identity) as GameObject;
							bmark.transform.SetParent(hit.transform);
							bmark.transform.localScale = new Vector2(.35f, .35f);
						}
						else
						{
							ChangeComboAndScore(0, 0);
						}
					}
				}
			}
			else if (!precission && numberOfProjectiles == 1)
			{
				// Single projectile at the crosshair or, with the crosshair hidden, at the barrel.
				if(aim.activeSelf)
				{
					Collider2D hit = Physics2D.OverlapPoint(aim.transform.position);
					if (hit != null)
					{
						hit.SendMessage("ReduceHP");
						bmark = Instantiate(bulletMark, aim.transform.position, Quaternion.identity) as GameObject;
						bmark.transform.SetParent(hit.transform);
						bmark.transform.localScale = new Vector2(.35f, .35f);
					}
					else
					{
						ChangeComboAndScore(0, 0);
					}
				}
				else
				{
					Collider2D hit = Physics2D.OverlapPoint(gunBarrel.position);
					if (hit != null)
					{
						hit.SendMessage("ReduceHP");
						bmark = Instantiate(bulletMark, gunBarrel.position, Quaternion.identity) as GameObject;
						bmark.transform.SetParent(hit.transform);
						bmark.transform.localScale = new Vector2(.35f, .35f);
					}
					else
					{
						ChangeComboAndScore(0, 0);
					}
				}
			}
			// Each call that passes canFire spends one clip round, whatever the mode.
			clipSize--;
			if (clipSize == 0)
			{
				canFire = false;
				if (gun != null)
				{
					if (shouldReload)
					{
						ReloadWeapon();
					}
				}
			}
		}
		else
		{
			// The click needs the clip locked and no reload running; it then waits one second
			// before it can repeat.
			if (!canFire && !reloading && playNoAmmoAudio)
			{
				playNoAmmoAudio = false;
				gunShotSrc.clip = noAmmo;
				gunShotSrc.Play();
				StartCoroutine(EnableNoAmmoAudio());
			}
		}
		UpdateBulletDisplay();
	}


	/// <summary>
	/// Re-arms the empty click one second later.
	/// </summary>
	IEnumerator EnableNoAmmoAudio()
	{
		yield return new WaitForSeconds(1f);
		playNoAmmoAudio = true;
	}

	/// <summary>
	/// Starts repeat fire only while hasRafal, which follows the toggle.
	/// </summary>
	public void StartRafal()
	{
		if (hasRafal)
		{
			fireRafal = true;
			StartCoroutine(FireRafal());
		}
	}

	/// <summary>
	/// Clearing fireRafal ends FireRafal's loop at its next check.
	/// </summary>
	public void StopRafal()
	{
		if (hasRafal)
		{
			fireRafal = false;

			StopCoroutine(FireRafal());
		}
	}

	/// <summary>
	/// Fires at once, then every fireRate seconds while fireRafal stays true; e.g. 0.1 gives about
	/// ten shots a second.
	/// </summary>
	IEnumerator FireRafal()
	{
		while (fireRafal)
		{
			FireBullet();
			yield return new WaitForSeconds(fireRate);
		}
	}

	/// <summary>
	/// Also the toggle's handler: onlyRafal forces the toggle on, hasRafal follows it, and the fire
	/// button is enabled only when it is off. Guns with neither flag only get the click sound.
	/// </summary>
	public void EnableRafal()
	{
		GetComponent<AudioSource>().clip = nextButtonAudio;
		GetComponent<AudioSource>().Play();
		if (gunScript.rafal || gunScript.onlyRafal)
		{
			if (gunScript.onlyRafal)
			{
				rafalFireToggle.isOn = true;
			}
			hasRafal = rafalFireToggle.isOn;
			fireButton.enabled = !rafalFireToggle.isOn;
		}
	}

	/// <summary>
	/// Locks firing and the reload button, then, if the gun is shown, flags GunScript and starts
	/// its ReloadW. ReloadFinished lifts both locks.
	/// </summary>
	public void ReloadWeapon()
	{
		playNoAmmoAudio = true;
		canFire = false;
		reloadButton.interactable = false;
		if (gun.activeSelf)
		{
			gun.GetComponent<GunScript>().goDown = true;
			gun.GetComponent<GunScript>().reloading = true;
			reloading = true;
			gun.GetComponent<GunScript>().ReloadW();
		}
	}

	/// <summary>
	/// In precision, the clip refills to the lesser of ammo left and capacity; e.g. 3 left with
	/// capacity 5 gives 3. With no ammo left, clipSize is unchanged. Other modes always refill
	/// fully.
	/// </summary>
	public void ReloadFinished()
	{
		if (precission)
		{
			if (numberOfBullets > 0)
			{
				if (numberOfBullets < staticClipSize)
				{
					clipSize = numberOfBullets;
				}
				else
				{
					clipSize = staticClipSize;
				}
			}
		}
		else
		{
			clipSize = staticClipSize;
		}
		canFire = true;
		reloading = false;
		if (gun != null)
		{
			gun.GetComponent<GunScript>().reloading = false;
		}
		UpdateBulletDisplay();
		reloadButton.interactable = true;
	}

	/// <summary>
	/// Shows clip over capacity, e.g. "3 / 5".
	/// </summary>
	public void UpdateBulletDisplay()
	{
		bulletDisplay.text = string.Empty + clipSize + " / " + staticClipSize;
	}

	/// <summary>
	/// The flash stays up until the end of the frame and its scale is re-rolled for the next shot.
	/// Two frames later the hit or miss tint on the score is cleared.
	/// </summary>
	IEnumerator DeactivateFlash()
	{
		yield return new WaitForEndOfFrame();
		float tmpscale = UnityEngine.Random.Range(.4f, .55f);
		gunFlash.transform.localScale = new Vector2(tmpscale, tmpscale);
		gunFlash.SetActive(false);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		scoreDisplay.color = defaultScoreColor;
	}

	/// <summary>
	/// A zero combo value resets the streak; any other value raises it, capped at 9, and the score
	/// grows by streak × sValue. For example, three hits worth 10 give 10 + 20 + 30 = 60, and from
	/// the ninth hit on each adds 90.
	/// </summary>
	public void ChangeComboAndScore(int cValue, int sValue)
	{
		if (cValue == 0)
		{
			combo = 0;
		}
		else
		{
			if (combo < 9)
			{
				combo++;
			}
		}

		score += combo * sValue;

		comboDisplay.text = combo.ToString();
		scoreDisplay.text = score.ToString();
	}

	/// <summary>
	/// Restarts the same level with the same weapon. It may refresh the video offer, clears it when
	/// offline, removes the gun and marks, resets the per-shot data and calls SelectWeapon again.
	/// </summary>
	public void Replay()
	{
		// Queried when exactly one failure is recorded, ahead of the second-failure check in
		// FireBullet.
		if (numberOfFails == 1 && !_pro)
		{
			hasRewardVideo = GameModeSelection.DaLiImaVideo();
		}
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			hasRewardVideo = false;
		}
		GameModeSelection.trackButtonClicks++;
		watchedVideo = false;
		videoAdMenu.SetActive(false);
		afterRewardVideo.SetActive(false);
		watchedVideo = false;
		starParticles.SetActive(false);
		breathBar.SetActive(false);
		if (hideRoutine != null) StopCoroutine(hideRoutine);
		Destroy(gun);
		for (int i = 2; i < precisionTarget.transform.childCount; i++)
		{
			Destroy(precisionTarget.transform.GetChild(i).gameObject);
		}
		precisionTarget.transform.position = new Vector3(precisionTarget.transform.position.x, precisionTarget.transform.position.y, 1);
		scoreHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(166.75f, -858f);
		roundOver.SetActive(false);
		Array.Clear(scores, 0, scores.Length);
		currentScore = 0;
		scoreCtrl = 0;
		SelectWeapon(selectedWeapon);
		updateTime = false;
		zeroTime = false;
		GetComponent<AudioSource>().clip = nextButtonAudio;
		GetComponent<AudioSource>().Play();
		EnableRafal();
	}

	/// <summary>
	/// Clears the finished round's marks, scores and rows and the failure count; the click counter
	/// wraps to 0 on reaching 5.
	/// </summary>
	public void PlayNextPrecisionLevel()
	{
		starParticles.SetActive(false);
		updateTime = false;
		zeroTime = false;
		numberOfFails = 0;
		sceneImage.SetActive(false);
		scoreHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(166.75f, -858f);
		for (int i = 2; i < precisionTarget.transform.childCount; i++)
		{
			Destroy(precisionTarget.transform.GetChild(i).gameObject);
		}
		precisionTarget.transform.position = new Vector3(precisionTarget.transform.position.x, precisionTarget.transform.position.y, 1);
		Array.Clear(scores, 0, scores.Length);
		currentScore = 0;
		scoreCtrl = 0;
		scoreHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(332, 0);
		for (int i = 0; i < levels[precisionLevelID].numberOfAmmo; i++)
		{
			scoreHolder.transform.GetChild(i).gameObject.SetActive(false);
		}
		GetComponent<AudioSource>().clip = nextButtonAudio;
		GetComponent<AudioSource>().Play();
		GameModeSelection.trackButtonClicks++;
		if (GameModeSelection.trackButtonClicks == 5)
		{
			GameModeSelection.trackButtonClicks = 0;
		}
	}

	/// <summary>
	/// Stores the slider value under "sensitivity" and saves at once.
	/// </summary>
	public void ChangeSensitivity()
	{
		PlayerPrefs.SetFloat("sensitivity", sensitivitySlider.value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Waits until the gun reports its start reload finished, then ticks once a second. Under 6
	/// seconds, each tick plays a sound and flashes the timer red for two frames. At 0 it grants
	/// one bullet and fires with zeroTime set, which runs the round-over path without recording a
	/// shot. That path clears updateTime, which ends the loop.
	/// </summary>
	IEnumerator TimeCoroutine()
	{
		zeroTime = false;
		while (!gunScript.startReloadFinished)
		{
			yield return new WaitForEndOfFrame();
		}
		updateTime = true;
		while (updateTime)
		{
			time--;
			timer.text = time.ToString();
			if (time < 6)
			{
				timer.GetComponent<AudioSource>().Play();
				timer.color = Color.red;
				yield return new WaitForEndOfFrame();
				yield return new WaitForEndOfFrame();
				timer.color = defaultScoreColor;
				if (time == 0)
				{
					numberOfBullets = 1;
					zeroTime = true;
					canFire = true;
					FireBullet();
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Sums every stored best score over all weapons and over as many level indices as the current
	/// table has. It rounds the sum to two decimals and submits it ×100 as an integer, e.g. 123.456
	/// becomes 123.46, then 12346. Missing keys read as 0, and the result callback does nothing.
	/// </summary>
	private void ReporScoreToPlayServices()
	{
		float val = 0f;

		if (!Application.isEditor)
		{
			for (int i = 0; i < weapons.Length; i++)
			{
				for (int j = 0; j < levels.Length; j++)
				{
					val += PlayerPrefs.GetFloat ("bestScoreGun" + i + "level" + j);
				}
			}
			val = (float)Math.Round((decimal)val, 2);
			int newVal = Convert.ToInt32(val * 100);
			Social.ReportScore(newVal, leaderboardID, (bool success) =>
				{
				}
			);
		}
	}


	/// <summary>
	/// Opens the Google Play Games leaderboard for leaderboardID, on device only.
	/// </summary>
	public void LeaderBoardUI()
	{
		GetComponent<AudioSource>().clip = nextButtonAudio;
		GetComponent<AudioSource>().Play();
		if (!Application.isEditor)
		{
			PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
			Debug.Log("gps_showLeaderboard"); 
		}
	}

	/// <summary>
	/// Asks the Android activity to show its banner, except in the editor or with _pro.
	/// </summary>
	void ShowBanner()
	{
		if (!Application.isEditor && !_pro)
		{
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					obj_Activity.Call("ShowBanner", string.Empty);
				}
			}
		}
	}

	/// <summary>
	/// On-screen back button, acting only in scene 2. It unwinds the menus like Escape in Update,
	/// but does not stop the flash or recoil coroutines.
	/// </summary>
	public void BackButton()
	{
		GetComponent<AudioSource>().clip = nextButtonAudio;
		GetComponent<AudioSource>().Play();
		if (Application.loadedLevel == 2)
		{
			if (afterRewardVideo.activeSelf) { ClaimBonusAfterVideo(); return; }
			if (videoAdMenu.activeSelf) { SkipWatchingVideo(); return; }
			if (hideRoutine != null) StopCoroutine(hideRoutine);
			starParticles.SetActive(false);
			sceneImage.SetActive(false);
			if (roundOver.activeSelf)
			{
				roundOver.SetActive(false);
				selectPrecisionLevels.SetActive(true);
				updateTime = false;
				zeroTime = false;
				scoreHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(166.75f, -858f);
				for (int i = 2; i < precisionTarget.transform.childCount; i++)
				{
					Destroy(precisionTarget.transform.GetChild(i).gameObject);
				}
				precisionTarget.transform.position = new Vector3(precisionTarget.transform.position.x, precisionTarget.transform.position.y, 1);
				Array.Clear(scores, 0, scores.Length);
				currentScore = 0;
				scoreCtrl = 0;
				starParticles.SetActive(false);
				scoreHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(332, 0);
				for (int i = 0; i < levels[precisionLevelID].numberOfAmmo; i++)
				{
					scoreHolder.transform.GetChild(i).gameObject.SetActive(false);
				}
				passSelectWeapon = true;
				ShowBanner();
			}
			if (gameUI.activeSelf)
			{
				gameUI.SetActive(false);
				selectPrecisionLevels.SetActive(true);
				chooseWeaponMenu.SetActive(false);
				precisionTarget.SetActive(false);
				passSelectWeapon = false;
				Array.Clear(scores, 0, scores.Length);
				currentScore = 0;
				scoreCtrl = 0;
				for (int i = 2; i < precisionTarget.transform.childCount; i++)
				{
					Destroy(precisionTarget.transform.GetChild(i).gameObject);
				}
				CheckPrecisionLevelsScore();
				ShowBanner();
			}
			else if (selectPrecisionLevels.activeSelf)
			{
				gameUI.SetActive(false);
				selectPrecisionLevels.SetActive(false);
				chooseWeaponMenu.SetActive(true);
				precisionTarget.SetActive(false);
				passSelectWeapon = false;
			}
			else if (chooseWeaponMenu.activeSelf)
			{

				if (!Application.isEditor)
				{
					using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
						{
							obj_Activity.Call("HideBanner", string.Empty);
						}
					}
				}

				Application.LoadLevel(0);
			}
			else if (notificationMenu.activeSelf)
			{
				notificationMenu.SetActive(false);
				selectPrecisionLevels.SetActive(true);
			}
			if (gun != null)
				Destroy(gun);
			SceneBG.SetActive(true);
			if (timeRoutine != null) StopCoroutine(timeRoutine);
			updateTime = false;
			cloudManager.GetComponent<CloudManagerScript>().ClearSkies();
		}
	}

	/// <summary>
	/// Counts the click, wrapping at 5, submits the leaderboard total and loads scene 2.
	/// </summary>
	public void PrecisionHome()
	{
		GameModeSelection.trackButtonClicks++;
		if (GameModeSelection.trackButtonClicks == 5)
		{
			GameModeSelection.trackButtonClicks = 0;
		}
		ReporScoreToPlayServices();
		
		Application.LoadLevel(2);
		FindObjectOfType<GameModeSelection>().PlayBackAudio();
	}

	/// <summary>
	/// Lowers the gun by a third of the kick on each of three frames. It ends at the start height
	/// plus a random jitter of up to target scale / 10 on each axis; e.g. scale 0.25 gives ±0.025.
	/// </summary>
	IEnumerator AfterRecoil(float yRecoilAmount)
	{
		float gunOffset = precisionTarget.transform.localScale.x / 10;
		yield return new WaitForEndOfFrame();
		gun.transform.position = new Vector2(gun.transform.position.x, gun.transform.position.y - yRecoilAmount * recoil / 3);
		yield return new WaitForEndOfFrame();
		gun.transform.position = new Vector2(gun.transform.position.x, gun.transform.position.y - yRecoilAmount * recoil / 3);
		yield return new WaitForEndOfFrame();
		gun.transform.position = new Vector2(gun.transform.position.x + UnityEngine.Random.Range(-gunOffset, gunOffset), gun.transform.position.y - yRecoilAmount * recoil / 3 + UnityEngine.Random.Range(-gunOffset, gunOffset));
	}

	/// <summary>
	/// Plays the weapon sound, disables GunScript and drops the gun toward y = -50 at 10 units a
	/// second for one second. It then hides the gun and, half a second later, moves the target and
	/// camera to y = 150.
	/// </summary>
	IEnumerator HideWeapon()
	{
		float timer = 1f;
		gunScript.WeaponUpSound();
		gunScript.enabled = false;
		//basic motion
		while (timer > 0f)
		{
			timer -= Time.deltaTime;
			gun.transform.position = Vector2.MoveTowards(gun.transform.position, new Vector2(gun.transform.position.x, -50f), 10 * Time.deltaTime);
			yield return null;
		}

		gun.SetActive(false);
		yield return new WaitForSeconds(.5f);
		precisionTarget.transform.position = new Vector3(precisionTarget.transform.position.x, 150, precisionTarget.transform.position.z);
		precisionCamera.transform.position = new Vector3(precisionTarget.transform.position.x, precisionTarget.transform.position.y, precisionCamera.transform.position.z);
	}

	/// <summary>
	/// Sends a failure event naming the weapon class and the 1-based level, e.g. ID 4 gives
	/// Level_5_FAILED; other levelScale values send nothing.
	/// </summary>
	private void ReportLevelFailsToFlurry()
	{
		if (!Application.isEditor)
		{
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					if (levelScale == 1)
					{
						obj_Activity.Call ("callFlurry", "MG_Precision_PistolLevels***" + "Level_" + (precisionLevelID + 1) + "_FAILED");
					}
					else if (levelScale == 2)
					{
						obj_Activity.Call ("callFlurry", "MG_Precision_RifleLevels***" + "Level_" + (precisionLevelID + 1) + "_FAILED");
					}
					else if (levelScale == 3)
					{
						obj_Activity.Call ("callFlurry", "MG_Precision_SniperLevels***" + "Level_" + (precisionLevelID + 1) + "_FAILED");
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends the gun object's name joined with selectedWeapon as an event.
	/// </summary>
	private void ReportSelectedWeaponToFlurry()
	{
		if (!Application.isEditor)
		{
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					obj_Activity.Call("callFlurry", "MG_Precision_WeaponSelected***" + string.Empty + gun.name + "_" + selectedWeapon);
				}
			}
		}
	}

	/// <summary>
	/// Every fifth finished round resets the counter and starts _ReklameSet1.
	/// </summary>
	void ReklameSet1()
	{
		GameModeSelection.trackLevelAttempts++;
		if (GameModeSelection.trackLevelAttempts == 5)
		{
			GameModeSelection.trackLevelAttempts = 0;
			StartCoroutine(_ReklameSet1());
		}
	}

	/// <summary>
	/// After one second, calls the activity only if at least 80 s of level time have passed since
	/// the last call, _pro is off and no bonus video was watched. The time is recorded even in the
	/// editor.
	/// </summary>
	IEnumerator _ReklameSet1()
	{
		yield return new WaitForSeconds(1f);
		float tmpTimeDiference = Time.timeSinceLevelLoad - this.lastTimeAd1WasUsed;
		if (tmpTimeDiference >= 80f && !_pro && !watchedVideo)
		{
			this.lastTimeAd1WasUsed = Time.timeSinceLevelLoad;

			if (!Application.isEditor)
			{
				using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						obj_Activity.Call("Galdetia_Reklame_Set1", string.Empty);
					}
				}
			}
		}
	}


	/// <summary>
	/// Invoked half a second after each shot, except with weapon 10.
	/// </summary>
	public void PlayBulletFallingAudio()
	{
		bulletFallingSrc.PlayOneShot(bulletFallingAudio);
	}

	/// <summary>
	/// Declines the offer: restores breathing and the fire button, plays the end animation for the
	/// screen aspect and ends the round as FireBullet does.
	/// </summary>
	public void SkipWatchingVideo()
	{
		videoAdMenu.SetActive(false);
		afterRewardVideo.SetActive(false);
		breathBar.transform.GetChild(0).GetComponent<Animator>().enabled = true;
		fireButton.interactable = true;
		gameUI.GetComponent<Animator>().enabled = true;
		if(UnityEngine.Camera.main.aspect > 1.3f && UnityEngine.Camera.main.aspect < 1.35f){
			gameUI.GetComponent<Animator>().Play("EndRound43", 0, 0);
		}else if(UnityEngine.Camera.main.aspect > 1.76f && UnityEngine.Camera.main.aspect < 1.78f){
			gameUI.GetComponent<Animator>().Play("End_Round_16_9", 0, 0);
		}else{
			gameUI.GetComponent<Animator>().Play("RoundOver", 0, 0);
		}
		shouldReload = false;
		watchedVideo = false;
		hideRoutine = StartCoroutine(HideWeapon());
		ReklameSet1();
	}

	/// <summary>
	/// Clears hasRewardVideo so Replay must check again, and shows the bonus-time line only on
	/// timed levels. It then requests the video and shows the claim panel one second later.
	/// </summary>
	public void ShowVideoAd()
	{
		afterRewardVideo.SetActive(false);
		hasRewardVideo = false;
		if (levels[precisionLevelID].useTimer)
		{
			bonusTimeText.SetActive(true);
		}
		else
		{
			bonusTimeText.SetActive(false);
		}
		
		StartCoroutine(AfterRewardVideo());
		GameModeSelection.PrikaziRewardVideo();
	}

	IEnumerator AfterRewardVideo()
	{
		yield return new WaitForSeconds(1f);
		afterRewardVideo.SetActive(true);
	}

	/// <summary>
	/// Grants two bonus shots. Both result arrays grow by two so scoreCtrl continues into the new
	/// slots; e.g. a 10-shot level writes shots 11 and 12 at indices 10 and 11. It reloads, and on
	/// timed levels adds 5 s and restarts the countdown after clearing startReloadFinished, so the
	/// countdown waits for that reload.
	/// </summary>
	public void ClaimBonusAfterVideo()
	{
		numberOfFails = 0;
		Array.Resize(ref scores, scores.Length + 2);
		Array.Resize(ref hitOrMiss, hitOrMiss.Length + 2);
		numberOfBullets = 2;
		bulletsLeft.text = "2";
		UpdateBulletDisplay();
		breathBar.transform.GetChild(0).GetComponent<Animator>().enabled = true;
		fireButton.interactable = true;
		afterRewardVideo.SetActive(false);
		shouldReload = true;
		watchedVideo = true;
		ReloadWeapon();
		if (levels[precisionLevelID].useTimer)
		{
			timerHolder.SetActive(true);
			time = time + 5;
			timer.text = time.ToString();
			updateTime = false;
			gunScript.startReloadFinished = false;
			timeRoutine = StartCoroutine(TimeCoroutine());
		}
		// Same bounds test as in SelectWeapon, applied again for the bonus shots.
		if (levelScale == 3 && precisionLevelID > 19)
		{
			precisionTarget.GetComponent<PrecisionTargetScript>().CalculateBounds();
		}
		else if (levelScale == 1 || levelScale == 2)
		{
			if (precisionLevelID > 29)
			{
				precisionTarget.GetComponent<PrecisionTargetScript>().CalculateBounds();
			}
		}
	}
}

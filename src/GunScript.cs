/*
 * Moves a gun under stick input while not reloading, clamped to a viewport box chosen by its tag,
 * and animates reloads. Enabling hides the gun below the screen, blocks input and after 0.25
 * seconds asks the level manager for a reload. ReloadW starts the drop and the sound sequence;
 * once goDown is cleared, GoUp raises the gun to a jittered rest position, reports ReloadFinished
 * and re-enables input. The first reload after enabling plays no reload sounds because the flag is
 * cleared here.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class GunScript : MonoBehaviour {

	Transform aim;

	public Transform shellEjectPos;
	Vector3 directionVector;
	public GameObject gunBarrel;
	public Camera zoomCamera;

	public float recoilMultiplier = 1;
	public int clipSize;
	public GameObject gunFlash;

	public AudioClip[] reloadSounds;
	public AudioClip gunShot;
	public AudioClip gunReload;
	public AudioClip noAmmo;

	public float yHidePos;
	public float hideSpeed;
	public float reloadTime;
	
	[HideInInspector]
	public bool reloading;
	[HideInInspector]
	public Vector2 defaultPos;
	[HideInInspector]
	public bool goDown;

	public bool rafal;
	public bool onlyRafal;
	public float fireRate;
	public float spreadRadius;
	public int numberOfProjectiles;

	Vector2 gunClampPosX;
	Vector2 gunClampPosY;
	public bool useAim;
	int rsLength;

	[HideInInspector]
	public bool startReloadFinished;
	bool playReloadSound;

	/// <summary>
	/// Height when movement last ran, used to scale drop speed to the distance.
	/// </summary>
	float tmpypos;
	void OnEnable () {
		playReloadSound = false;
		startReloadFinished = false;
		if (transform.tag == "Sniper") {
			// Bounds are viewport fractions, where 0 to 1 is on screen; a negative y minimum lets
			// the gun sit partly below the bottom edge.
			gunClampPosX = new Vector2 (0.3f, 0.6f);
			gunClampPosY = new Vector2 (-0.25f, 0.5f);
		} else if (transform.tag == "PrecisionGun") {
			gunClampPosX = new Vector2 (0f, 1f);
			gunClampPosY = new Vector2 (-0.4f, 0.35f);
		} else {
			gunClampPosX = new Vector2 (0f, 1f);
			gunClampPosY = new Vector2 (-0.25f, 0.375f);
		}
		aim = LevelManagerScript.Instance.aim.transform;
		// Target (1,0), gun (0,-5) and jitter (0.2,0.5) give a rest position of (1.2,-4.5).
		defaultPos = new Vector2 (LevelManagerScript.Instance.precisionTarget.transform.position.x + Random.Range(-0.4f, 0.4f) + transform.position.x, LevelManagerScript.Instance.precisionTarget.transform.position.y + Random.Range(0.2f, 0.7f) + transform.position.y);
		reloading = true;
		goDown = false;
		transform.position = new Vector2 (transform.position.x, yHidePos);
		StartCoroutine (EnableConrols ());
	}

	IEnumerator EnableConrols () {
		yield return new WaitForSeconds (0.25f);
		LevelManagerScript.Instance.ReloadWeapon ();
	}

	void Update () {
		if (!reloading){
			Vector3 tmp = new Vector3 (CnControls.CnInputManager.GetAxis ("Horizontal"),CnControls.CnInputManager.GetAxis ("Vertical"),0);
			tmp = Vector3.Normalize (tmp);
			if (aim.gameObject.activeSelf) {
				// With the aim shown, input only changes height; x is snapped to the aim's x.
				transform.position += tmp * Time.deltaTime * LevelManagerScript.Instance.sensitivitySlider.value;
				transform.position = new Vector2 (aim.position.x, transform.position.y);
			} else {
				transform.position = Vector2.Lerp (transform.position , transform.position + tmp, LevelManagerScript.Instance.sensitivitySlider.value / 4 * Time.deltaTime);
			}
			// Clamping in viewport space keeps the bounds tied to the camera view, not to world
			// units.
			Vector3 viewPos = Camera.main.WorldToViewportPoint (transform.position);
			viewPos.x = Mathf.Clamp (viewPos.x, gunClampPosX.x, gunClampPosX.y);
			viewPos.y = Mathf.Clamp (viewPos.y, gunClampPosY.x, gunClampPosY.y);
			transform.position = Camera.main.ViewportToWorldPoint (viewPos);
			tmpypos = transform.position.y;
		}
	}

	public void ReloadW () {
		rsLength = 0;
		rsLength = reloadSounds.Length;
		tmpypos = transform.position.y;
		StartCoroutine (ReloadWeapon ());
		StartCoroutine (PlayReloadSounds ());
	}

	IEnumerator ReloadWeapon () {
		bool ctrl = true;
		while (ctrl) {
			if (transform.position.y > yHidePos && goDown) {
				// Speed is the start height above yHidePos times hideSpeed, so the drop takes
				// about 1/hideSpeed seconds from any height.
				transform.position = Vector2.MoveTowards (transform.position, new Vector2 (transform.position.x, yHidePos), (tmpypos - yHidePos) * Time.deltaTime * hideSpeed);
			} else {
				// If goDown is not set, the loop ends at once and the gun stays put.
				ctrl = false;
			}
			yield return null;
		}
		// Clearing goDown releases the wait in PlayReloadSounds.
		goDown = false;
	}

	IEnumerator GoUp () {
		bool ctrl = true;
		WeaponUpSound ();
		while (ctrl) {
			// Speed scales with the rise height, so the rise takes roughly 1/(1.5·hideSpeed)
			// seconds.
			transform.position = Vector2.MoveTowards (transform.position, defaultPos, (defaultPos.y - yHidePos) * Time.deltaTime * hideSpeed * 1.5f);
			if (transform.position.y >= defaultPos.y) {
				LevelManagerScript.Instance.ReloadFinished ();
				ctrl = false;
				reloading = false;
				break;
			}
			yield return null;
		}

		startReloadFinished = true;
	}

	IEnumerator PlayReloadSounds () {
		if (playReloadSound) {
			if (rsLength > 0) {
				yield return new WaitForSeconds (0.4f);
				// Clips play back to back, each waiting its own length.
				for (int i = 0; i < rsLength; i++) {
					LevelManagerScript.Instance.gunReloadSrc.clip = reloadSounds[i];
					LevelManagerScript.Instance.gunReloadSrc.Play();
					yield return new WaitForSeconds (reloadSounds[i].length);
				}
			} else {
				LevelManagerScript.Instance.gunReloadSrc.clip = gunReload;
				LevelManagerScript.Instance.gunReloadSrc.Play();
				yield return new WaitForSeconds (gunReload.length);
			}
		}
		playReloadSound = true;

		// The rise waits for the drop, so sounds and drop overlap.
		while (goDown) {
			yield return new WaitForEndOfFrame ();
		}

		StartCoroutine (GoUp ());
	}

	public void WeaponUpSound () {
		GetComponent<AudioSource> ().clip = LevelManagerScript.Instance.weaponUpSound;
		GetComponent<AudioSource> ().Play ();
	}

	public void PlaySniperReloadSound () {
		StartCoroutine (SniperReload ());
	}

	IEnumerator SniperReload () {
		// Before any ReloadW, rsLength is 0, so only gunReload plays.
		if (rsLength > 0) {
			yield return new WaitForSeconds (0.5f);
			for (int i = 0; i < rsLength; i++) {
				LevelManagerScript.Instance.gunReloadSrc.clip = reloadSounds[i];
				LevelManagerScript.Instance.gunReloadSrc.Play();
				yield return new WaitForSeconds (reloadSounds[i].length);
			}
		} else {
			LevelManagerScript.Instance.gunReloadSrc.clip = gunReload;
			LevelManagerScript.Instance.gunReloadSrc.Play();
			yield return new WaitForSeconds (gunReload.length);
		}
		yield return new WaitForEndOfFrame ();
		// Firing resumes only after the whole sound sequence and one more frame end.
		LevelManagerScript.Instance.canFire = true;
	}
}

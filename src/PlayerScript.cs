/*
 * Controls the player character in a Unity scene: on-foot movement and animation from touch
 * joysticks, a run meter, melee jabs, a pistol, taking damage, and getting into and out of a car.
 * Update does its work only every quarter second. It refreshes the clock and run meter, and it
 * reacts to static flags set by PoliceWalkScript by raising the star level and starting coroutines
 * that turn nearby cars and people hostile or send extra police cars. Timed actions run as
 * coroutines that set shared bools such as isJabbing and isByDamage, which block joystick input
 * and further hits. Entering a car swaps a navigation copy and a drivable copy of it, and
 * SwitchCanvasControlCar flips the control images, colliders, renderer and radar to match.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerScript : MonoBehaviour
{
	private Animator animControll;
	public GameObject cars;
	/// <summary>
	/// Static, so other scripts read it and it keeps its value between scenes; only SetPistol
	/// changes it.
	/// </summary>
	public static bool _IsWithPistol = false;
	public static bool _IsCarControll;
	private bool canRun = true;
	private bool canWalk = true;
	private bool isWalk;
	private bool isRun;
	private bool isJabbing;
	/// <summary>
	/// Climbs by 0.01 on each quarter-second tick while running and drops by 0.02 otherwise;
	/// reaching 1 forces a stop, so 100 ticks (about 25 seconds) of running use it up. It is shown
	/// as the fill of sliderRun.
	/// </summary>
	public float currentRunEnergy;
	public Image sliderRun;
	public ETCJoystick joystickScript;
	public ETCJoystick joystickCarScript;
	public ETCJoystick joystickShootScript;
	public ETCTouchPad touchPadShootScript;
	private SphereCollider jabSphereCollider;
	private ParticleSystem bloodParticleSystem;
	/// <summary>
	/// Every hit takes 10 and healthSlider shows currentHealth / 100, so ten hits from full take
	/// the slider to 0 and kill the player.
	/// </summary>
	private int currentHealth = 100;
	/// <summary>
	/// Starts at 8; each BulletMag pickup adds 20.
	/// </summary>
	private int currentBullets = 8;
	public int currentMoney;
	public Slider healthSlider;
	public GameObject canvasControl;
	/// <summary>
	/// Drivable copy of the current car; SitInCar returns at once when this is unset.
	/// </summary>
	[HideInInspector]
	public GameObject
	_CarGangedForDrive;
	/// <summary>
	/// Navigation copy of the same car; SitInCar swaps it with _CarGangedForDrive by copying
	/// position and rotation and toggling which one is active.
	/// </summary>
	[HideInInspector]
	public GameObject
	_CarGangedNav;
	public Text currentMoneyText;
	public Text currentTimeText;
	private GameObject iconHand;
	private GameObject iconPistol;
	private GameObject iconCar;
	private GameObject iconStrike;
	private GameObject iconShoot;
	public GameObject pistol;
	public GameObject bullet;
	public GameObject bulletPosition;
	public GameObject pistolAim;
	public Text bulletText;
	public GameObject[] policeCarAdditional;
	/// <summary>
	/// Latches so the extra police cars are launched at most once per scene.
	/// </summary>
	private bool policeCarAdditionalLaunched;
	public GameObject zones;
	public GameObject radarCarCamera;
	private string secT = string.Empty;
	private string minT = string.Empty;
	private AudioSource shootAudio;
	private AudioSource alarmAudio;
	private AudioSource alarm1Audio;
	private AudioSource shootEmptyAudio;
	private AudioSource doorOpen;
	private AudioSource doorClose;
	private AudioSource carOut;
	private AudioSource pistolReload;
	public GameObject stars;
	public static int _CurrentStar = 0;
	/// <summary>
	/// Time.time of the last Update tick, used to run the Update body at most every 0.25 s.
	/// </summary>
	private float time;
	private int sec;
	/// <summary>
	/// Whole second of the last timed ad; because RunIndicator runs about four times a second, this
	/// keeps the ad from showing more than once in the same second.
	/// </summary>
	private int lastAppodealShow;
	/// <summary>
	/// True while a damage coroutine runs; OnTriggerEnter ignores jab and bullet hits while it is
	/// set.
	/// </summary>
	private bool isByDamage;

	void Start ()
	{
		// Static fields keep their value when SceneManager.LoadScene(0) reloads the scene after
		// death, so the star level is reset here.
		_CurrentStar = 0;
		iconPistol = GameObject.Find ("StateIconPistol");
		iconHand = GameObject.Find ("StateIconHand");
		iconCar = GameObject.Find ("CarIcon");
		iconStrike = GameObject.Find ("Strike");
		iconShoot = GameObject.Find ("Shoot");
		// A single bullet object is reused for every shot and stays hidden until Shoot fires it.
		bullet.SetActive (false);
		pistolAim.SetActive (false);
		bulletText.text = currentBullets.ToString ();
		bulletText.enabled = false;
		animControll = GetComponent<Animator>();
		animControll.SetTrigger ("Idle");
		jabSphereCollider = GetComponent<SphereCollider>();
		jabSphereCollider.enabled = false;
		// Takes the first ParticleSystem among the children as the blood effect, so the order of
		// child objects matters.
		bloodParticleSystem = GetComponentsInChildren<ParticleSystem> () [0];
		bloodParticleSystem.Stop();
		SetRadarPoint ();
		SetRadarCarPoint ();
		SwitchCanvasControlCar(false);
		UpdateTextMoney (0);
		iconPistol.SetActive (false);
		iconHand.SetActive (true);
		pistol.SetActive (false);
        iconShoot.SetActive (false);
        iconCar.SetActive (true);
        iconStrike.SetActive (true);
        // Audio sources are picked by index 0 to 7, so the order of AudioSource components on this
        // object decides which sound each field plays; there must be at least eight.
        shootAudio = GetComponents<AudioSource> () [0];
		alarmAudio = GetComponents<AudioSource> () [1];
		alarm1Audio = GetComponents<AudioSource> () [2];
		shootEmptyAudio = GetComponents<AudioSource> () [3];
		doorOpen = GetComponents<AudioSource> () [4];
		doorClose = GetComponents<AudioSource> () [5];
		carOut = GetComponents<AudioSource> () [6];
		pistolReload = GetComponents<AudioSource> () [7];
        // Sets up the ad library with this key string and shows an ad at startup.
        string ID = "YOUR_APPODEAL_APP_KEY";
        AppodealAds.Unity.Api.Appodeal.initialize(ID, 133);
        AppodealAds.Unity.Api.Appodeal.show(8);
        // Clears the static shooting trigger so a value left from an earlier run does not start
        // the extra police wave at once.
        PoliceWalkScript._IsStartShootingTrigger = false;
		SetStars ();
	}

	void Update()
	{
        // At 60 frames per second the body runs on about one frame in fifteen, so the clock, the
        // run meter and the police flags update four times a second.
        if (Time.time > time + 0.25f)
        {
            RunIndicator();
            time = Time.time;
            // The flag is cleared as soon as it is seen, so each raise starts zone shooting once;
            // the star level only ever goes up.
            if (PoliceWalkScript._IsStartCatch)
            {
                StartCoroutine(StartZoneShooting());
                PoliceWalkScript._IsStartCatch = false;
                if (_CurrentStar < 2)
                {
                    _CurrentStar = 2;
                    SetStars();
                }
            }
            if (PoliceWalkScript._IsStartShootingTrigger && !policeCarAdditionalLaunched)
            { 
                StartCoroutine(LaunchPoliceCarsAdditional());
                policeCarAdditionalLaunched = true;
                if (_CurrentStar < 3)
                {
                    _CurrentStar = 3;
                    SetStars();
                }
            }
        }
	}

    public void AccidentByCar()
    {
        // Puts the pistol away first through the SetPistol toggle, so the HUD goes back to hand
        // mode before the fall.
        if (_IsWithPistol)
        {
            SetPistol();
        }
        currentHealth -= 10;
        healthSlider.value = (float)currentHealth / 100;
        //уменьшение здоровья
        animControll.SetTrigger("Slip");
        // Movement stays off until RestartAfterAccidentByCar turns it back on.
        joystickScript.enabled = false;
        StartCoroutine(RestartAfterAccidentByCar());
    }

    public IEnumerator RestartAfterAccidentByCar()
    {
        // isJabbing is reused here as an input lock: MovingByJoyStick returns early and enemy jabs
        // are ignored while it is set. Recovery takes 1.5 + 0.5 = 2 s.
        isJabbing = true;
        if (currentHealth <= 0)
        {
            animControll.SetTrigger("Dead");
            yield return new WaitForSeconds(3.5f);
            SceneManager.LoadScene(0);
        }
        else
        {
            yield return new WaitForSeconds(1.5f);
            animControll.SetTrigger("UnSlip");
            yield return new WaitForSeconds(0.5f);
            joystickScript.enabled = true;
            StartStopAnimation();
        }
        isJabbing = false;
    }

    public void StartRunAnimation ()
	{
		// The trigger fires only when the state changes, so repeated joystick events do not
		// restart the animation.
		if (!isRun) 
		{
			animControll.SetTrigger ("Run");
			isRun = true;
		}
		if (_IsWithPistol)
		{
			pistol.SetActive (false);
			pistolAim.SetActive(false);
        }
        isWalk = false;
	}

	/// <summary>
	/// Picks a gait from how far the stick is pushed. For example, 0.8 runs if canRun and 0.4
	/// walks; when the run meter is used up both canRun and canWalk are false, so the player stops.
	/// </summary>
	public void MovingByJoyStick(Vector2 vectorMove)
	{
        if (isJabbing)
        {
            return;
        }
        if (canRun && vectorMove.magnitude > 0.55f)
        {
            StartRunAnimation();
        }
        else if (canWalk)
        {
            StartWalkAnimation();
        }
        else
        {
            StartStopAnimation();
        }
    }

	public void StartWalkAnimation ()
	{
	    if (_IsWithPistol)
        {
            pistol.SetActive (false);
            pistolAim.SetActive(false);
        }

        if (!isWalk)
        {
            animControll.SetTrigger("Walk");
            isWalk = true;
        }
       		isRun = false;

		// Walking stops both alarm sounds once police have come out of their car.
		if (PoliceWalkScript._IsPoliceLaunchedFromCar)
		{
			alarmAudio.Stop ();
			alarm1Audio.Stop ();
		}
	}

	public void StartStopAnimation()
	{
		joystickScript.activated = false;
		joystickScript.activated = true;
		animControll.speed = 1;
		// With the pistol, standing still goes to Idle and, 0.05 s later, StopForShooting brings
		// back the aiming pose and shoot controls.
		if (_IsWithPistol) 
		{
			animControll.SetTrigger ("Idle");
			StartCoroutine (StopForShooting ());
		}
		else
		{
			animControll.SetTrigger ("Idle");
		}
		isRun = false;
        isWalk = false;
    }

	public IEnumerator StopForShooting()
	{

		yield return new WaitForSeconds (0.05f);
		animControll.SetTrigger ("Pistol");
		pistol.SetActive (true);
		pistolAim.SetActive(true);
		bulletText.enabled = true;
		// Aiming replaces movement: the move joystick is off while the shoot joystick and touch
		// pad are on.
		joystickScript.enabled = false;
		joystickShootScript.enabled = true;
		touchPadShootScript.enabled = true;
	}

	public void SwithCars()
	{
		// Hides or shows the whole cars container.
		cars.SetActive(!cars.activeSelf);
	}

		
	public void StartJabAnimation()
	{
		joystickScript.activated = false;
		joystickScript.activated = true;
		joystickShootScript.activated = false;
		joystickShootScript.activated = true;
        StartCoroutine(StartJab());
	}

	/// <summary>
	/// Timeline: 0.25 s wind-up, then the SphereCollider hit volume is on for 0.6 s, then 0.8 s of
	/// recovery, 1.65 s in all. tmSpeed 0 holds the player in place, and the animator runs at
	/// double speed until the end.
	/// </summary>
	public IEnumerator StartJab()
	{
		isJabbing = true;
		joystickScript.tmSpeed = 0;
		animControll.speed = 2f;
		animControll.SetTrigger ("Jab");
		yield return new WaitForSeconds (0.25f);
		jabSphereCollider.enabled = true;
		yield return new WaitForSeconds (0.6f);
		jabSphereCollider.enabled = false;
		yield return new WaitForSeconds(0.8f);
		// 6 is the full movement speed also restored by RunIndicator and RestFromRun.
		joystickScript.tmSpeed = 6;
		animControll.speed = 1;
		isJabbing = false;
	}

	public void RunIndicator()
	{
		// Builds a mm:ss clock from whole seconds of play; for example, sec = 125 gives "02" and
		// "05", shown as "02:05".
		sec = (int)Time.time;
		secT = (sec % 60).ToString();
		if  (sec % 60 < 10)
		{
			secT = "0" + secT;
		}
		minT = (sec / 60).ToString();
		if  (sec / 60 < 10)
		{
			minT = "0" + minT;
		}
		currentTimeText.text = minT + ":" + secT;
		// The slider is set before this tick's change, so it shows the value from the previous
		// tick.
		if (currentRunEnergy != sliderRun.fillAmount)
		{
			sliderRun.fillAmount = currentRunEnergy;
		}
        if (isRun)
        {
            currentRunEnergy += 0.01f;
            // Exhaustion stops the player and locks running and walking. Recovery then comes from
            // two paths: RestFromRun allows walking after 2.5 s, while the drop of 0.02 per tick
            // brings the value from 1 below 0.25 after 38 ticks (about 9.5 s) and allows running
            // again.
            if (currentRunEnergy >= 1)
            {
                StartStopAnimation();
                StartCoroutine(RestFromRun());
				canRun = false;
				canWalk = false;
            }
        }
        else
        if (currentRunEnergy > 0)
        {
			currentRunEnergy -= 0.02f;
			if (currentRunEnergy < 0.25)
			{
				canRun = true;
				joystickScript.tmSpeed = 6;
			}
        }
        // Shows an ad every 120 seconds of play (at 120, 240 and so on); the sec > 10 check skips
        // second 0.
        if (sec % 120 == 0 && sec > 10 && sec > lastAppodealShow)
        {
            AppodealAds.Unity.Api.Appodeal.show(129);
            lastAppodealShow = sec;
        }
    }

	/// <summary>
	/// Holds the player still for 2.5 s, allows walking at speed 2 for 10 s, then restores full
	/// speed 6 and running.
	/// </summary>
	public IEnumerator RestFromRun()
	{
		joystickScript.tmSpeed = 0;
		yield return new WaitForSeconds(2.5f);
		canWalk = true;
		joystickScript.tmSpeed = 2;
		yield return new WaitForSeconds(10);
		canRun = true;
		joystickScript.tmSpeed = 6;
	}

	public void SetRadarPoint()
	{
		// The tracked list is static, so it is cleared before the single object named
		// CarRadarPoint is added and the radar markers are rebuilt.
		RadarScript.trackedObjects.Clear ();
		GameObject obj = GameObject.Find ("CarRadarPoint");
		RadarScript.trackedObjects.Add (obj);
		GetComponentInChildren<RadarScript> ().createRadarObjects();
	}

	public void SetRadarCarPoint()
	{
		RadarCarScript.trackedObjects.Clear ();
		// Unlike SetRadarPoint, this tracks every object with the CarRadarPoint tag.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("CarRadarPoint");
		foreach (var obj in objs)
		{
			RadarCarScript.trackedObjects.Add (obj);
		}
		GetComponentInChildren<RadarCarScript> ().createRadarObjects();
	}

	void OnTriggerEnter(Collider other)
	{
		// An enemy jab is told apart from other enemy colliders by the collider's string form,
		// which includes its component type. The player turns to face the attacker. Bullet hits
		// ignore isJabbing, and magazine pickups ignore both flags.
		if (!isJabbing && !isByDamage &&  other.gameObject.tag == "Enemy" && other.ToString().Contains("SphereCollider"))
		{
			transform.LookAt (other.transform);
			StartCoroutine (TakeDamageFromJab());
		}
		else if (!isByDamage && other.gameObject.tag == "BulletPolice")
		{
            StartCoroutine(TakeDamageFromBullet());
		}
		else if (other.gameObject.tag == "BulletMag")
		{
			currentBullets += 20;
			bulletText.text = currentBullets.ToString ();
			// The magazine is deactivated so the same pickup cannot add bullets again.
			other.gameObject.SetActive (false);
			pistolReload.Play ();
		}
	}

	public IEnumerator TakeDamageFromBullet()
	{
        isByDamage = true;
		bloodParticleSystem.Play ();
		currentHealth -= 10;
		healthSlider.value = (float)currentHealth / 100;
		//уменьшение здоровья
		if (currentHealth <= 0)
		{
			// On death the joystick's parent object is hidden as well, removing the whole movement
			// control before the scene reloads 3.5 s later.
			joystickScript.transform.parent.gameObject.SetActive (false);
			animControll.SetTrigger ("Dead");
			pistol.SetActive (false);
			yield return new WaitForSeconds (3.5f);
			SceneManager.LoadScene (0);
		}
        else
        {
            // The player cannot be hit again for 1.2 s after a bullet.
            yield return new WaitForSeconds(1.2f);
            isByDamage = false;
        }
	}

	public IEnumerator TakeDamageFromJab()
	{
        isByDamage = true;
        bloodParticleSystem.Play ();
        // The hit reaction starts 0.1 s after the blood effect; when the player survives, further
        // hits are blocked for 0.1 + 0.4 + 0.8 = 1.3 s.
        yield return new WaitForSeconds(.1f);
		animControll.SetTrigger ("TakeJab");
		currentHealth -= 10;
		healthSlider.value = (float)currentHealth / 100;
		//уменьшение здоровья
		if (currentHealth <= 0)
		{
			animControll.SetTrigger ("Dead");
			yield return new WaitForSeconds (3.5f);
			SceneManager.LoadScene (0);
		}
        else
        {
            yield return new WaitForSeconds(.4f);
            animControll.SetTrigger("Idle");
            yield return new WaitForSeconds(.8f);
            isByDamage = false;
        }
    }

	public void SwitchCanvasControlCar(bool isToCar)
	{
		if (isToCar)
		{
			// Only images tagged CarControl or PersonControl are toggled; other images on the
			// canvas keep their state.
			Image[] allImages = canvasControl.GetComponentsInChildren<Image>();
			foreach (Image imageItem in allImages)
			{
				if (imageItem.gameObject.tag == "CarControl")
				{
					imageItem.enabled = true;
				}
				else if (imageItem.gameObject.tag == "PersonControl")
				{
					imageItem.enabled = false;
				}
			}
			joystickScript.enabled = false;
			joystickCarScript.enabled = true;
			joystickShootScript.enabled = false;
			touchPadShootScript.enabled = false;
			_IsCarControll = true;
			// While driving, the player's body rides along hidden: colliders, gravity and the mesh
			// renderer are all turned off until the switch back to foot control.
			GetComponent<BoxCollider> ().enabled = false;
			GetComponent<CapsuleCollider> ().enabled = false;
			GetComponent<Rigidbody> ().useGravity = false;
			GetComponentInChildren<SkinnedMeshRenderer> ().enabled = false;
			GetComponent<RadarCarScript>()._IsShown = false;
			if (GameObject.Find ("RadarCarCamera").GetComponent<Camera> ())
			{
				GameObject.Find ("RadarCarCamera").GetComponent<Camera> ().enabled = false;
			}
			// Hides the driver objects in both car copies once the player is in control.
			if 	(_CarGangedNav.GetComponentInChildren<DriverScript> (true)
				&& _CarGangedNav.GetComponentInChildren<DriverScript> (true).gameObject)
			{
				_CarGangedForDrive.GetComponentInChildren<DriverScript> (true).gameObject.SetActive (false);
				_CarGangedNav.GetComponentInChildren<DriverScript> (true).gameObject.SetActive (false);
			}
			animControll.SetTrigger ("Idle");
		}
		else
		{
			Image[] allImages = canvasControl.GetComponentsInChildren<Image>();
			foreach (Image imageItem in allImages)
			{
				if (imageItem.gameObject.tag == "CarControl")
				{
					imageItem.enabled = false;
				}
				else if (imageItem.gameObject.tag == "PersonControl")
				{
					imageItem.enabled = true;
				}
			}
			joystickScript.enabled = true;
			joystickCarScript.enabled = false;
			joystickShootScript.enabled = false;
			_IsCarControll = false;
			GetComponent<BoxCollider> ().enabled = true;
			GetComponent<CapsuleCollider> ().enabled = true;
			GetComponent<Rigidbody> ().useGravity = true;
			GetComponentInChildren<SkinnedMeshRenderer> ().enabled = true;
			GetComponent<RadarCarScript>()._IsShown = true;
			if (GameObject.Find ("RadarCarCamera").GetComponent<Camera> ())
			{
				GameObject.Find ("RadarCarCamera").GetComponent<Camera> ().enabled = true;
			}
            // Leaving a car shows an ad, except in the first ten seconds of play.
            if (sec > 10)
            {
                AppodealAds.Unity.Api.Appodeal.show(129);
            }
        }
	}

	/// <summary>
	/// Points every car's positionPlayer at destinationT. While the player drives, it first waits
	/// 1.5 s and then sends each car's policeman back into it, with 1.2 s between cars; on foot,
	/// all cars are updated in the same frame. _IsCarControll is read again for each car, so a
	/// change during the loop affects the cars that remain.
	/// </summary>
	public IEnumerator SetNavDestnationForPoliceCar(Transform destinationT)
	{
		if (_IsCarControll)
		{
			yield return new WaitForSeconds (1.5f);
		}
		CarScript[] _list = cars.GetComponentsInChildren<CarScript> ();
		foreach (CarScript car in _list)
		{
			car.positionPlayer = destinationT;
			if (_IsCarControll)
			{
				car.LaunchBackPoliceManInCar ();
				yield return new WaitForSeconds (1.2f);
			}
		}
		yield return null;
	}

	public void SitInCar()
	{
		joystickScript.activated = false;
		joystickScript.activated = true;
		joystickShootScript.activated = false;
		joystickShootScript.activated = true;
		if (!_CarGangedForDrive)
		{
			return;
		}

		// Getting out: the navigation copy takes the drivable copy's pose and replaces it, foot
		// controls come back, the player appears at the car's exit point, and police now head for
		// the player.
		if (_IsCarControll)
		{
			_CarGangedNav.transform.position = _CarGangedForDrive.transform.position;
			_CarGangedNav.transform.rotation = _CarGangedForDrive.transform.rotation;
			_CarGangedForDrive.SetActive (false);
			_CarGangedNav.SetActive (true);
			SwitchCanvasControlCar (false);
			_CarGangedNav.GetComponentInChildren<CarScript> ()._IsOnRadarShown = true;
			transform.position = _CarGangedNav.GetComponentInChildren<CarScript> ()._PointExitCar.transform.position;
			StartCoroutine (SetNavDestnationForPoliceCar (transform));
			doorClose.Play ();
		}
		else
		{
			CarScript carScript = _CarGangedNav.GetComponentInChildren<CarScript> ();
			// Getting in needs a car with health above 0 that is marked ready. If the car still
			// has an active driver, SeatInCarAnimation2 plays the carjack; otherwise control
			// switches at once.
			if (carScript.currentCarHealth > 0 && carScript._IsReadyForGanged)
			{
				_CarGangedForDrive.transform.position = _CarGangedNav.transform.position;
				_CarGangedForDrive.transform.rotation = _CarGangedNav.transform.rotation;
				_CarGangedForDrive.SetActive (true);
				// The car camera now follows the drivable copy.
				CameraCarTokenScript.tokenTransform = _CarGangedForDrive.transform;
				_CarGangedNav.SetActive (false);
				if (_CarGangedNav.GetComponentInChildren<DriverScript> (true)
					&& _CarGangedNav.GetComponentInChildren<DriverScript> (true).gameObject.activeSelf)
				{
					StartCoroutine(SeatInCarAnimation2 ());
				}
				else
				{
					SwitchCanvasControlCar (true);
					doorClose.Play ();
					StartCoroutine (SetNavDestnationForPoliceCar (_CarGangedForDrive.transform));
				}
			}
		}

	}

	public void UpdateTextMoney (int additionValue)
	{
		// Start calls this with 0 only to draw the starting amount.
		currentMoney = currentMoney + additionValue;
		currentMoneyText.text = "$ " + currentMoney.ToString ();
	}

	public void ExitApp()
	{
		Application.Quit ();
	}

	public IEnumerator SeatInCarAnimation()
	{
		animControll.SetTrigger ("Run");
		// Walks around the car along its seat waypoints to index 3, which the loop below treats as
		// the end point.
		Transform[] listWayP = _CarGangedNav.GetComponentInChildren<CarScript>().wayPointToSeatCarList;
		//find nearwaypoint
		float distance = 0;
		float distanceMin = 999999;
		int nearestTranIndex = 3;
		// If the list is empty, the loop does not run and the index stays at 3.
		for (int i = 0; i < listWayP.GetLength (0); i++)
		{
			distance = Vector3.Distance(transform.position, listWayP[i].position);
			if (distance < distanceMin)
			{
				distanceMin = distance;
				nearestTranIndex = i;
			}
		}
		// After turning to face the car, the side of the nearest waypoint picks the way round:
		// indices 0 to 2 on the left move one step forward, 4 on the right jumps to 3, and 0 on
		// the right goes to 4.
		if (nearestTranIndex != 3 )
		{
			transform.LookAt (_CarGangedNav.transform);
			Vector3 relativePoint = transform.InverseTransformPoint(listWayP[nearestTranIndex].position);
			if (nearestTranIndex < 3 && relativePoint.x < 0)
			{
				nearestTranIndex++;
			}
			else if (nearestTranIndex == 4 && relativePoint.x > 0)
			{
				nearestTranIndex = 3;
			}
			else if (nearestTranIndex == 0 && relativePoint.x > 0)
			{
				nearestTranIndex = 4;
			}
		}
		transform.LookAt (listWayP [nearestTranIndex]);
		NavMeshAgent nav = GetComponent<NavMeshAgent> ();
		nav.enabled = true;
		nav.destination = listWayP[nearestTranIndex].position;
		bool isBreaked = false;
		float countSec = 0;
		// Each arrival (remaining distance within stoppingDistance + 0.2) moves on one step: 4
		// goes to 3, any other index goes up by one, so nearest 1 goes 1, 2, 3. The loop ends at
		// 3, or after about 100 waits of 0.1 s as a time limit.
		while (!isBreaked)
		{
			countSec += .1f;
			if (countSec > 10)
			{
				isBreaked = true;
				break;
			}
			if (!nav.pathPending && nav.remainingDistance <= (nav.stoppingDistance + .2f) )
			{
				if (nearestTranIndex == 3)
				{
					isBreaked = true;
					break;
				}
				else
				{
					if (nearestTranIndex == 4)
					{
						nearestTranIndex = 3;
					}
					else
					{
						nearestTranIndex++;
					}
				}
				nav.destination = listWayP[nearestTranIndex].position;
			}
			yield return new WaitForSeconds (.1f);
		}
		nav.enabled = false;
		animControll.SetTrigger ("Idle");
		transform.LookAt (_CarGangedNav.transform);
		animControll.SetTrigger ("OpenCar");

		yield return new WaitForSeconds (.9f);
		yield return new WaitForSeconds(.4f);
		animControll.SetTrigger ("DragFromCar");
		// Waypoint 2 gives the direction the driver is pulled toward.
		transform.LookAt (listWayP[2]);
		_CarGangedForDrive.GetComponentInChildren<DriverScript>().DragFronCar ();
		yield return new WaitForSeconds (.6f);
		transform.LookAt (_CarGangedNav.transform);

		animControll.SetTrigger ("SeatCar");
		yield return new WaitForSeconds (.2f);
		yield return new WaitForSeconds(.5f);
		yield return new WaitForSeconds (.1f);
		yield return new WaitForSeconds(.7f);
		// Control switches to the car 1.5 s after the seat animation starts.
		SwitchCanvasControlCar (true);
		StartCoroutine (SetNavDestnationForPoliceCar (_CarGangedForDrive.transform));
	}

	public IEnumerator SeatInCarAnimation2()
	{
		animControll.SetTrigger ("Run");
		Transform[] listWayP = _CarGangedNav.GetComponentInChildren<CarScript>().wayPointToSeatCarList;
		//find nearwaypoint
		float distance = 0;
		float distanceMin = 999999;
		int nearestTranIndex = 3;
		for (int i = 0; i < listWayP.GetLength (0); i++)
		{
			distance = Vector3.Distance(transform.position, listWayP[i].position);
			if (distance < distanceMin)
			{
				distanceMin = distance;
				nearestTranIndex = i;
			}
		}
		// The route choice and waypoint walk are the same as in SeatInCarAnimation.
		if (nearestTranIndex != 3 )
		{
			transform.LookAt (_CarGangedNav.transform);
			Vector3 relativePoint = transform.InverseTransformPoint(listWayP[nearestTranIndex].position);
			if (nearestTranIndex < 3 && relativePoint.x < 0)
			{
				nearestTranIndex++;
			}
			else if (nearestTranIndex == 4 && relativePoint.x > 0)
			{
				nearestTranIndex = 3;
			}
			else if (nearestTranIndex == 0 && relativePoint.x > 0)
			{
				nearestTranIndex = 4;
			}
		}
		transform.LookAt (listWayP [nearestTranIndex]);
		NavMeshAgent nav = GetComponent<NavMeshAgent> ();
		nav.enabled = true;
		nav.destination = listWayP[nearestTranIndex].position;
		bool isBreaked = false;
		float countSec = 0;
		while (!isBreaked)
		{
			countSec += .1f;
			if (countSec > 10)
			{
				isBreaked = true;
				break;
			}
			if ( !nav.pathPending && nav.remainingDistance <= (nav.stoppingDistance + .2f) )
			{
				if (nearestTranIndex == 3)
				{
					isBreaked = true;
					break;
				}
				else
				{
					if (nearestTranIndex == 4)
					{
						nearestTranIndex = 3;
					}
					else
					{
						nearestTranIndex++;
					}
				}
				nav.destination = listWayP[nearestTranIndex].position;
			}
			yield return new WaitForSeconds (.1f);
		}
		nav.enabled = false;
		transform.LookAt (_CarGangedNav.transform);
		animControll.SetTrigger ("OpenCar");

		joystickScript.enabled = false;
		// A short cutscene: the camera named Camera jumps to WaypointTargetObject and looks at the
		// player while the door opens.
		GameObject cameraPoint = GameObject.Find ("WaypointTargetObject");
		GameObject.Find("Camera").transform.position = cameraPoint.transform.position;
		GameObject.Find ("Camera").transform.LookAt (transform);
		yield return new WaitForSeconds (.9f);
		doorOpen.Play ();
		_CarGangedForDrive.GetComponent<CarPlayerScript> ().door.SetActive (true);
		yield return new WaitForSeconds(.2f);
		// The player is moved to the exit point so the drag animation plays next to the door.
		transform.position = _CarGangedNav.GetComponentInChildren<CarScript> ()._PointExitCar.transform.position;
		animControll.SetTrigger ("DragFromCar");
		transform.LookAt (listWayP[2]);
		_CarGangedForDrive.GetComponentInChildren<DriverScript>().DragFronCar ();
		yield return new WaitForSeconds (.6f);
		carOut.Play ();
		transform.LookAt (_CarGangedNav.transform);
		yield return new WaitForSeconds (.2f);
		GetComponentInChildren<SkinnedMeshRenderer> ().enabled = false;
		yield return new WaitForSeconds(.7f);
		_CarGangedForDrive.GetComponent<CarPlayerScript> ().door.SetActive (false);
		doorClose.Play ();
		yield return new WaitForSeconds (.3f);
		// About 2.9 s after reaching the door, the car is marked as taken and control passes to
		// the car.
		_CarGangedNav.GetComponent<CarScript> ()._IsBeenGengedBefore = true;

		SwitchCanvasControlCar (true);
		StartCoroutine (SetNavDestnationForPoliceCar (_CarGangedForDrive.transform));
		yield return new WaitForSeconds (2.5f);
		// Raising this flag 2.5 s later makes Update start zone shooting and lift the star level
		// to at least 2 on its next tick.
		PoliceWalkScript._IsStartCatch = true;
	}

	public void SetPistol()
	{
		joystickScript.activated = false;
		joystickScript.activated = true;
		joystickShootScript.activated = false;
		joystickShootScript.activated = true;
		// Toggles between hand and pistol. Drawing the pistol turns off the move joystick, so the
		// player stands while aiming, and hides the car radar camera; putting it away does the
		// opposite.
		if (_IsWithPistol)
		{
			animControll.SetTrigger ("Idle");
			_IsWithPistol = false;
			iconPistol.SetActive (false);
			iconHand.SetActive (true);
			pistol.SetActive (false);
            iconShoot.SetActive (false);
            iconCar.SetActive (true);
            iconStrike.SetActive (true);
            joystickShootScript.enabled = false;
			touchPadShootScript.enabled =false;
			joystickScript.enabled = true;
			pistolAim.SetActive(false);
			bulletText.enabled = false;

			radarCarCamera.SetActive (true);
		}
		else
		{
			animControll.SetTrigger ("Pistol");
			_IsWithPistol = true;
			iconPistol.SetActive (true);
			iconHand.SetActive (false);
			iconShoot.SetActive (true);
			iconCar.SetActive (false);
			iconStrike.SetActive (false);
			pistol.SetActive (true);
			joystickScript.enabled = false;
			joystickShootScript.enabled = true;
			touchPadShootScript.enabled =true;
			pistolAim.SetActive(true);
			bulletText.enabled = true;

			radarCarCamera.SetActive (false);
		}
	}

	public void ShootPistol()
	{
		joystickScript.activated = false;
		joystickScript.activated = true;
		joystickShootScript.activated = false;
		joystickShootScript.activated = true;
		// With no bullets left, only the empty click plays.
		if (currentBullets > 0)
		{
			StartCoroutine(Shoot ());
		}
		else
		{
			shootEmptyAudio.Play ();
		}
	}

	/// <summary>
	/// Each shot pushes the bullet forward with a force of 100 for 0.3 s, then puts it back at
	/// bulletPosition and hides it. The count goes down only after that flight, and it is clamped
	/// because two shots started with one bullet left would both decrement.
	/// </summary>
	public IEnumerator Shoot()
	{
		joystickShootScript.activated = false;
		joystickShootScript.activated = true;
		Rigidbody rBody = bullet.GetComponent<Rigidbody> ();
		bullet.SetActive (true);
		rBody.isKinematic = false;
		rBody.AddForce (bullet.transform.forward * 100f);
		shootAudio.Play ();
		yield return new WaitForSeconds (.3f);
		rBody.isKinematic = true;
		rBody.velocity = Vector3.zero;
		bullet.transform.position = bulletPosition.transform.position;
		bullet.transform.rotation = bulletPosition.transform.rotation;
		bullet.SetActive (false);
		currentBullets--;
		if (currentBullets < 0)
		{
			currentBullets = 0;
		}
		bulletText.text = currentBullets.ToString ();
	}

	/// <summary>
	/// Swaps the alarm sound, then enables the extra police cars in array order, 7 s apart, each
	/// already in shooting mode.
	/// </summary>
	public IEnumerator LaunchPoliceCarsAdditional()
	{
		alarmAudio.Stop ();
		alarm1Audio.Play ();
		PoliceWalkScript._IsPoliceLaunchedFromCar = false;
		foreach (GameObject policeCar in policeCarAdditional)
		{
			policeCar.SetActive (true);
			policeCar.GetComponent<CarScript> ().isInShootingZone = true;
			yield return new WaitForSeconds (7);
		}
	}

	/// <summary>
	/// After 3 s, sets every car and walking person in the player's current zone, as read at that
	/// moment, to shooting mode, searching all the child lists of every zone.
	/// </summary>
	public IEnumerator StartZoneShooting()
	{
		yield return new WaitForSeconds (3);
		alarmAudio.Play ();
		PoliceWalkScript._IsPoliceLaunchedFromCar = false;
		ZoneEnterScript[] zoneList = zones.GetComponentsInChildren<ZoneEnterScript> ();
		for (int i = 0; i < zoneList.GetLength(0); i++)
		{
			for (int k = 0; k < zoneList[i]._list.GetLength (0); k++)
			{
				CarScript[] carList = zoneList[i]._list[k].GetComponentsInChildren<CarScript> ();
				if (carList != null)
				{
					foreach (CarScript car in carList)
					{
						if (car._ZoneNumber == ZoneEnterScript._ZonePlayerCurrentNumber)
						{
							car.isInShootingZone = true;
						}
					}
				}
				WalkinPersonScript[] personList = zoneList[i]._list[k].GetComponentsInChildren<WalkinPersonScript> ();
				if (personList != null)
				{
					foreach (WalkinPersonScript person in personList)
					{
						if (person._ZoneNumber == ZoneEnterScript._ZonePlayerCurrentNumber)
						{
							person.isInShootingZone = true;
						}
					}
				}
			}
		}
		yield return null;
	}

	public void StartDrive()
	{
		// Almost no drag while accelerating and a drag of 0.1 when stopping, so the car coasts to
		// a halt.
		_CarGangedForDrive.GetComponent<Rigidbody> ().drag = .00001f;
	}

	public void StopDrive()
	{
		_CarGangedForDrive.GetComponent<Rigidbody> ().drag = .1f;
	}

	public void StopAllAudio()
	{
		alarmAudio.Stop ();
		alarm1Audio.Stop ();
	}

	/// <summary>
	/// At 0 the star group is hidden. Otherwise the first _CurrentStar images turn yellow and the
	/// rest black; for example, 3 with five images gives three yellow and two black.
	/// </summary>
	public void SetStars()
	{
		if (_CurrentStar == 0)
		{
			stars.SetActive (false);
			return;
		}
		else
		{
			stars.SetActive (true);
			Image[] starsImages = stars.GetComponentsInChildren<Image> ();
			for (int index = 0; index < starsImages.GetLength(0); index++)
			{
				if (index < _CurrentStar)
				{
					starsImages [index].color = Color.yellow;
				}
				else
				{
					starsImages [index].color = Color.black;
				}
			}
		}
	}
}

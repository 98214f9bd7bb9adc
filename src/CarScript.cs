/*
 * Moves a traffic car along a chain of road lines with a NavMeshAgent, turns it into a police
 * chaser inside a shooting zone, and handles contact with the player, car hijacking and damage.
 * Start collects the route points, wheels, seat waypoints and three AudioSources. Update
 * re-targets the agent on a 0.1 s throttle and, based on distance to the player, toggles the wheel
 * scripts and radar point. OnTriggerEnter either advances the route at a waypoint or reacts to
 * hitting the player, and coroutines later restore speed, release police officers or apply
 * knock-back. The static cars array is filled by the first Start that finds it null and is shared
 * by every instance.
 */
using Assets.JoyButton.Scripts;
using Assets.Joystick.Scripts;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CarScript : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances; it is filled from _CarParentList's children only while it is still
    /// null.
    /// </summary>
    public static CarScript[] cars = null;

    private NavMeshAgent nav;
    /// <summary>
    /// Child transforms of the current road line; GetComponentsInChildren includes the line's own
    /// transform at index 0, so real waypoints start at index 1.
    /// </summary>
    private Transform[] points;
    public GameObject[] lineList;
    /// <summary>
    /// Parallel to lineList: a value above zero steers the front wheels that way at a cross
    /// waypoint on the last point of that line.
    /// </summary>
    public int[] turnDirectionForLineList;
    private WheelCarScript[] wheels;

    public int currentLine;
    public GameObject _CarParentList;
    /// <summary>
    /// Starts at 1 and wraps back to 1, skipping index 0, which is the line object itself.
    /// </summary>
    public int currentPoint = 1;

    public bool _IsScanerForOtherCars;
    [HideInInspector]
    public bool _IsOnCross;
    public int _DirectionMoving;
    public Transform positionPlayer;

    /// <summary>
    /// Replaced in Start by the agent's configured speed and used as the cruising speed that
    /// slow-downs and RestartMove return to.
    /// </summary>
    private float _SpeedNavStart = 15;
    public bool _CanBeGanged = true;
    public bool _IsBeenGengedBefore;
    public bool _IsHaveWheel = true;

    [HideInInspector]
    public bool _IsOnRadarShown;
    [HideInInspector]
    public bool _IsReadyForGanged;
    [HideInInspector]
    public GameObject _CarForDrive;

    public bool _IsPoliceCar;
    bool _IsPoliceCarStopedBeforePlayer;
    public GameObject[] policeManInCar;
    [HideInInspector]
    public Transform[] wayPointToSeatCarList = new Transform[5];

    [HideInInspector]
    public int _ZoneNumber;
    public bool isInShootingZone;
    public Transform _PointExitCar;

    public GameObject carMeshDrive;
    public GameObject carMeshNav;
    public GameObject carMesh1Drive;
    public GameObject carMesh2Drive;
    public GameObject carMesh1Nav;
    public GameObject carMesh2Nav;

    public GameObject carFireDrive;
    public GameObject carFireNav;
    public int currentCarHealth = 100;

    AudioSource carStrike;
    AudioSource carStop;
    AudioSource carBlow;

    public GameObject carRadarPoint;

    void Start()
    {
        _IsBeenGengedBefore = false;

        nav = GetComponent<NavMeshAgent>();
        // Read before any waypoint changes nav.speed, so it holds the designed cruising speed.
        _SpeedNavStart = nav.speed;

        if (lineList[currentLine])
        {
            points = lineList[currentLine].GetComponentsInChildren<Transform>();
            if (cars == null)
            {
                cars = _CarParentList.GetComponentsInChildren<CarScript>();
            }
            _DirectionMoving = lineList[currentLine].GetComponent<RoadLineScript>()._DirectionMoving;
        }
        // Requires a scene object named MAX; it is used as the player for every distance check.
        positionPlayer = GameObject.Find("MAX").transform;

        if (_IsHaveWheel)
        {
            wheels = GetComponentsInChildren<WheelCarScript>();
        }
        if (_CanBeGanged)
        {
            // The drivable CarController version of this car is a sibling under the same parent
            // and stays hidden until the player hijacks it.
            _CarForDrive = transform.parent.GetComponentInChildren<UnityStandardAssets.Vehicles.Car.CarController>().gameObject;
            _CarForDrive.SetActive(false);
        }
        else
        {
            _CarForDrive = null;
        }
        Transform[] tempWayPointList = GetComponentsInChildren<Transform>();
        int tempCount = 0;
        // Only the first five tagged transforms are kept; any more are ignored.
        for (int i = 0; i < tempWayPointList.GetLength(0); i++)
        {
            if (tempWayPointList[i].gameObject.tag == "WayPointToSeat" && tempCount < 5)
            {
                wayPointToSeatCarList[tempCount] = tempWayPointList[i];
                tempCount++;
            }

        }
        if (policeManInCar != null)
        {
            foreach (GameObject policeMan in policeManInCar)
            {
                policeMan.SetActive(false);
            }
        }

        // Requires at least three AudioSources on this object, taken in the order stop, strike,
        // blow.
        carStop = GetComponents<AudioSource>()[0];
        carStrike = GetComponents<AudioSource>()[1];
        carBlow = GetComponents<AudioSource>()[2];
    }

    float time;
    float time1;
    float distance;
    float distance1;
    int previosPoint;
    bool isAccident;
    bool isLowSpeedBeforOtherCar;
    /// <summary>
    /// Tracks whether the wheel scripts are currently enabled, so they are only switched when the
    /// state changes.
    /// </summary>
    bool isWeekShow = true;
    void Update()
    {
        #region attack player
        // A car that cannot be hijacked and is in a shooting zone switches itself off once the
        // player is more than 100 units away.
        if (!_IsPoliceCar && isInShootingZone && !_CanBeGanged)
        {
            distance1 = Vector3.Distance(transform.position, positionPlayer.position);
            if (distance1 > 100f)
            {
                nav.enabled = false;
                gameObject.SetActive(false);
            }
        }
        else if (_IsPoliceCar && isInShootingZone && time + 0.1f < Time.time)
        {
            // On foot the police car heads for the player at speed 10 and, within 40 units, stops
            // and releases officers; _IsPoliceCarStopedBeforePlayer blocks a repeat until
            // LaunchBackPoliceManInCar clears it.
            if (!PlayerScript._IsCarControll && !_IsPoliceCarStopedBeforePlayer)
            {
                nav.enabled = true;
                nav.destination = positionPlayer.position;
                nav.speed = 10;
                distance1 = Vector3.Distance(transform.position, positionPlayer.position);
                if (distance1 < 40)
                {
                    nav.enabled = false;
                    _IsPoliceCarStopedBeforePlayer = true;
                    StartCoroutine(LaunchPoliceManFromCar());
                }
            }
            else if (PlayerScript._IsCarControll && !isAccident)
            {
                // While the player drives, the police car keeps chasing at speed 12 unless it is
                // recovering from an accident.
                nav.enabled = true;
                nav.destination = positionPlayer.position;
                nav.speed = 12;
            }
            time = Time.time;
        }
        #endregion

        #region main move
        else if (!_IsPoliceCar || (_IsPoliceCar && !isInShootingZone))
        {
            // The destination is refreshed at most every 0.1 s; while the player is boarding, the
            // agent is switched off so the car stays where it is.
            if (time + 0.1f < Time.time)
            {
                if (_IsReadyForGanged)
                {
                    nav.enabled = false;
                }
                else
                {
                    nav.enabled = true;
                    nav.destination = points[currentPoint].position;
                }
                time = Time.time;
            }

            if (time1 + 0.5f < Time.time)
            {
                distance1 = Vector3.Distance(transform.position, positionPlayer.position);
                // Within 30 units the wheel scripts come back on and a hijackable car shows its
                // radar point; farther away both are switched off.
                if (distance1 < 30f)
                {
                    if (_IsHaveWheel && !isWeekShow)
                    {
                        isWeekShow = true;
                        foreach (WheelCarScript wheel in wheels)
                        {
                            wheel.enabled = true;
                        }
                    }
                    if (_CanBeGanged && !_IsOnRadarShown && !PlayerScript._IsCarControll)
                    {
                        carRadarPoint.SetActive(true);
                        if (GameObject.Find("RadarCarCamera") && GameObject.Find("RadarCarCamera").GetComponent<Camera>())
                        {
                            GameObject.Find("RadarCarCamera").GetComponent<Camera>().enabled = true;
                            _IsOnRadarShown = true;
                        }
                        if (positionPlayer != null)
                        {
                            positionPlayer.gameObject.GetComponent<PlayerScript>().SetRadarCarPoint();
                        }
                    }
                }
                else
                {
                    if (_IsHaveWheel && isWeekShow)
                    {
                        isWeekShow = false;
                        foreach (WheelCarScript wheel in wheels)
                        {
                            wheel.enabled = false;
                        }
                    }
                    if (_CanBeGanged)
                    {
                        if (_IsOnRadarShown && !PlayerScript._IsCarControll && !PlayerScript._IsWithPistol)
                        {
                            _IsOnRadarShown = false;
                            carRadarPoint.SetActive(false);
                            if (positionPlayer)
                            {
                                positionPlayer.gameObject.GetComponent<PlayerScript>().SetRadarCarPoint();
                            }
                        }
                        // Clearing this lets the 0.1 s block re-enable the agent if the player
                        // moved away without boarding.
                        _IsReadyForGanged = false;
                    }


                }
            }
        }
        #endregion
    }

    void OnTriggerEnter(Collider other)
    {
        // Waypoints advance the route only for normal cars or police cars outside a shooting zone;
        // the else branch handles touching the player.
        if (other.gameObject.tag == "WayPoint" && ((!_IsPoliceCar || ((!isInShootingZone) && _IsPoliceCar))))
        {
            if (currentPoint != previosPoint)
            {
                WayPointCarScript tempPoint = other.gameObject.GetComponent<WayPointCarScript>();
                // Only waypoints whose parent is the current road line count, so triggers
                // belonging to crossing lines are ignored.
                if (tempPoint && tempPoint.gameObject.transform.parent.gameObject.Equals(lineList[currentLine]))
                {
                    previosPoint = currentPoint;

                    if (tempPoint._IsLowSpeedBeforeAction)
                    {
                        // Example: with a start speed of 15, a slow-down waypoint sets about 10.7
                        // and an up-speed waypoint restores 15.
                        nav.speed = _SpeedNavStart / 1.4f;
                    }
                    else if (tempPoint._IsUpSpeed)
                    {
                        nav.speed = _SpeedNavStart;
                    }

                    // At a cross waypoint the front wheels turn only when the current point is the
                    // line's last one and straighten otherwise; the loop expects at least four
                    // WheelCarScript children.
                    if (_IsHaveWheel && tempPoint._IsOnCross && turnDirectionForLineList[currentLine] > 0)
                    {
                        WheelCarScript[] tempWheels = GetComponentsInChildren<WheelCarScript>();
                        for (int i = 0; i < 4; i++)
                        {
                            if (tempWheels[i]._IsFrontWheel)
                            {
                                if (currentPoint == points.GetLength(0) - 1)
                                {
                                    tempWheels[i].TurnLeftRightWheel(turnDirectionForLineList[currentLine]);
                                }
                                else
                                {
                                    tempWheels[i].TurnLeftRightWheel(0);
                                }
                            }
                        }

                    }
                    currentPoint++;
                    if (currentPoint >= points.GetLength(0))
                    {
                        currentPoint = 1;
                        currentLine++;
                        if (currentLine >= lineList.GetLength(0))
                        {
                            currentLine = 0;
                        }
                        points = lineList[currentLine].GetComponentsInChildren<Transform>();
                    }
                    _DirectionMoving = lineList[currentLine].GetComponent<RoadLineScript>()._DirectionMoving;
                }
            }
        }
        else if (!isAccident && other.gameObject.tag == "Player")
        {
            // isAccident stops the car and blocks further player-contact handling and re-targeting
            // until RestartMove clears it.
            isAccident = true;
            nav.speed = 0f;
            if (PlayerScript._IsCarControll)
            {
                // While the player drives, a collider whose string form contains Capsule deals 10
                // damage with a frontal push, a police car in a shooting zone rams from behind for
                // 30, and any other contact deals no damage and no impulse.
                if (other.ToString().Contains("Capsule"))
                {
                    nav.acceleration = 400;
                    StartCoroutine(SetDamageByOtherCar(other, 10, false, true));
                }
                else if (_IsPoliceCar && isInShootingZone)
                {
                    nav.acceleration = 10;
                    StartCoroutine(SetDamageByOtherCar(other, 30, true, true));
                }
                else
                {
                    nav.acceleration = 400;
                    StartCoroutine(SetDamageByOtherCar(other, 0, true, false));
                }

            }
            else
            {
                nav.acceleration = 400;
                carStop.Play();
            }

            // On foot, touching a hijackable car marks it ready for boarding and gives
            // PlayerScript both the drivable and the nav version; any other car knocks the player
            // away and moves again after 12 s.
            if (!PlayerScript._IsCarControll && other.ToString().Contains("Capsule"))
            {
                if (_CanBeGanged)
                {
                    _IsReadyForGanged = true;
                    other.gameObject.GetComponent<PlayerScript>()._CarGangedForDrive = _CarForDrive;
                    other.gameObject.GetComponent<PlayerScript>()._CarGangedNav = gameObject;
                }
                else
                {
                    other.gameObject.GetComponent<Rigidbody>().AddForce(transform.forward * 100, ForceMode.Impulse);
                    GameObject.Find("MAX").GetComponent<PlayerScript>().AccidentByCar();
                    StartCoroutine(RestartMove(12f));
                }

            }
            else if (_IsPoliceCar)
            {
                StartCoroutine(RestartMove(7f));
            }
            else
            {
                StartCoroutine(RestartMove(7f));
            }
            if (_IsHaveWheel)
            {
                foreach (WheelCarScript wheel in wheels)
                {
                    wheel.enabled = false;
                }
            }

        }
        // Re-aims the agent at the possibly advanced waypoint at once instead of waiting for the
        // 0.1 s refresh in Update.
        if (nav.enabled && !isAccident)
        {
            nav.destination = points[currentPoint].position;
        }

    }
    /// <summary>
    /// After the wait it restores the cruising speed, sets acceleration to 30, clears isAccident
    /// and turns the wheel scripts back on.
    /// </summary>
    public IEnumerator RestartMove(float timeWait)
    {

        yield return new WaitForSeconds(timeWait);
        nav.speed = _SpeedNavStart;
        nav.acceleration = 30;
        isAccident = false;
        if (_IsHaveWheel)
        {
            foreach (WheelCarScript wheel in wheels)
            {
                wheel.enabled = true;
            }
        }
    }


    /// <summary>
    /// Example: at speed 15 the car drops to 2.5 for 4 s, then returns to the speed it had when
    /// called, which may differ from _SpeedNavStart.
    /// </summary>
    public IEnumerator LowSpeedBeforOtherCar()
    {
        isLowSpeedBeforOtherCar = true;
        float tempSpeed = nav.speed;
        nav.speed = tempSpeed / 6;
        yield return new WaitForSeconds(4f);
        nav.speed = tempSpeed;
        isLowSpeedBeforOtherCar = false;
    }
    /// <summary>
    /// Officers who are not dead appear alternately 1.5 units to either side of the car on the
    /// world x axis, starting at +1.5; 0.7 s passes after each entry, dead or not.
    /// </summary>
    public IEnumerator LaunchPoliceManFromCar()
    {
        float dist = 0;
        yield return new WaitForSeconds(1f);
        PoliceWalkScript._IsPoliceLaunchedFromCar = true;
        foreach (GameObject policeMan in policeManInCar)
        {
            if(!policeMan.GetComponent<PoliceWalkScript>().isDead)
            {
                if (dist == 1.5f)
                {
                    dist = -1.5f;
                }
                else
                {
                    dist = 1.5f;
                }
                policeMan.transform.position = transform.position + new Vector3(dist,0,0);
                policeMan.SetActive(true);
            }
            
            yield return new WaitForSeconds(0.7f);
        }
    }

    /// <summary>
    /// Hides every officer and clears both flags so the police car can chase and stop again.
    /// </summary>
    public void LaunchBackPoliceManInCar()
    {
        foreach (GameObject policeMan in policeManInCar)
        {
            policeMan.SetActive(false);
        }
        PoliceWalkScript._IsPoliceLaunchedFromCar = false;
        _IsPoliceCarStopedBeforePlayer = false;
    }
    /// <summary>
    /// Health bands set the visible mesh on both the drive and nav versions: 75 or more intact, 35
    /// to 74 first damage mesh, 1 to 34 second damage mesh. At 0 or below only the fire turns on.
    /// Example: 100 minus 30 gives 70 and shows carMesh1.
    /// </summary>
    public void SetDamage(int damage)
    {
        currentCarHealth -= damage;
        if (currentCarHealth <= 0)
        {
            carFireDrive.SetActive(true);
            carFireNav.SetActive(true);
        }
        else if (currentCarHealth < 35)
        {
            carMeshDrive.SetActive(false);
            carMesh1Drive.SetActive(false);
            carMesh2Drive.SetActive(true);
            carMeshNav.SetActive(false);
            carMesh1Nav.SetActive(false);
            carMesh2Nav.SetActive(true);
            carFireDrive.SetActive(false);
            carFireNav.SetActive(false);
        }
        else if (currentCarHealth < 75)
        {
            carMeshDrive.SetActive(false);
            carMesh1Drive.SetActive(true);
            carMesh2Drive.SetActive(false);
            carMeshNav.SetActive(false);
            carMesh1Nav.SetActive(true);
            carMesh2Nav.SetActive(false);
            carFireDrive.SetActive(false);
            carFireNav.SetActive(false);
        }
        else
        {
            carMeshDrive.SetActive(true);
            carMesh1Drive.SetActive(false);
            carMesh2Drive.SetActive(false);
            carMeshNav.SetActive(true);
            carMesh1Nav.SetActive(false);
            carMesh2Nav.SetActive(false);
            carFireDrive.SetActive(false);
            carFireNav.SetActive(false);
        }
    }

    /// <summary>
    /// Damages the car the player is driving, held in PlayerScript._CarGangedNav, rather than this
    /// car.
    /// </summary>
    public IEnumerator SetDamageByOtherCar(Collider other, int damage, bool isFromBack, bool needImpuls)
    {
        var playerS = GameObject.Find("MAX").GetComponent<PlayerScript>();
        playerS._CarGangedNav.GetComponent<CarScript>().SetDamage(damage);
        if(needImpuls)
        {
            // The follow camera is pulled back by a factor of 1.5 with wall detection off during
            // the impact, and afterwards it is divided by 1.5 to undo this.
            playerS.joystickCarScript.enableWallDetection = false;
            playerS.joystickCarScript.followDistance = playerS.joystickCarScript.followDistance * 1.5f;
            playerS.joystickCarScript.followHeight = playerS.joystickCarScript.followHeight * 1.5f;

            if (damage > 0)
            {
                if (isFromBack)
                {
                    carStrike.Play();
                    // A rear hit pushes the player's rigidbody along this car's forward at 50000;
                    // a front hit uses 5000 and also pushes this car back, with drag at 0.1 for
                    // half a second and then 200.
                    other.gameObject.GetComponentInParent<Rigidbody>().AddForce(transform.forward * 50000, ForceMode.Impulse);
                }
                else
                {
                    carStrike.Play();
                    other.gameObject.GetComponentInParent<Rigidbody>().AddForce(transform.forward * 5000, ForceMode.Impulse);
                    GetComponent<Rigidbody>().drag = 0.1f;
                    GetComponent<Rigidbody>().AddForce(other.transform.forward * 5000, ForceMode.Impulse);
                    yield return new WaitForSeconds(0.5f);
                    GetComponent<Rigidbody>().drag = 200f;
                }
            }

            yield return new WaitForSeconds(0.5f);

            playerS.joystickCarScript.followDistance = playerS.joystickCarScript.followDistance / 1.5f;
            playerS.joystickCarScript.followHeight = playerS.joystickCarScript.followHeight / 1.5f;
            playerS.joystickCarScript.enableWallDetection = true;
        }

        // When the driven car's health is gone while the player is still driving, SitInCar is
        // called and the blow sound plays.
        if (playerS._CarGangedNav.GetComponent<CarScript>().currentCarHealth <= 0 && PlayerScript._IsCarControll)
        {
            playerS.SitInCar();
            carBlow.Play();
        }
        yield return null;
    }
}

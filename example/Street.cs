/*
 * Builds one street scene by creating game objects through Make, adding components and filling the
 * fields the game's scripts read. The scene holds a HUD canvas, the player MAX, traffic with road
 * lines, cars, police and a pedestrian, a zone, a door and a preview character. The console host
 * reaches objects through these names via Named and Hud, so renaming an object changes which
 * commands reach it. Bullet, Line, Car, Driver and Officer each build a repeated piece with its
 * colliders and bodies. Every object goes through Make, which sets tag, parent, local position and
 * active state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;

/// <summary>
/// Builds the street scene from the real scripts and stand-in components, with every inspector
/// field the scripts read filled, as the Unity editor would have saved it.
/// </summary>
public static class Street
{
    /// <summary>The object of that name, active or not, the active one first.</summary>
    public static GameObject Named(string name) =>
        Engine.objects.Where(o => o.name == name).OrderBy(o => !o.activeInHierarchy).FirstOrDefault();

    public static void Build()
    {
        // Registered so that LayerMask.NameToLayer gives 8 and 9 for these names instead of -1.
        LayerMask.layerNames["Radar"] = 8;
        LayerMask.layerNames["RadarCar"] = 9;

        // HUD
        GameObject canvas = Make("Canvas");
        // These names must match the list in Program.Hud, which finds the icons by name.
        foreach (string icon in new[] { "StateIconPistol", "StateIconHand", "CarIcon", "Strike", "Shoot" })
        {
            Make(icon, canvas).AddComponent<Image>();
        }
        GameObject controls = Make("Controls", canvas);
        // These tags are what Hud prints for each enabled control image.
        Make("PersonControl", controls, tag: "PersonControl").AddComponent<Image>();
        Make("CarControl", controls, tag: "CarControl").AddComponent<Image>();
        GameObject stars = Make("Stars", canvas);
        // Star1 to Star3, the images Hud reads in order as the star string.
        for (int i = 1; i <= 3; i++)
        {
            Make("Star" + i, stars).AddComponent<Image>();
        }
        GameObject joysticks = Make("Joysticks", canvas);
        GameObject radarCarCamera = Make("RadarCarCamera", canvas);
        radarCarCamera.AddComponent<Camera>();
        // RadarPoint is the prefab both radar scripts below are given.
        GameObject radarPoint = Make("RadarPoint", canvas);
        radarPoint.AddComponent<SkinnedMeshRenderer>();
        Make("Camera").AddComponent<Camera>();
        Make("CameraToken").AddComponent<CameraCarTokenScript>();
        Make("GameController").AddComponent<GameControllerScript>();

        // MAX
        GameObject max = Make("MAX", tag: "Player");
        PlayerScript player = max.AddComponent<PlayerScript>();
        max.AddComponent<Animator>();
        // Three collider kinds, so a touch that names a type can pick one of them.
        max.AddComponent<SphereCollider>();
        max.AddComponent<BoxCollider>();
        max.AddComponent<CapsuleCollider>();
        max.AddComponent<Rigidbody>();
        for (int i = 0; i < 8; i++)
        {
            max.AddComponent<AudioSource>(); // shoot, alarm, alarm 1, empty, door open, door close, car out, reload
        }
        // Disabled, so the agent's Move returns at once and MAX does not walk on his own until a
        // script enables the agent.
        NavMeshAgent maxAgent = max.AddComponent<NavMeshAgent>();
        maxAgent.enabled = false;
        maxAgent.speed = 5;
        RadarCarScript radarCar = max.AddComponent<RadarCarScript>();
        radarCar.radarPrefab = radarPoint;
        radarCar.switchDistance = 4;
        radarCar.helpTransform = Make("RadarCarHelp", max).transform;
        radarCar.cameraRadar = radarCarCamera;
        Make("Blood", max).AddComponent<ParticleSystem>();
        Make("Body", max).AddComponent<SkinnedMeshRenderer>();
        GameObject radarObject = Make("Radar", max);
        RadarScript radar = radarObject.AddComponent<RadarScript>();
        radar.radarPrefab = radarPoint;
        radar.switchDistance = 4;
        radar.helpTransform = Make("RadarHelp", radarObject).transform;

        player.sliderRun = Make("RunImage", canvas).AddComponent<Image>();
        player.joystickScript = Make("Joystick", joysticks).AddComponent<ETCJoystick>();
        player.joystickScript.tmSpeed = 6;
        player.joystickCarScript = Make("JoystickCar", joysticks).AddComponent<ETCJoystick>();
        player.joystickCarScript.followDistance = 10;
        player.joystickCarScript.followHeight = 5;
        player.joystickShootScript = Make("JoystickShoot", joysticks).AddComponent<ETCJoystick>();
        player.touchPadShootScript = Make("TouchPadShoot", joysticks).AddComponent<ETCTouchPad>();
        player.healthSlider = Make("HealthSlider", canvas).AddComponent<Slider>();
        // Full health; Hud shows it as 1.00.
        player.healthSlider.value = 1;
        player.canvasControl = controls;
        player.currentMoneyText = Make("MoneyText", canvas).AddComponent<Text>();
        player.currentTimeText = Make("TimeText", canvas).AddComponent<Text>();
        player.bulletText = Make("BulletsText", canvas).AddComponent<Text>();
        player.pistol = Make("Pistol", max);
        player.pistolAim = Make("PistolAim", max);
        player.bulletPosition = Make("BulletPosition", max, 0, 1, 1);
        // The bullet starts at the same local spot (0, 1, 1) under MAX as BulletPosition.
        player.bullet = Bullet("Bullet", max, "BulletPlayer");
        player.radarCarCamera = radarCarCamera;
        player.stars = stars;

        // Traffic: a takeable car and its drivable twin, two road lines, a police car with two officers,
        // a pedestrian on its walkway
        GameObject traffic = Make("Traffic");
        player.cars = traffic;
        // Line0's points are its children 0 to 2 in order, named Line0Point1 to Line0Point3 with
        // numberInWay 1 to 3. GetChild(1) and GetChild(2) below are therefore its second and third
        // points.
        GameObject line0 = Line("Line0", traffic, "WayPoint", 1, new Vector3(10, 0, 30), new Vector3(10, 0, 60), new Vector3(10, 0, 90));
        line0.GetComponent<RoadLineScript>()._IsMainRoad = true;
        line0.transform.GetChild(1).GetComponent<WayPointCarScript>()._IsLowSpeedBeforeAction = true;
        line0.transform.GetChild(2).GetComponent<WayPointCarScript>()._IsUpSpeed = true;
        // Line1 runs along z = 100 with direction 2, and both of its points are flagged
        // _IsOnCross.
        GameObject line1 = Line("Line1", traffic, "WayPoint", 2, new Vector3(30, 0, 100), new Vector3(50, 0, 100));
        foreach (WayPointCarScript point in line1.GetComponentsInChildren<WayPointCarScript>())
        {
            point._IsOnCross = true;
        }
        // Every car gets these same two lines; Car pairs turnDirectionForLineList 0 and 1 with
        // them by index.
        GameObject[] lines = { line0, line1 };

        GameObject car1Group = Make("Car1Group", traffic);
        GameObject car1 = Make("Car1", car1Group, 10, 0, 10);
        CarScript car = Car(car1, traffic, lines);
        car.carRadarPoint = Make("CarRadarPoint", car1, 0, 2, 0, "CarRadarPoint");
        car._PointExitCar = Make("PointExitCar", car1, -2, 0, 0).transform;
        // Five seat points around Car1, each tagged WayPointToSeat.
        Vector3[] seats = { new Vector3(1.5f, 0, 2), new Vector3(1.5f, 0, -2), new Vector3(0, 0, -3.5f), new Vector3(-1.5f, 0, 0), new Vector3(-1.5f, 0, 2) };
        for (int i = 0; i < seats.Length; i++)
        {
            Make("Seat" + i, car1, seats[i].x, seats[i].y, seats[i].z, "WayPointToSeat");
        }
        for (int i = 0; i < 4; i++)
        {
            // i % 2 picks the side and i < 2 the front. Wheel0 at (1, 0, 1.5) and Wheel1 at (-1,
            // 0, 1.5) are front wheels, while Wheel2 and Wheel3 sit at z = -1.5.
            Make("Wheel" + i, car1, i % 2 == 0 ? 1 : -1, 0, i < 2 ? 1.5f : -1.5f).AddComponent<WheelCarScript>()._IsFrontWheel = i < 2;
        }
        Driver("Driver", car1);
        car.carMeshNav = Make("NavMesh", car1);
        // Only the first mesh starts active; the other variants and the fire object are made
        // inactive.
        car.carMesh1Nav = Make("NavMesh1", car1, active: false);
        car.carMesh2Nav = Make("NavMesh2", car1, active: false);
        car.carFireNav = Make("NavFire", car1, active: false);

        // The drivable twin stands at the same local spot under the same group as Car1, tagged
        // Player.
        GameObject car1Drive = Make("Car1Drive", car1Group, 10, 0, 10, "Player");
        car1Drive.AddComponent<CarController>();
        // AddComponent returns the script, so the inactive door is made and stored on it in one
        // statement.
        car1Drive.AddComponent<CarPlayerScript>().door = Make("CarDoor", car1Drive, -1, 0, 0, active: false);
        car1Drive.AddComponent<Rigidbody>();
        car1Drive.AddComponent<BoxCollider>();
        car1Drive.AddComponent<CapsuleCollider>(); // the front, which CarScript tells apart from the body
        Driver("DriverDrive", car1Drive);
        // Placed above and behind the drivable car.
        Make("WaypointTargetObject", car1Drive, 0, 3, -6);
        car.carMeshDrive = Make("DriveMesh", car1Drive);
        car.carMesh1Drive = Make("DriveMesh1", car1Drive, active: false);
        car.carMesh2Drive = Make("DriveMesh2", car1Drive, active: false);
        car.carFireDrive = Make("DriveFire", car1Drive, active: false);

        GameObject policeCar = Make("PoliceCar", traffic, -30, 0, -40);
        // Police1 carries one magazine and so gets a BulletMag, while Police2 has none; this array
        // replaces the empty one that Car set.
        Car(policeCar, traffic, lines, true).policeManInCar = new[] { Officer("Police1", policeCar, 1), Officer("Police2", policeCar, 0) };

        // Tagged Enemy, walking at agent speed 2.
        GameObject pedestrian = Make("Pedestrian", traffic, -10, 0, 10, "Enemy");
        WalkinPersonScript person = pedestrian.AddComponent<WalkinPersonScript>();
        pedestrian.AddComponent<Animator>();
        pedestrian.AddComponent<NavMeshAgent>().speed = 2;
        pedestrian.AddComponent<SphereCollider>();
        pedestrian.AddComponent<BoxCollider>();
        pedestrian.AddComponent<Rigidbody>();
        Make("PedestrianBlood", pedestrian).AddComponent<ParticleSystem>();
        // The people line is made under traffic with direction 0 and PeopleWayPoint tags, and it
        // is the only line in the pedestrian's list.
        person.lineList = new[] { Line("PeopleLine", traffic, "PeopleWayPoint", 0, new Vector3(-10, 0, 15), new Vector3(-10, 0, 25), new Vector3(-10, 0, 35)) };

        // PoliceCar2 has no parent and starts inactive, so the engine gives its scripts no Awake
        // or Start until it is activated; Named still finds it by name.
        GameObject policeCar2 = Make("PoliceCar2", null, -60, 0, 0, active: false);
        Car(policeCar2, traffic, lines, true);
        player.policeCarAdditional = new[] { policeCar2 };

        // Zones, door, preview character
        GameObject policeCarZone = Make("PoliceCarZone", tag: "PoliceCarZone", active: false);
        GameObject zones = Make("Zones");
        player.zones = zones;
        GameObject zone = Make("Zone", zones);
        zone.AddComponent<BoxCollider>();
        ZoneEnterScript zoneScript = zone.AddComponent<ZoneEnterScript>();
        zoneScript._list = new[] { traffic, policeCarZone };
        zoneScript._zoneNumber = 1;

        // The door lies turned 270 degrees about x.
        Make("Door", null, 5, 0, -5).AddComponent<DoorOpenCloseScript>().transform.localRotation = Quaternion.Euler(270, 0, 0);

        GameObject preview = Make("Preview", null, 0, 0, -100);
        // The preview's Animator is disabled, and its PlayerScript is separate from MAX's, which
        // Hud reaches through the name MAX.
        preview.AddComponent<Animator>().enabled = false;
        preview.AddComponent<Animation>();
        preview.AddComponent<PlayerDevelopScript>();
        preview.AddComponent<PlayerScript>();
    }

    /// <summary>
    /// A null or destroyed parent makes a root object; the position is local to the parent, and
    /// SetActive runs last, after tag, parent and position are set.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged", bool active = true)
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.parent = parent ? parent.transform : null;
        made.transform.localPosition = new Vector3(x, y, z);
        made.SetActive(active);
        return made;
    }

    static GameObject Bullet(string name, GameObject owner, string tag)
    {
        // Bullets sit at (0, 1, 1) under their owner with a kinematic body and a box collider; the
        // tag tells player bullets from police ones.
        GameObject bullet = Make(name, owner, 0, 1, 1, tag);
        bullet.AddComponent<Rigidbody>().isKinematic = true;
        bullet.AddComponent<BoxCollider>();
        return bullet;
    }

    static GameObject Line(string name, GameObject parent, string tag, int direction, params Vector3[] points)
    {
        GameObject line = Make(name, parent);
        line.AddComponent<RoadLineScript>()._DirectionMoving = direction;
        for (int i = 0; i < points.Length; i++)
        {
            // Points are named after their line and numbered from 1, e.g. Line1Point2, each with a
            // box collider.
            GameObject point = Make(name + "Point" + (i + 1), line, points[i].x, points[i].y, points[i].z, tag);
            point.AddComponent<BoxCollider>();
            point.AddComponent<WayPointCarScript>().numberInWay = i + 1;
        }
        return line;
    }

    static CarScript Car(GameObject body, GameObject traffic, GameObject[] lines, bool isPolice = false)
    {
        // Police cars are not ganged and have no wheels; every car gets agent speed 15, a body, a
        // box collider and three audio sources.
        CarScript car = body.AddComponent<CarScript>();
        car._IsPoliceCar = isPolice;
        car._CanBeGanged = !isPolice;
        car._IsHaveWheel = !isPolice;
        body.AddComponent<NavMeshAgent>().speed = 15;
        body.AddComponent<Rigidbody>();
        body.AddComponent<BoxCollider>();
        for (int i = 0; i < 3; i++)
        {
            body.AddComponent<AudioSource>(); // stop, strike, blow
        }
        car.lineList = lines;
        car.turnDirectionForLineList = new[] { 0, 1 };
        car._CarParentList = traffic;
        // Empty unless the caller fills it, as Build does for PoliceCar.
        car.policeManInCar = new GameObject[0];
        return car;
    }

    static void Driver(string name, GameObject car)
    {
        // The driver sits at (-0.5, 0.5, 0) in the car, with an Animator and a Rigidbody but no
        // collider.
        GameObject driver = Make(name, car, -0.5f, 0.5f, 0);
        driver.AddComponent<DriverScript>();
        driver.AddComponent<Animator>();
        driver.AddComponent<Rigidbody>();
    }

    static GameObject Officer(string name, GameObject policeCar, int bulletsMagCount)
    {
        GameObject officer = Make(name, policeCar);
        PoliceWalkScript police = officer.AddComponent<PoliceWalkScript>();
        officer.AddComponent<Animator>();
        officer.AddComponent<NavMeshAgent>().speed = 4;
        officer.AddComponent<BoxCollider>();
        officer.AddComponent<Rigidbody>();
        officer.AddComponent<AudioSource>();
        police.pistol = Make(name + "Pistol", officer);
        police.bulletPosition = Make(name + "BulletPosition", officer, 0, 1, 1);
        police.bullet = Bullet(name + "Bullet", officer, "BulletPolice");
        police.bulletsMagCount = bulletsMagCount;
        // Only an officer with at least one magazine gets a BulletMag object; each such object is
        // named BulletMag, so Named returns the first active one made.
        if (bulletsMagCount > 0)
        {
            police.bulletMag = Make("BulletMag", officer, 0, 0, 1, "BulletMag");
            police.bulletMag.AddComponent<BoxCollider>();
        }
        return officer;
    }
}

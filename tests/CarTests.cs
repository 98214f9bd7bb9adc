/*
 * Checks the car scripts in the street scene set up by StreetTest: waypoint routes and speeds,
 * wheel spin and steering, radar display, a car offered to the player on foot, collisions and
 * damage, and police cars that chase the player and let officers out. Each test drives the scene
 * with text commands given to Run (wait seconds, touch one object with another, optionally naming
 * a collider type, put an object at x y z, send a message with an argument). It then checks script
 * fields, NavMeshAgent settings, active flags, animator triggers and audio sources, all looked up
 * by object name.
 */
using UnityEngine;
using Xunit;

public class CarTests : StreetTest
{
    static CarScript Car1 => Get<CarScript>("Car1");
    static NavMeshAgent Car1Agent => Get<NavMeshAgent>("Car1");

    [Fact]
    public void TrafficAimsAtItsWaypointAndMovesOnToTheNextLine()
    {
        Run("wait 0.2");
        Assert.Equal(Get("Line0Point1").transform.position, Car1Agent.destination);
        Run("touch Car1 Line0Point1");
        Assert.Equal(Get("Line0Point2").transform.position, Car1Agent.destination);
        Run("touch Car1 Line0Point2", "touch Car1 Line0Point3");
        Assert.Equal((1, 1), (Car1.currentLine, Car1.currentPoint));
        Assert.Equal(Get("Line1Point1").transform.position, Car1Agent.destination);
    }

    [Fact]
    public void WaypointsSetSpeedOtherLinesAreIgnoredAndTheRouteWrapsToLineZero()
    {
        Run("touch Car1 Line0Point1", "touch Car1 Line0Point2");
        // Reaching Line0Point2 sets the speed to 15 / 1.4, about 10.714, compared to three
        // decimals. Line0Point3 later restores 15.
        Assert.Equal(15 / 1.4f, Car1Agent.speed, 3);
        Run("touch Car1 Line1Point1");
        Assert.Equal(3, Car1.currentPoint);
        Run("touch Car1 Line0Point3");
        Assert.Equal(15f, Car1Agent.speed);
        Run("touch Car1 Line1Point1", "touch Car1 Line1Point2");
        // Quaternion.Angle reports 0 when the dot product is within 1e-6 of 1, so small float
        // error still passes. Wheel2 is checked with exact struct equality instead.
        Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(0, -25, 0), Get("Wheel0").transform.localRotation));
        Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(0, -25, 0), Get("Wheel1").transform.localRotation));
        Assert.NotEqual(Quaternion.Euler(0, -25, 0), Get("Wheel2").transform.localRotation);
        Assert.Equal((0, 1), (Car1.currentLine, Car1.currentPoint));
    }

    [Fact]
    public void NearThePlayerTheCarShowsOnRadarAndFarAwayItsWheelsStopAndItsOfferEnds()
    {
        Run("wait 0.6");
        Assert.True(Car1._IsOnRadarShown && Get("CarRadarPoint").activeSelf && Get<Camera>("RadarCarCamera").enabled);
        // With MAX 200 units back along z, the car hides its radar point and drops the offer made
        // by the touch, and Wheel0's script is disabled. At (10, 0, 0) these come back within 0.1
        // s.
        Run("touch Car1 MAX CapsuleCollider", "put MAX 0 0 -200", "wait 0.1");
        Assert.False(Car1._IsOnRadarShown || Get("CarRadarPoint").activeSelf || Car1._IsReadyForGanged);
        Assert.False(Get<WheelCarScript>("Wheel0").enabled);
        Run("put MAX 10 0 0", "wait 0.1");
        Assert.True(Get<WheelCarScript>("Wheel0").enabled && Car1._IsOnRadarShown);
    }

    [Fact]
    public void OnFootATakeableCarOffersItselfAndAnotherKnocksThePlayerDown()
    {
        Run("touch Car1 MAX CapsuleCollider", "wait 0.2");
        Assert.True(Car1._IsReadyForGanged);
        Assert.False(Car1Agent.enabled);
        Assert.Equal(Get("Car1Drive"), Get<PlayerScript>("MAX")._CarGangedForDrive);
        Run("touch PoliceCar MAX CapsuleCollider");
        Assert.Equal("Slip", LastTrigger("MAX"));
        // The expected velocity has length 100 along (40, 0, 70), which is about (49.6, 0, 86.8).
        Assert.Equal(0, Vector3.Distance(new Vector3(40, 0, 70).normalized * 100, Get<Rigidbody>("MAX").velocity), 2);
        Assert.Equal(0f, Get<NavMeshAgent>("PoliceCar").speed);
        Run("wait 12");
        // The police car stopped at speed 0 by the knock-down is moving again 12 s later, with
        // speed 15 and acceleration 30.
        Assert.Equal((15f, 30f), (Get<NavMeshAgent>("PoliceCar").speed, Get<NavMeshAgent>("PoliceCar").acceleration));
    }

    [Fact]
    public void ACarHittingTheDrivenCarDamagesItAndShakesTheCamera()
    {
        TakeOverCar1();
        ETCJoystick camera = Get<PlayerScript>("MAX").joystickCarScript;
        Run("touch PoliceCar Car1Drive CapsuleCollider");
        Assert.Equal(90, Car1.currentCarHealth);
        // Right after the hit, the follow distance and height are 1.5 times the 10 and 5 that they
        // settle back to a second later.
        Assert.Equal((15f, 7.5f), (camera.followDistance, camera.followHeight));
        Assert.True(Audio("PoliceCar", 1).isPlaying);
        Run("wait 1");
        Assert.Equal((10f, 5f), (camera.followDistance, camera.followHeight));
        Assert.Equal(200f, Get<Rigidbody>("PoliceCar").drag);
        Run("wait 6");
        // Together with the previous wait, this makes 7 s after the hit, when the police car's
        // speed and acceleration are back to 15 and 30.
        Assert.Equal((15f, 30f), (Get<NavMeshAgent>("PoliceCar").speed, Get<NavMeshAgent>("PoliceCar").acceleration));
    }

    [Fact]
    public void APoliceCarInAShootingZoneHitsHardestAndAWreckThrowsThePlayerOut()
    {
        TakeOverCar1();
        Get<CarScript>("PoliceCar").isInShootingZone = true;
        Run("touch PoliceCar Car1Drive BoxCollider");
        Assert.Equal(70, Car1.currentCarHealth);
        Run("wait 7", "touch PoliceCar Car1Drive BoxCollider", "wait 7", "touch PoliceCar Car1Drive BoxCollider", "wait 7");
        // Each box hit in a shooting zone takes 30, so the health goes 70, 40, 10 over the three
        // hits, which are 7 s apart.
        Assert.Equal(10, Car1.currentCarHealth);
        Get<CarScript>("PoliceCar").isInShootingZone = false;
        Run("touch PoliceCar Car1Drive BoxCollider", "wait 1");
        Assert.Equal(10, Car1.currentCarHealth);
        Get<CarScript>("PoliceCar").isInShootingZone = true;
        // A fourth 30-point hit would take the health of 10 below zero. The car is expected to
        // burn, the player to lose car control, and police audio source 2 to play.
        Run("wait 7", "touch PoliceCar Car1Drive BoxCollider", "wait 0.6");
        Assert.True(Get("DriveFire").activeSelf);
        Assert.False(PlayerScript._IsCarControll);
        Assert.True(Audio("PoliceCar", 2).isPlaying);
    }

    [Fact]
    public void DamageShowsTheMeshOfItsBandOnBothCars()
    {
        // The four sends add up to 0, 26, 66 and 100. The nav and drive copies of the car must
        // show the same mesh at each step.
        Run("send Car1 SetDamage 0");
        Assert.True(Get("NavMesh").activeSelf && Get("DriveMesh").activeSelf);
        Run("send Car1 SetDamage 26");
        Assert.True(Get("NavMesh1").activeSelf && Get("DriveMesh1").activeSelf);
        Assert.False(Get("NavMesh").activeSelf || Get("NavMesh2").activeSelf);
        Run("send Car1 SetDamage 40");
        Assert.True(Get("NavMesh2").activeSelf && Get("DriveMesh2").activeSelf);
        Assert.False(Get("NavMesh1").activeSelf || Get("NavFire").activeSelf);
        Run("send Car1 SetDamage 34");
        Assert.True(Get("NavFire").activeSelf && Get("DriveFire").activeSelf && Get("NavMesh2").activeSelf);
    }

    [Fact]
    public void BehindAnotherCarTheSpeedDropsToASixthForFourSeconds()
    {
        Run("send Car1 LowSpeedBeforOtherCar");
        // 2.5 is 15 / 6. The tests after it show that the reduced speed still holds at 3.9 s and
        // that 15 is back by 4.1 s.
        Assert.Equal(2.5f, Car1Agent.speed);
        Run("wait 3.9");
        Assert.Equal(2.5f, Car1Agent.speed);
        Run("wait 0.2");
        Assert.Equal(15f, Car1Agent.speed);
    }

    [Fact]
    public void APoliceCarChasesTheWalkerStopsAndLetsItsOfficersOut()
    {
        CarScript police = Get<CarScript>("PoliceCar");
        NavMeshAgent agent = Get<NavMeshAgent>("PoliceCar");
        Run("put PoliceCar 0 0 -60");
        police.isInShootingZone = true;
        Run("wait 0.2");
        // With the police car 60 units from the origin, it chases at speed 10 toward (0, 0, 0). At
        // 30 units it stops and the officers come out one by one.
        Assert.Equal((10f, Vector3.zero), (agent.speed, agent.destination));
        Run("put PoliceCar 0 0 -30", "wait 0.2");
        Assert.False(agent.enabled || Get("Police1").activeSelf);
        Run("wait 1");
        Assert.Equal(1.5, Get("Police1").transform.position.x, 0.1);
        Assert.False(Get("Police2").activeSelf);
        Run("wait 0.7");
        // Police2 comes out 0.7 s after Police1 and stands on the other side, at x ≈ -1.5 against
        // Police1's 1.5.
        Assert.Equal(-1.5, Get("Police2").transform.position.x, 0.1);
        Run("send PoliceCar LaunchBackPoliceManInCar");
        Assert.False(Get("Police1").activeSelf || Get("Police2").activeSelf || PoliceWalkScript._IsPoliceLaunchedFromCar);
    }

    [Fact]
    public void DeadOfficersStayInTheCar()
    {
        Get<PoliceWalkScript>("Police1").isDead = true;
        LaunchOfficers();
        Assert.False(Get("Police1").activeSelf);
        // With Police1 dead, Police2 comes out at x ≈ 1.5, the spot Police1 takes in the previous
        // test, instead of its own -1.5.
        Assert.Equal(1.5, Get("Police2").transform.position.x, 0.1);
    }

    [Fact]
    public void APoliceCarChasesADriverFaster()
    {
        TakeOverCar1();
        Get<CarScript>("PoliceCar").isInShootingZone = true;
        Run("wait 0.2");
        NavMeshAgent agent = Get<NavMeshAgent>("PoliceCar");
        // A chased driver gets speed 12, against 10 for a player on foot, and the destination is
        // the driven car's position.
        Assert.Equal((12f, Get("Car1Drive").transform.position), (agent.speed, agent.destination));
    }

    [Fact]
    public void AnUntakeableCarFarFromThePlayerInAShootingZoneSwitchesOff()
    {
        Car1._CanBeGanged = false;
        Car1.isInShootingZone = true;
        Run("wait 0.1");
        Assert.True(Get("Car1").activeSelf);
        Run("put MAX 0 0 -200", "wait 0.02");
        // An untakeable car in a shooting zone stays on near the player. Once MAX is 200 units
        // away, the whole object is deactivated within 0.02 s.
        Assert.False(Get("Car1").activeSelf);
    }

    [Fact]
    public void WheelsSpinAndSteer()
    {
        Transform wheel = Get("Wheel2").transform;
        Quaternion before = wheel.localRotation;
        Run("wait 0.02");
        // A 20-degree turn in 0.02 s is a spin of about 1000 degrees per second.
        Assert.Equal(20f, Quaternion.Angle(before, wheel.localRotation), 1);
        Run("send Wheel2 TurnLeftRightWheel 2");
        // The argument 2 steers to +25 degrees about y, and 1 steers to -25.
        Assert.Equal(Quaternion.Euler(0, 25, 0), wheel.localRotation);
        Run("send Wheel2 TurnLeftRightWheel 1");
        Assert.Equal(Quaternion.Euler(0, -25, 0), wheel.localRotation);
        Run("send Wheel2 TurnLeftRightWheel 0", "wait 0.48");
        // After the argument 0, the wheel is still turned at 0.48 s but exactly back at identity
        // by 0.5 s.
        Assert.NotEqual(Quaternion.identity, wheel.localRotation);
        Run("wait 0.02");
        Assert.Equal(Quaternion.identity, wheel.localRotation);
    }
}

/*
 * Checks the people scripts in the street scene set up by StreetTest: police officers who walk up
 * to the player and shoot, pedestrians who patrol a line, fight, die and come back, and a driver
 * pulled out of a car. Like the car tests, each test drives the scene with text commands given to
 * Run. It then reads animator triggers, colliders, active flags, UI text and static flags of the
 * scripts.
 */
using UnityEngine;
using Xunit;

public class PeopleTests : StreetTest
{
    static WalkinPersonScript Pedestrian => Get<WalkinPersonScript>("Pedestrian");

    [Fact]
    public void AnOfficerWalksToThePlayerAndShootsFromTwentyFiveUnits()
    {
        LaunchOfficers();
        NavMeshAgent agent = Get<NavMeshAgent>("Police1");
        Assert.Equal(Vector3.zero, agent.destination);
        Assert.False(agent.isStopped);
        // The loop steps 0.02 s at a time until Police1's latest trigger is Shoot, so the distance
        // is read on the first shooting frame.
        while (LastTrigger("Police1") != "Shoot")
        {
            Run("wait 0.02");
        }
        Assert.True(agent.isStopped);
        Assert.InRange(Get("Police1").transform.position.magnitude, 24f, 25f);
        Transform officer = Get("Police1").transform;
        // Position plus forward times the distance lands at the origin only when the officer faces
        // (0, 0, 0). At about 24.5 units, a 0.01 tolerance is an error of roughly 0.02 degrees.
        Assert.Equal(0, (officer.position + officer.forward * officer.position.magnitude).magnitude, 0.01);
        Run("wait 0.2");
        Assert.True(Get("Police1Bullet").activeSelf && Audio("Police1", 0).isPlaying);
        Run("wait 0.2");
        // The bullet object shows 0.2 s after the Shoot trigger and is hidden again 0.2 s after
        // that.
        Assert.False(Get("Police1Bullet").activeSelf);
    }

    [Fact]
    public void AShotOfficerDropsItsMagazineCallsMorePoliceAndLaterGoesAway()
    {
        LaunchOfficers();
        Run("send MAX SetPistol", "send MAX ShootPistol", "touch Police1 Bullet");
        Assert.Equal("Dead", LastTrigger("Police1"));
        Assert.False(Get("Bullet").activeSelf || Get("Police1Pistol").activeSelf);
        Run("wait 0.3");
        Shoot("Police2");
        Run("touch MAX BulletMag");
        // The bullet text reads 26 after MAX picks up the magazine that the shot officer dropped.
        Assert.Equal("26", Get<PlayerScript>("MAX").bulletText.text);
        Assert.False(Get("BulletMag").activeSelf);
        Assert.True(Audio("MAX", 7).isPlaying);
        Run("wait 5");
        Assert.True(PoliceWalkScript._IsStartShootingTrigger);
        Run("wait 15");
        Assert.False(Get("Police2").activeSelf);
        Assert.True(Get("Police1").activeSelf);
        Run("wait 25");
        // Counted from the shot, the catch flag is up after about 5 s and Police2 is gone by 20 s.
        // Police1's body goes away by 45 s, with isDead reset.
        Assert.False(Get("Police1").activeSelf || Get<PoliceWalkScript>("Police1").isDead);
    }

    [Fact]
    public void APedestrianWalksItsLineBackAndForth()
    {
        NavMeshAgent agent = Get<NavMeshAgent>("Pedestrian");
        Run("wait 0.2");
        Assert.Equal(Get("PeopleLinePoint1").transform.position, agent.destination);
        Run("touch Pedestrian PeopleLinePoint1", "touch Pedestrian Line0Point1", "touch Pedestrian PeopleLinePoint2", "touch Pedestrian PeopleLinePoint3");
        // currentPoint is 2 after the run out to PeopleLinePoint3. The Line0Point1 touch in
        // between belongs to the car route.
        Assert.Equal(2, Pedestrian.currentPoint);
        Run("touch Pedestrian PeopleLinePoint2", "touch Pedestrian PeopleLinePoint1");
        // After the walk back to PeopleLinePoint1, currentPoint is 2 again, and the next
        // destination is PeopleLinePoint2.
        Assert.Equal(2, Pedestrian.currentPoint);
        Run("wait 0.2");
        Assert.Equal(Get("PeopleLinePoint2").transform.position, agent.destination);
    }

    [Fact]
    public void APedestrianStopsGetsReadyAndJabsAsThePlayerComesNear()
    {
        Run("wait 0.3");
        Vector3 at = Get("Pedestrian").transform.position;
        Run($"put MAX {at.x + 4.5f} 0 {at.z}", "wait 0.3");
        // At 4.5 units the pedestrian idles, and at 3 it gets ready to fight. At 1.5 it jabs
        // within 1.3 s and turns on its sphere collider.
        Assert.Equal("Idle", LastTrigger("Pedestrian"));
        Run($"put MAX {at.x + 3} 0 {at.z}", "wait 0.3");
        Assert.Equal("ReadyFight", LastTrigger("Pedestrian"));
        Run($"put MAX {at.x + 1.5f} 0 {at.z}", "wait 1.3");
        Assert.Equal("Jab", LastTrigger("Pedestrian"));
        Assert.True(Get<SphereCollider>("Pedestrian").enabled);
    }

    [Fact]
    public void AKilledPedestrianPaysGivesAStarAndComesBackWhenThePlayerIsFar()
    {
        Run("put MAX 0 0 -100", "send Pedestrian AccidentByCar");
        Assert.Equal("Slip", LastTrigger("Pedestrian"));
        Run("wait 4");
        Jab("Pedestrian");
        Jab("Pedestrian");
        Assert.Equal("Dead", LastTrigger("Pedestrian"));
        // Program.Run returns the result message of the command. Here it shows that the dead
        // pedestrian has no collider left on.
        Assert.Equal("not touched: Pedestrian has no collider on", Program.Run("touch Pedestrian PeopleLinePoint1"));
        // The kill pays 25 and lights the first star but not the second.
        Assert.Equal("$ 25", Get<PlayerScript>("MAX").currentMoneyText.text);
        Assert.True(Yellow("Star1") && !Yellow("Star2"));
        Run("wait 20");
        Assert.Equal("Walk", LastTrigger("Pedestrian"));
        Assert.True(Get<BoxCollider>("Pedestrian").enabled);
        // After it comes back, three car accidents 4 s apart kill it again and turn off its box
        // collider.
        Run("send Pedestrian AccidentByCar", "wait 4", "send Pedestrian AccidentByCar", "wait 4", "send Pedestrian AccidentByCar", "wait 4");
        Assert.Equal("Dead", LastTrigger("Pedestrian"));
        Assert.False(Get<BoxCollider>("Pedestrian").enabled);
    }

    [Fact]
    public void AShotPedestrianStartsTheCatchAndIsGoneForGood()
    {
        Run("send MAX SetPistol", "send MAX ShootPistol", "touch Pedestrian Bullet");
        Assert.True(PoliceWalkScript._IsStartCatch);
        Run("wait 39.9");
        Assert.True(Get("Pedestrian").activeSelf);
        Run("wait 0.2");
        // The shot pedestrian is still active at 39.9 s and gone by 40.1 s, so it is removed about
        // 40 s after the shot.
        Assert.False(Get("Pedestrian").activeSelf);
    }

    [Fact]
    public void ADriverIsPulledOutAndPushedToItsLeft()
    {
        Assert.Equal("Drive", Get<Animator>("Driver").triggers[0]);
        Run("send Driver DragFronCar");
        Assert.Equal("PullOutCar", LastTrigger("Driver"));
        Run("wait 0.68");
        Assert.Equal(Vector3.zero, Get<Rigidbody>("Driver").velocity);
        Run("wait 0.04");
        // The push comes between 0.68 s and 0.72 s after the pull starts: a velocity of -700 along
        // x.
        Assert.Equal(-700f, Get<Rigidbody>("Driver").velocity.x);
    }
}

/*
 * Checks the player script in a freshly built street. Each test sends it example commands (move,
 * wait, send, touch, put) through the base class's Run, then reads the HUD objects, animator
 * triggers, audio sources and private fields those commands changed. Each test starts from the
 * state the base constructor sets up, so only its own command order matters. Waits must cover the
 * scene's timers before the next assertion, and a touch lands only while the touching collider or
 * object is active. Printed output is searched to count ad calls.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : StreetTest
{
    /// <summary>
    /// Counts literal occurrences of text in everything printed so far. Regex.Escape keeps the
    /// parentheses and dots in call strings from being read as pattern syntax, so "show(8)" matches
    /// only that exact text.
    /// </summary>
    int Count(string text) => Regex.Matches(printed.ToString(), Regex.Escape(text)).Count;

    [Fact]
    public void StartSetsTheHudRadarMarkersControlsAndAds()
    {
        // After the first frame MAX is on foot and unarmed: the hand icon, car icon and strike
        // button are shown, and the pistol icon and shoot button are hidden.
        Assert.True(Get("StateIconHand").activeSelf && Get("CarIcon").activeSelf && Get("Strike").activeSelf);
        Assert.False(Get("StateIconPistol").activeSelf || Get("Shoot").activeSelf);
        Assert.Equal("8", Max.bulletText.text);
        Assert.False(Max.bulletText.enabled);
        Assert.Equal("$ 0", Max.currentMoneyText.text);
        Assert.False(Get("Stars").activeSelf);
        // Two children under CarRadarPoint are the radar markers placed under the car's radar
        // point at start.
        Assert.Equal(2, Get("CarRadarPoint").transform.childCount);
        Assert.True(Get<Image>("PersonControl").enabled && Max.joystickScript.enabled);
        Assert.False(Get<Image>("CarControl").enabled || Max.joystickCarScript.enabled);
        // Each ad call must appear exactly once, so start must not repeat either call.
        Assert.Equal(1, Count("Appodeal.initialize(YOUR_APPODEAL_APP_KEY, 133)"));
        Assert.Equal(1, Count("Appodeal.show(8)"));
    }

    [Fact]
    public void ClockShowsGameTimeAndRunningSpendsEnergy()
    {
        // 61.5 seconds of game time shows as minutes:seconds, which gives 01:01.
        Run("wait 61.5");
        Assert.Equal("01:01", Max.currentTimeText.text);
        // Running for 2.6 s leaves energy between 0.08 and 0.11, and the run slider's fill trails
        // that value by 0.01 to three decimals.
        Run("move 1 0", "wait 2.6");
        Assert.InRange(Max.currentRunEnergy, 0.08f, 0.11f);
        Assert.Equal(Max.currentRunEnergy - 0.01f, Max.sliderRun.fillAmount, 3);
        // After the joystick animation stops, 2.6 s of rest brings energy to zero or below.
        Run("send MAX StartStopAnimation", "wait 2.6");
        Assert.True(Max.currentRunEnergy <= 0);
    }

    [Fact]
    public void RunningToFullEnergyStopsThePlayerToRest()
    {
        // 27 s of running fills the energy, so MAX is forced back to Idle with joystick speed 0.
        Run("move 1 0", "wait 27");
        Assert.Equal("Idle", LastTrigger("MAX"));
        Assert.Equal(0, Max.joystickScript.tmSpeed);
        // A new move during the rest is ignored and MAX stays Idle.
        Run("move 1 0");
        Assert.Equal("Idle", LastTrigger("MAX"));
        // Speed comes back in steps: 2 after 2.6 s, then 6 after a further 10 s.
        Run("wait 2.6");
        Assert.Equal(2, Max.joystickScript.tmSpeed);
        Run("wait 10");
        Assert.Equal(6, Max.joystickScript.tmSpeed);
    }

    [Fact]
    public void TheTimedAdShowsOnceAtEachTwoMinuteMark()
    {
        // At 121 s the timed ad has been shown once, and another 120 s adds exactly one more, so
        // it fires once per mark rather than on every frame past it.
        Run("wait 121");
        Assert.Equal(1, Count("Appodeal.show(129)"));
        Run("wait 120");
        Assert.Equal(2, Count("Appodeal.show(129)"));
    }

    [Fact]
    public void JoystickRunsWalksAndStops()
    {
        // Two run-strength moves in a row must give a single Run trigger in all of MAX's triggers.
        // A small deflection of 0.3, 0.2 switches to Walk.
        Run("move 1 0", "move 0.9 0.2");
        Assert.Single(Get<Animator>("MAX").triggers.FindAll(t => t == "Run"));
        Run("move 0.3 0.2");
        Assert.Equal("Walk", LastTrigger("MAX"));
        Run("send MAX StartStopAnimation");
        Assert.Equal("Idle", LastTrigger("MAX"));
        // With the pistol drawn, stopping sets Pistol only after a short delay, hence the 0.06 s
        // wait.
        Run("send MAX SetPistol", "send MAX StartStopAnimation", "wait 0.06");
        Assert.Equal("Pistol", LastTrigger("MAX"));
    }

    [Fact]
    public void JabOpensItsSphereAndThirdHitKillsThePedestrian()
    {
        // The jab's hit sphere is MAX's SphereCollider. It is still off 0.2 s into the jab and on
        // by 0.3 s, so touches only land in that window.
        SphereCollider jab = Get<SphereCollider>("MAX");
        Run("send MAX StartJabAnimation", "wait 0.2");
        Assert.False(jab.enabled);
        Run("wait 0.1", "touch Pedestrian MAX SphereCollider");
        Assert.True(jab.enabled);
        Assert.Equal("TakeJab", LastTrigger("Pedestrian"));
        // One jab takes the pedestrian's health to 65.
        Assert.Equal(65, Field<int>(Get<WalkinPersonScript>("Pedestrian"), "currentHealth"));
        // By 0.9 s the sphere is off again, and the harness refuses the touch with a message
        // instead of null.
        Run("wait 0.6");
        Assert.False(jab.enabled);
        Assert.Equal("not touched: MAX's SphereCollider is off", Program.Run("touch Pedestrian MAX SphereCollider"));
        // After a pause, two more jabs make three, which leaves the pedestrian Dead.
        Run("wait 1");
        Jab("Pedestrian");
        Jab("Pedestrian");
        Assert.Equal("Dead", LastTrigger("Pedestrian"));
    }

    [Fact]
    public void PistolShootsABulletAndAMagazineReloads()
    {
        Run("send MAX SetPistol");
        // Drawing the pistol swaps the HUD: the pistol icon, shoot button and shoot joystick come
        // on, and the hand, car icon, move joystick and radar car camera go off.
        Assert.True(Get("StateIconPistol").activeSelf && Get("Shoot").activeSelf && Max.joystickShootScript.enabled);
        Assert.False(Get("StateIconHand").activeSelf || Get("CarIcon").activeSelf || Max.joystickScript.enabled);
        Assert.False(Get("RadarCarCamera").activeSelf);
        // A shot shows the bullet and plays audio source 0. After 0.3 s the bullet is hidden and
        // the count has dropped from 8 to 7.
        Run("send MAX ShootPistol");
        Assert.True(Max.bullet.activeSelf && Audio("MAX", 0).isPlaying);
        Run("wait 0.3");
        Assert.False(Max.bullet.activeSelf);
        Assert.Equal("7", Max.bulletText.text);
        // A hidden magazine pickup can't be touched, so the count stays 7.
        Assert.Equal("not touched: BulletMag is hidden", Program.Run("touch MAX BulletMag"));
        Assert.Equal("7", Max.bulletText.text);
        // A second SetPistol toggles back to hand mode.
        Run("send MAX SetPistol");
        Assert.True(Get("StateIconHand").activeSelf && Get("RadarCarCamera").activeSelf && Max.joystickScript.enabled);
    }

    [Fact]
    public void AnEmptyGunOnlyClicks()
    {
        Run("send MAX SetPistol");
        // Eight shots spaced 0.4 s apart empty the magazine of 8.
        for (int i = 0; i < 8; i++)
        {
            Run("send MAX ShootPistol", "wait 0.4");
        }
        // Stopping source 0 first ensures any isPlaying after the next shot comes from that shot.
        Audio("MAX", 0).Stop();
        // With no bullets left there is no bullet and no shot sound. Source 3 plays instead and
        // the count stays 0.
        Run("send MAX ShootPistol");
        Assert.False(Audio("MAX", 0).isPlaying || Max.bullet.activeSelf);
        Assert.True(Audio("MAX", 3).isPlaying);
        Assert.Equal("0", Max.bulletText.text);
    }

    [Fact]
    public void JabBulletAndCarEachHurtAndBelowZeroTheStreetIsBuiltAgain()
    {
        Vector3 at = Get("Pedestrian").transform.position;
        // MAX is placed 1.5 units along x from the pedestrian. After 1.3 s, the pedestrian's
        // sphere touching him fires TakeJab, plays blood and takes the health slider from 1.0 to
        // 0.9.
        Run($"put MAX {at.x + 1.5f} 0 {at.z}", "wait 1.3", "touch MAX Pedestrian SphereCollider", "wait 0.1");
        Assert.Equal("TakeJab", LastTrigger("MAX"));
        Assert.True(Get<ParticleSystem>("Blood").isPlaying);
        Assert.Equal(0.9f, Max.healthSlider.value, 3);
        // Each further hurt also takes 0.1: a police bullet gives 0.8 and a car accident 0.7.
        Run("put MAX 0 0 0");
        LaunchOfficers();
        ShotByPolice1();
        Assert.Equal(0.8f, Max.healthSlider.value, 3);
        // A car accident makes MAX Slip and disables the move joystick for under 2 s.
        Run("send MAX AccidentByCar");
        Assert.Equal("Slip", LastTrigger("MAX"));
        Assert.False(Max.joystickScript.enabled);
        Run("wait 2");
        Assert.True(Max.joystickScript.enabled);
        Assert.Equal(0.7f, Max.healthSlider.value, 3);
        // Seven more 0.1 hits take the slider from 0.7 to about zero, which kills MAX.
        for (int i = 0; i < 7; i++)
        {
            ShotByPolice1();
        }
        Assert.Equal("Dead", LastTrigger("MAX"));
        // The dead MAX is kept so the test can see it destroyed after 3.5 s: a destroyed Unity
        // object converts to false. The scene loader then rebuilds the street at full health.
        GameObject dead = Get("MAX");
        Run("wait 3.5");
        Assert.False(dead);
        Assert.Equal(1f, Max.healthSlider.value);
    }

    /// <summary>Once MAX can be hurt again, Police1's next bullet in flight touches him.</summary>
    void ShotByPolice1()
    {
        // Polls in 0.02 s steps until Police1's bullet is active in the hierarchy and MAX's
        // isByDamage flag is clear, so each call counts as one hit.
        while (!Get("Police1Bullet").activeInHierarchy || Field<bool>(Max, "isByDamage"))
        {
            Run("wait 0.02");
        }
        Run("touch MAX Police1Bullet");
    }

    [Fact]
    public void SitInCarTakesTheCarOverAndAgainLeavesIt()
    {
        // Touching Car1's capsule records it as the car MAX will take, and SitInCar then runs him
        // there with the NavMeshAgent.
        Run("touch Car1 MAX CapsuleCollider");
        Assert.Equal(Get("Car1"), Max._CarGangedNav);
        Run("send MAX SitInCar", "wait 0.5");
        Assert.Equal("Run", LastTrigger("MAX"));
        Assert.True(Get<NavMeshAgent>("MAX").enabled);
        // Within 9 s the driver is pulled out and the parked car, driver and DriverDrive are
        // hidden. Car controls and the static car flag come on, the car is marked taken and the
        // second star turns yellow.
        Run("wait 9");
        Assert.Equal("PullOutCar", LastTrigger("DriverDrive"));
        Assert.False(Get("Car1").activeSelf || Get("Driver").activeSelf || Get("DriverDrive").activeSelf);
        Assert.True(Get<Image>("CarControl").enabled && Max.joystickCarScript.enabled && PlayerScript._IsCarControll);
        Assert.True(Get<CarScript>("Car1")._IsBeenGengedBefore);
        Assert.True(Yellow("Star2"));
        // Moving the driven car carries the camera token with it after one frame.
        Run("put Car1Drive 40 0 40", "wait 0.02");
        Assert.Equal(new Vector3(40, 0, 40), Get("CameraToken").transform.position);
        // Source 5 is stopped so the check below sees the sound played by leaving.
        Audio("MAX", 5).Stop();
        // Leaving puts Car1 where the driven car stood, hides the driving copy and sets MAX 2
        // units toward -x, at 38, 0, 40.
        Run("send MAX SitInCar");
        Assert.Equal(new Vector3(40, 0, 40), Get("Car1").transform.position);
        Assert.True(Get("Car1").activeSelf && Get<Image>("PersonControl").enabled && Audio("MAX", 5).isPlaying);
        Assert.False(Get("Car1Drive").activeSelf);
        Assert.Equal(new Vector3(38, 0, 40), Get("MAX").transform.position);
    }

    [Fact]
    public void PedalsSetTheDrivenCarsDrag()
    {
        // Pedal down sets the driven car's drag to 0.00001 and pedal up sets it to 0.1. The show
        // command prints the drag in the invariant culture set by the base constructor.
        Run("touch Car1 MAX CapsuleCollider", "send MAX StartDrive");
        Assert.Equal(0.00001f, Get<Rigidbody>("Car1Drive").drag);
        Assert.Contains("Rigidbody drag=0.00001 ", Program.Run("show Car1Drive"));
        Run("send MAX StopDrive");
        Assert.Equal(0.1f, Get<Rigidbody>("Car1Drive").drag);
    }

    [Fact]
    public void ACatchGivesTwoStarsThenShootingZoneAndADeadOfficerThreeStarsAndMorePolice()
    {
        Run("send MAX SetPistol");
        // A pistol hit on the pedestrian raises two stars. After 3 s, source 1 plays, car and
        // pedestrian are in a shooting zone, and PoliceCar2 is still hidden.
        Shoot("Pedestrian");
        Assert.True(Yellow("Star1") && Yellow("Star2") && !Yellow("Star3"));
        Run("wait 3");
        Assert.True(Audio("MAX", 1).isPlaying);
        Assert.True(Get<CarScript>("Car1").isInShootingZone && Get<WalkinPersonScript>("Pedestrian").isInShootingZone);
        Assert.False(Get("PoliceCar2").activeSelf);
        Run("wait 1");
        // Killing Police1 brings the third star within 5.3 s, switches playback from source 1 to
        // source 2, and activates PoliceCar2 in a shooting zone.
        Shoot("Police1");
        Run("wait 5.3");
        Assert.True(Yellow("Star3"));
        Assert.True(Audio("MAX", 2).isPlaying && !Audio("MAX", 1).isPlaying);
        Assert.True(Get("PoliceCar2").activeSelf && Get<CarScript>("PoliceCar2").isInShootingZone);
    }

    [Fact]
    public void PreviewCharacterWalksWithPistolAndItsPlayerScriptIsOff()
    {
        // The preview copy animates only through its Animator; its Animation and PlayerScript are
        // off, and it ends on WalkPistol.
        Assert.True(Get<Animator>("Preview").enabled);
        Assert.False(Get<Animation>("Preview").enabled || Get<PlayerScript>("Preview").enabled);
        Assert.Equal("WalkPistol", LastTrigger("Preview"));
    }

    [Fact]
    public void ButtonsToggleTrafficQuitAddMoneyAndStopAlarms()
    {
        // Each SwithCars call toggles the traffic group.
        Run("send MAX SwithCars");
        Assert.False(Get("Traffic").activeSelf);
        Run("send MAX SwithCars");
        Assert.True(Get("Traffic").activeSelf);
        bool quit = false;
        System.Action onQuit = () => quit = true;
        // The handler records that quitting was raised and is removed right after ExitApp so it
        // can't outlive this test.
        Application.quitting += onQuit;
        Run("send MAX ExitApp");
        Application.quitting -= onQuit;
        Assert.True(quit);
        Run("send MAX UpdateTextMoney 5");
        Assert.Equal("$ 5", Max.currentMoneyText.text);
        // Both sources are started by hand so StopAllAudio has something to stop.
        Audio("MAX", 1).Play();
        Audio("MAX", 2).Play();
        Run("send MAX StopAllAudio");
        Assert.False(Audio("MAX", 1).isPlaying || Audio("MAX", 2).isPlaying);
    }
}

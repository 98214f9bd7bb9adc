using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds a fresh street as the example does and drives it with the example's own commands. The
/// scripts' statics outlive a scene, as in Unity, so each test starts them as a new game would.
/// </summary>
public abstract class StreetTest : IDisposable
{
    /// <summary>What the scene printed: the ad stand-in's calls.</summary>
    protected readonly StringWriter printed = new StringWriter();

    protected StreetTest()
    {
        Console.SetOut(printed);
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        SceneManager.sceneLoader = index => Street.Build();
        Engine.Clear();
        Engine.errors.Clear();
        PlayerScript._IsWithPistol = PlayerScript._IsCarControll = false;
        PoliceWalkScript._IsStartCatch = PoliceWalkScript._IsPoliceLaunchedFromCar = false;
        ZoneEnterScript._ZonePlayerCurrentNumber = 0;
        CameraCarTokenScript.tokenTransform = null;
        Street.Build();
        Engine.Frame();
    }

    public void Dispose() => Assert.Empty(Engine.errors);

    /// <summary>Runs example commands, one a line; each must be taken without a word back.</summary>
    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Assert.Null(Program.Run(line));
        }
    }

    protected static GameObject Get(string name) => Street.Named(name);

    protected static T Get<T>(string name) => Street.Named(name).GetComponent<T>();

    /// <summary>A script's private field, as the example's show prints it.</summary>
    protected static T Field<T>(object script, string name) =>
        (T)script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(script);

    protected static string LastTrigger(string name) => Get<Animator>(name).triggers[^1];

    protected static AudioSource Audio(string name, int index) => Get(name).GetComponents<AudioSource>()[index];

    protected static PlayerScript Max => Get<PlayerScript>("MAX");

    protected static bool Yellow(string name) => Get<Image>(name).color.Equals(Color.yellow);

    /// <summary>MAX jabs, and his sphere, once open, touches the target.</summary>
    protected static void Jab(string target) => Run("send MAX StartJabAnimation", "wait 0.3", "touch " + target + " MAX SphereCollider", "wait 1.4");

    /// <summary>MAX, pistol out, shoots, and the bullet in flight touches the target.</summary>
    protected static void Shoot(string target) => Run("send MAX ShootPistol", "touch " + target + " Bullet", "wait 0.3");

    /// <summary>MAX walks to Car1, drags its driver out and drives it.</summary>
    protected static void TakeOverCar1() => Run("touch Car1 MAX CapsuleCollider", "send MAX SitInCar", "wait 8");

    /// <summary>The police car stops 30 units from MAX in a shooting zone and lets its officers out.</summary>
    protected static void LaunchOfficers()
    {
        Run("put PoliceCar 0 0 -30");
        Get<CarScript>("PoliceCar").isInShootingZone = true;
        Run("wait 2");
    }
}

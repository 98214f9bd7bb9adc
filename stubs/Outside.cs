// Stand-ins for the outside code the scripts name: the Standard Assets CarController, the Easy
// Touch Controls ETCJoystick and ETCTouchPad, and the Appodeal ad SDK (which only prints each call).
// The namespaces that are named but whose members are not used hold one internal placeholder
// each, so that `using` finds them.
using System;
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    /// <summary>The drivable car's controller; here a marker that CarScript finds beside a takeable car.</summary>
    public class CarController : MonoBehaviour
    {
    }
}

/// <summary>The on-screen joystick: the values the scripts set on it.</summary>
public class ETCJoystick : MonoBehaviour
{
    public bool activated;
    public float tmSpeed;
    public float followDistance;
    public float followHeight;
    public bool enableWallDetection;
}

public class ETCTouchPad : MonoBehaviour
{
}

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public static void initialize(string appKey, int adTypes) => Console.WriteLine("Appodeal.initialize(" + appKey + ", " + adTypes + ")");

        public static void show(int adTypes) => Console.WriteLine("Appodeal.show(" + adTypes + ")");
    }
}

namespace UnityEngine.Assertions
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.Networking
{
    internal static class Placeholder
    {
    }
}

namespace Assets.Joystick.Scripts
{
    internal static class Placeholder
    {
    }
}

namespace Assets.JoyButton.Scripts
{
    internal static class Placeholder
    {
    }
}

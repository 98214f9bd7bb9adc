using UnityEngine;
using Xunit;

public class DoorTests : StreetTest
{
    [Fact]
    public void OpenAndCloseSwingTheDoorAndFlipTheFlagWhenDone()
    {
        Transform door = Get("Door").transform;
        Run("send Door OpenDoor");
        Assert.False(DoorOpenCloseScript.doorStatus);
        Run("wait 2");
        Assert.Equal(0f, Quaternion.Angle(door.localRotation, Quaternion.Euler(270, 0, 60)));
        Assert.True(DoorOpenCloseScript.doorStatus);
        Run("send Door CloseDoor", "wait 2");
        Assert.Equal(0f, Quaternion.Angle(door.localRotation, Quaternion.Euler(270, 0, 0)));
        Assert.False(DoorOpenCloseScript.doorStatus);
    }
}

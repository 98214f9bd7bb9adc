/*
 * Checks the world around the player in a fresh street: zones that switch groups of cars,
 * pedestrians and police on entry and exit, radar markers, the door, and saving and loading games.
 * Tests set public statics and fields directly before sending commands. They rely on the base
 * constructor to reset the player's zone number between tests.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class WorldTests : StreetTest
{
    static ZoneEnterScript Zone => Get<ZoneEnterScript>("Zone");

    [Fact]
    public void EnteringAZoneSwitchesItsListOnAndLeavingSwitchesItOff()
    {
        // Traffic is switched off first to show that entering turns it back on. Zone 1 then
        // becomes the player's current zone and matches Car1's and the pedestrian's numbers.
        Run("send MAX SwithCars", "touch Zone MAX");
        Assert.True(Get("Traffic").activeSelf);
        Assert.Equal((1, 1, 1), (ZoneEnterScript._ZonePlayerCurrentNumber, Get<CarScript>("Car1")._ZoneNumber, Get<WalkinPersonScript>("Pedestrian")._ZoneNumber));
        // The police car zone stays closed before any shooting.
        Assert.False(Get("PoliceCarZone").activeSelf);
        // Leaving hides Car1Group and stops source 1, while PoliceCar and Pedestrian stay active.
        Audio("MAX", 1).Play();
        Run("leave Zone MAX");
        Assert.False(Get("Car1Group").activeSelf || Audio("MAX", 1).isPlaying);
        Assert.True(Get("PoliceCar").activeSelf && Get("Pedestrian").activeSelf);
    }

    [Fact]
    public void PoliceZonesOpenOnlyOnceShootingBeganAndTakenCarsStay()
    {
        // Once shooting has begun, entering opens the police car zone. Because Car1 was already
        // taken, leaving keeps Car1Group active.
        PoliceWalkScript._IsStartShootingTrigger = true;
        Get<CarScript>("Car1")._IsBeenGengedBefore = true;
        Run("touch Zone MAX");
        Assert.True(Get("PoliceCarZone").activeSelf);
        Run("leave Zone MAX");
        Assert.False(Get("PoliceCarZone").activeSelf);
        Assert.True(Get("Car1Group").activeSelf);
    }

    [Fact]
    public void AZoneForLeavingSwapsEnterAndLeave()
    {
        // With this flag off, touch and leave swap roles: touching keeps the number at 0, leaving
        // sets it to 1, and a later touch switches the group off.
        Zone._isForEnterSwitchOn = false;
        Run("touch Zone MAX");
        Assert.Equal(0, ZoneEnterScript._ZonePlayerCurrentNumber);
        Run("leave Zone MAX");
        Assert.Equal(1, ZoneEnterScript._ZonePlayerCurrentNumber);
        Run("touch Zone MAX");
        Assert.False(Get("Car1Group").activeSelf);
    }

    [Fact]
    public void RadarMarkersFollowTheirObjectsFromTheRadar()
    {
        // Seen from 3, 0, -4, the radar marker sits 4 units from MAX toward CarRadarPoint, and the
        // car radar's marker is at the same point.
        Run("touch Car1 MAX CapsuleCollider", "wait 0.6", "put MAX 3 0 -4", "wait 0.02");
        Vector3 toPoint = (Get("CarRadarPoint").transform.position - new Vector3(3, 0, -4)).normalized * 4;
        GameObject marker = Field<List<GameObject>>(Get<RadarScript>("Radar"), "borderObjects")[0];
        GameObject carMarker = Field<List<GameObject>>(Get<RadarCarScript>("MAX"), "borderObjects")[0];
        Assert.Equal(Get("CarRadarPoint").transform, marker.transform.parent);
        Assert.Equal(0, Vector3.Distance(new Vector3(3, 0, -4) + toPoint, marker.transform.position), 3);
        Assert.Equal(0, Vector3.Distance(marker.transform.position, carMarker.transform.position), 3);
        Assert.Equal((8, 9), (marker.layer, carMarker.layer));
        // With _IsShown off, the car marker stops following, so after MAX moves it no longer
        // matches the radar marker.
        Get<RadarCarScript>("MAX")._IsShown = false;
        Run("put MAX 0 0 0", "wait 0.02");
        Assert.NotEqual(marker.transform.position, carMarker.transform.position);
        // The camera z comes from a 1280 by 720 screen: 1280/720*10-10 is about 7.78, times 16.35
        // is about 127.16, so 98-127.16 gives about -29.16.
        Assert.Equal(98 - (1280f / 720 * 10 - 10) * 16.35f, Get("RadarCarCamera").transform.localPosition.z, 3);
    }

    [Fact]
    public void OpenAndCloseSwingTheDoorAndFlipTheFlagWhenDone()
    {
        Transform door = Get("Door").transform;
        // The door turns to a z angle of 60 over 2 s and sets doorStatus only once it arrives;
        // closing returns to 0 and clears it.
        Run("send Door OpenDoor");
        Assert.False(DoorOpenCloseScript.doorStatus);
        Run("wait 2");
        Assert.Equal(0f, Quaternion.Angle(door.localRotation, Quaternion.Euler(270, 0, 60)));
        Assert.True(DoorOpenCloseScript.doorStatus);
        Run("send Door CloseDoor", "wait 2");
        Assert.Equal(0f, Quaternion.Angle(door.localRotation, Quaternion.Euler(270, 0, 0)));
        Assert.False(DoorOpenCloseScript.doorStatus);
        // Closing 0.1 s into an opening still ends fully closed with the flag false.
        Run("send Door OpenDoor", "wait 0.1", "send Door CloseDoor", "wait 2");
        Assert.Equal(0f, Quaternion.Angle(door.localRotation, Quaternion.Euler(270, 0, 0)));
        Assert.False(DoorOpenCloseScript.doorStatus);
    }

    [Fact]
    public void SaveWritesTheGamesAndLoadReadsThemBackButKeepsThemWithoutAFile()
    {
        // A new temp folder gives Save an empty path to write the .gd file into.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        SaveLoad.savedGames = new List<Character> { new Character { name = "MAX", _x = 1.5f, _health = 70, IsGirlSaved = true } };
        Run("send SaveLoad Save");
        Assert.True(File.Exists(Application.persistentDataPath + "/savedGamesZalbeRex.gd"));
        // Emptying the list shows that Load reads the file back; _cameraSensX comes back as 4
        // although it was never set.
        SaveLoad.savedGames = new List<Character>();
        Run("send SaveLoad Load");
        Character loaded = Assert.Single(SaveLoad.savedGames);
        Assert.Equal(("MAX", 1.5f, 70, true, 4f), (loaded.name, loaded._x, loaded._health, loaded.IsGirlSaved, loaded._cameraSensX));
        // In another empty folder Load finds no file and leaves the same list object in place.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        List<Character> kept = SaveLoad.savedGames;
        Run("send SaveLoad Load");
        Assert.Same(kept, SaveLoad.savedGames);
    }
}

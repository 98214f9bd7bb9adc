/*
 * Serializable save record for one character: position as x, y and z, rotation as four quaternion
 * components, camera sensitivity, health, level, kill targets, quest progress flags, weapon
 * ownership with ammunition, and an active flag.
 */
using UnityEngine;
using System;

[Serializable]
public class Character
{
    public string name;
    public string namePrefab;
    public float _x;
    public float _y;
    public float _z;

    /// <summary>
    /// These defaults of 4 and 2 apply whenever a record is created without loaded values.
    /// </summary>
    public float _cameraSensX = 4;
    public float _cameraSensY = 2;

    public float _xRot;
    public float _yRot;
    public float _zRot;
    public float _wRot;

    public int _health;
    public int _fireCount;
    public int _levelNumber;

    public int _needKillZombie;
    public int _needKillGoblin;
    public int _needKillThroll;
    public bool _isGameOver;

    public bool IsMedTaken;
    public bool IsBatTaken;
    public bool IsZombieEatKilled;
    public bool IsZombieKilled;
    public bool IsHouseFind;
    public bool IsFlareGunTaken;
    public bool IsFlareGunAmunitionTaken;
    public bool IsGirlSaved;
    public bool IsMashineGunTaken;
    public bool IsAsylumFind;
    public bool IsFuilTaken;
    public bool IsFuil2Taken;
    public bool IsAsylumReturned;

    public bool IsMed2Find;
    public bool IsAsylum2Returned;
    public bool IsZombie2Killed;

    public bool IsInHouseGTA;
    public bool IsInHouse2GTA;
    public bool IsInHouse3GTA;

    public int currentWeapon;
    public int weapon1Have;
    public int weapon2Have;
    public int weapon3Have;
    public int weapon2Bullets;
    public int weapon3Bullets;

    public bool _isActive;
}

/*
 * Empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class GameControllerScript : MonoBehaviour
{
    void Start()
    {
 
    }
    void Update()
    {
    
    }

}

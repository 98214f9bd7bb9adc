using UnityEngine;

/// <summary>
/// On the drivable car: its door, shown while the player gets in.
/// </summary>
public class CarPlayerScript : MonoBehaviour
{
    public GameObject door;
}

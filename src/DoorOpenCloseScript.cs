/*
 * Swings a door between open and closed around its local z axis, using a coroutine that slerps
 * toward the target rotation each frame. Each open or close call stops any swing still running
 * first. The static flags are shared by every door, so the door moved last sets them.
 */
using UnityEngine;
using System.Collections;

public class DoorOpenCloseScript : MonoBehaviour {

    public static bool doorStatus;
    /// <summary>
    /// Has no initializer, so the closed position is z = 0.
    /// </summary>
    private float doorCloseAngle;
    private float doorOpenAngle = 60.0f;
    private float doorAnimSpeed = 6.0f;

    public static bool isOpenning = true;

    void Update () {
	
	}

    public void OpenDoor()
    {
        isOpenning = true;
        doorStatus = false;
        StopAllCoroutines();
        StartCoroutine( moveDoor(Quaternion.Euler(270, 0, doorOpenAngle)));
    }

    public void CloseDoor()
    {
        isOpenning = false;
        doorStatus = true;
        StopAllCoroutines();
        StartCoroutine(moveDoor(Quaternion.Euler(270, 0, doorCloseAngle)));
    }

    public IEnumerator moveDoor(Quaternion dest)
    {
        isOpenning = !doorStatus;
        while (Quaternion.Angle(transform.localRotation, dest) > 0.0f)

        {

            transform.localRotation = Quaternion.Slerp(transform.localRotation, dest, Time.deltaTime * doorAnimSpeed);
            yield return null;
        }
        doorStatus = !doorStatus;
        yield return null;
    }
}

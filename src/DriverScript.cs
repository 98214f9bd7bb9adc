/*
 * Plays a driver's Drive animation on wake. DragFronCar starts the pull-out animation and, 0.7 s
 * later, throws the body off with an impulse of 700 opposite to its right direction.
 */
using UnityEngine;
using System.Collections;
using Assets.Joystick.Scripts;
using UnityStandardAssets.Vehicles.Car;

public class DriverScript : MonoBehaviour
{
    private Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
        if (anim)
        {
            anim.SetTrigger("Drive");
        }
    }


    public void DragFronCar()
    {
        anim.SetTrigger("PullOutCar");
        StartCoroutine(flyFromDoor());
    }

    public IEnumerator flyFromDoor()
    {
        yield return new WaitForSeconds(0.7f);
        GetComponent<Rigidbody>().AddForce(transform.right * -700, ForceMode.Impulse);
        yield return null;
    }
}

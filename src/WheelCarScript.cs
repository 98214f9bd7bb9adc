/*
 * Spins a wheel about its local x axis at _Speed degrees per second and steers it to fixed yaw
 * angles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WheelCarScript : MonoBehaviour {

	public bool _IsFrontWheel;
	public float _Speed = 1000f;

	// Update is called once per frame
	void Update () {

		transform.Rotate (_Speed * Time.deltaTime, 0, 0);
	}

	/// <summary>
	/// Direction 1 sets -25°, 2 sets +25°, and 0 straightens after 0.5 s; other values are ignored.
	/// </summary>
	public void TurnLeftRightWheel(int direction) {
		if (direction == 0) {
			StartCoroutine (TurnWheels ());
		} else if (direction == 1) {
			transform.localRotation = Quaternion.Euler (0, -25, 0);
		} else if (direction == 2) {
			transform.localRotation = Quaternion.Euler (0, 25, 0);
		}
	}

	public IEnumerator TurnWheels() {
		yield return new WaitForSeconds (0.5f);
		transform.localRotation = Quaternion.Euler (0, 0, 0);

	}
}

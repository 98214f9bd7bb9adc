/*
 * Keeps a radar marker for each entry of the shared trackedObjects list. createRadarObjects
 * destroys the previous markers and spawns one prefab per tracked object, parented to it. Update
 * moves each marker to switchDistance from this object, toward its tracked parent.
 */
using System.Collections.Generic;
using UnityEngine;


public class RadarScript : MonoBehaviour {

	public GameObject radarPrefab;
	public float switchDistance;
	public Transform helpTransform;
	private List<GameObject> radarObjects = new List<GameObject>();
	public static List<GameObject> trackedObjects = new List<GameObject>();

	private  List<GameObject> borderObjects  = new List<GameObject>();
	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {

		if (trackedObjects.Count == 0) {return;}

		for (int i = 0; i < borderObjects.Count; i++) {
			// Destroyed markers compare as false in Unity and are skipped.
			if (!borderObjects[i]) {continue;}
			helpTransform.LookAt(borderObjects[i].transform.parent);
			borderObjects[i].transform.position = transform.position + switchDistance * helpTransform.forward;
			// Each marker lies flat and is rolled by minus this object's yaw.
			borderObjects[i].transform.rotation = Quaternion.Euler (90, 0, -transform.rotation.eulerAngles.y);
			borderObjects[i].layer = LayerMask.NameToLayer("Radar");
		}
	}

	public void createRadarObjects() {
        //удаляет все точки
		for (int i = 0; i < borderObjects.Count; i++) {
			Destroy (borderObjects [i]);
		}
		borderObjects.Clear();



		foreach (GameObject obj in trackedObjects) {
			if (obj != null) {
				GameObject newObj = Instantiate (radarPrefab, obj.transform.position, Quaternion.Euler (90, 0, 0)) as GameObject;
				newObj.transform.parent = obj.transform;
				borderObjects.Add (newObj);
				radarObjects.Add (newObj);
			}
		}

	}

}

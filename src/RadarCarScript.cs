/*
 * Shows markers for the shared trackedObjects list on a radar. createRadarObjects destroys old
 * markers and spawns one prefab instance parented to each tracked object. While _IsShown is set,
 * Update pins each marker at switchDistance from this object, in the direction of its tracked
 * parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class RadarCarScript : MonoBehaviour {

	public GameObject radarPrefab;
	public float switchDistance;
	public Transform helpTransform;
	private List<GameObject> radarObjects = new List<GameObject>();
	public static List<GameObject> trackedObjects = new List<GameObject>();

	public bool _IsShown = false;
	public GameObject cameraRadar;

	private  List<GameObject> borderObjects  = new List<GameObject>();
	private float multy = 98f;
	private float resol;
	public bool _IsHaveBottomBanner;

	void Start () {
		if (_IsHaveBottomBanner) {
			multy = 32f;
		}


		// resol is the aspect ratio times 10; for 16:9 it is about 17.78, so multy drops by about
		// 127 from 98, or from 32 with a bottom banner, and sets the radar camera's local z.
		resol = (float)Screen.width / Screen.height * 10f;
		multy = multy - (resol - 10f) * 16.35f;

		cameraRadar.transform.localPosition = new Vector3 (cameraRadar.transform.localPosition.x, cameraRadar.transform.localPosition.y, multy);
	}
	void Update () {
		if (!_IsShown) {
			return;
		}


		if (trackedObjects.Count == 0) {return;}

		for (int i = 0; i < borderObjects.Count; i++) {
			// Destroyed markers compare as false in Unity and are skipped.
			if (!borderObjects[i]) {continue;}
			helpTransform.LookAt(borderObjects[i].transform.parent);
			borderObjects[i].transform.position = transform.position + switchDistance * helpTransform.forward;
			borderObjects[i].layer = LayerMask.NameToLayer("RadarCar");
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

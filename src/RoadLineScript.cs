/*
 * Holds a main-road flag and a direction number; no behaviour.
 */
using UnityEngine;


public class RoadLineScript : MonoBehaviour {

	public bool _IsMainRoad;
	public int _DirectionMoving;

}

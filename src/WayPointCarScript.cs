using UnityEngine;

public class WayPointCarScript : MonoBehaviour {

	public int numberInWay;
	public bool _IsLowSpeedBeforeAction;//замедление при  повороте
	public bool _IsUpSpeed;//ускорение автомобиля
	public int _TurnDirection;
	public bool _IsOnCross;//на перекрестке или нет
}

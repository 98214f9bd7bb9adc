using UnityEngine;

public class ZoneEnterScript : MonoBehaviour {



	public GameObject[] _list;
	private bool isInside;

	public int _zoneNumber;

	public bool _isForEnterSwitchOn = true;

	public static int _ZonePlayerCurrentNumber = 0;

	private void SwitchOn(Collider other) {

		if (isInside == false && other.gameObject.tag == "Player") {
			for (int i = 0; i < _list.GetLength (0); i++) {
				//Условие - если у элемента массива тег PoliceCarZone
				if (_list [i].tag == "PoliceCarZone") 
				{
					//проверка было ли нападение на машину
					if (PoliceWalkScript._IsStartShootingTrigger) {
						_list [i].SetActive (true);
					}
				} 
				else 
				{
					_list [i].SetActive (true);

					//Цикл
					for (int x = 0; x < _list [i].transform.childCount; x++) {
						_list [i].transform.GetChild (x).gameObject.SetActive (true);
					}

					//Создание массива машин, в том числе полицейских
					CarScript[] cars = _list [i].GetComponentsInChildren<CarScript> ();

					//если созданный массив машин не пустой
					if (cars != null) {
						//Запускаем новый цикл, пробегая переменна и указывая каждую машину
						foreach (CarScript carScript in cars) {
							//То даем переменной коллайдера массива машин значение зоны
							carScript._ZoneNumber = _zoneNumber;
						}
					}

					//то же, только NPC
					WalkinPersonScript[] person = _list [i].GetComponentsInChildren<WalkinPersonScript> ();

					if (cars != null) {
						foreach (WalkinPersonScript personScript in person) {
							personScript._ZoneNumber = _zoneNumber;
						}
					}
				}
			}
			isInside = true;

			_ZonePlayerCurrentNumber = _zoneNumber;


		}
	}

	private void SwitchOff(Collider other) {
		if (isInside && other.gameObject.tag == "Player") {
			for (int i = 0; i < _list.GetLength (0); i++) {
				//Создание массива машин, в том числе полицейских
				CarScript[] cars = _list [i].GetComponentsInChildren<CarScript> ();
				
				//если созданный массив машин не пустой и количество элементов массива больше 0
				if (cars != null && cars.GetLength (0) > 0) {
					//Запускаем новый цикл, пробегая переменна и указывая каждую машину
					foreach (CarScript carScript in cars) {
						//условие - если коллайдер машины не полицейский и не был взорван ранее
						if (!carScript._IsPoliceCar && !carScript._IsBeenGengedBefore) {
							//если можно взорвать
							if (carScript._CanBeGanged)
							{
								//Выкл.
								carScript.gameObject.transform.parent.gameObject.SetActive (false);
							}
							else
							{
								//Выкл.
								carScript.gameObject.SetActive (false);
							}

						}
					}
				} else {
					_list [i].SetActive (false);
				}
			}
			isInside = false;

			GameObject.Find("MAX").GetComponent<PlayerScript>().StopAllAudio ();

		}
	}

	private void OnTriggerEnter(Collider other) {
		if (_isForEnterSwitchOn) {
			SwitchOn (other);
		} else {
			SwitchOff (other);
		}
	}

	private void OnTriggerExit(Collider other) {
		if (_isForEnterSwitchOn) {
			SwitchOff (other);
		} else {
			SwitchOn (other);
		}
	}

}

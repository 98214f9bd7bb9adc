/*
 * Drives a police NPC that chases the object named MAX on the navmesh, stops to fire a single
 * reusable bullet when within 25 units, and dies from any trigger tagged BulletPlayer. Update
 * repaths every 0.1 s and checks range every 0.2 s. SetWalking and the SetShoot coroutine flip
 * isWalk, isReadyShoot and isShooting, so each animation trigger fires once per state change.
 * TakeDead shows an optional magazine, raises the shared shooting flag, then resets state and
 * deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoliceWalkScript : MonoBehaviour {

	//Анимация
	Animator anim;

	/// <summary>
	/// Static and shared by every instance; set 5 s into any officer's death, and ZoneEnterScript
	/// reads it before switching on PoliceCarZone objects.
	/// </summary>
	public static bool _IsStartShootingTrigger = false;

	//Навигация
	NavMeshAgent nav;
	Transform destinationPlayer;

	//Состояния
	private bool isWalk;
	private bool isReadyShoot;
	private bool isShooting;

	//Коллайдер
	BoxCollider bodyBoxCollider;
	private int currentHealth = 100;
	public bool isDead;

	//Пистолет
	public GameObject pistol;
	public GameObject bullet;
	public GameObject bulletPosition;

	public static bool _IsStartCatch = false;
	public static bool _IsPoliceLaunchedFromCar = false;

	private AudioSource shootAudio;
	/// <summary>
	/// When positive, the magazine object is hidden at start, shown on death, and the reset after
	/// death waits 25 s longer.
	/// </summary>
	public int bulletsMagCount;
	public GameObject bulletMag;

	// Use this for initialization
	void Start () {
		
		//Аниматор (анимации)
		anim = GetComponent<Animator> ();
		//Трансформация MAX'а
		destinationPlayer = GameObject.Find ("MAX").transform;
		//Навигационный агент
		nav = GetComponent<NavMeshAgent> ();

		if (bulletMag != null && bulletsMagCount > 0) {
			bulletMag.SetActive (false);
		}

		//Получение компонета с боксовым коллайдером
		bodyBoxCollider = GetComponent<BoxCollider>();
		//Делаем компонет коллайдера активным
		bodyBoxCollider.enabled = true;

		//Отключение пули в начале игры
		bullet.SetActive(false);

		//Получение компонента с аудио
		shootAudio = GetComponents<AudioSource>()[0];

		//Запуск метода SetWalking()
		SetWalking ();

	}

	private float time;
	private float time1;
	private float distance;


	// Update is called once per frame
	void Update () {

		if (!isDead && !isReadyShoot) {
			if (time + 0.1f < Time.time) {

				nav.enabled = true;
				//Каждый тик таймера приравнивать точку назначения к транформации MAX'а
				nav.destination = destinationPlayer.position;
				time = Time.time;
			}
		}

		if (!isDead && !isShooting) {
			if (time1 + 0.2f < Time.time) {
				time1 = Time.time;

				//Дистанция до игрока
				distance = Vector3.Distance (transform.position, destinationPlayer.position);

				// Within 25 units the agent halts and starts a shot; isReadyShoot stops repathing
				// until SetWalking clears it once the player is 25 or more away.
				if (distance < 25) {
					nav.Stop ();
					StartCoroutine (SetShoot ());
					transform.LookAt (destinationPlayer);
					isReadyShoot = true;
					isWalk = false;
				} else {
					SetWalking ();
				}

			}
		}
		
	}

	//Перемещение
	public void SetWalking() {
		
		// The isWalk guard keeps the Walk trigger from being set again on every 0.2 s check while
		// already walking.
		if (!isDead && !isWalk) {
			anim.SetTrigger("Walk");

			//Вызов метода resume без параметрв, будет двигаться к внутренней точке назначения, без
			//вызова метода SetDestination()
			nav.Resume();

			isWalk = true;
			isReadyShoot = false;
			isShooting = false;
		}

	}

	//Стрельба
	public IEnumerator SetShoot() {

		if (!isDead && !isShooting) {
			isShooting = true;

			anim.SetTrigger ("Shoot");

			// Wind-up before the bullet is released; a death during this wait cancels the shot.
			yield return new WaitForSeconds (0.2f);

			if (isDead) {
				isShooting = false;
				yield break;
			}

			transform.LookAt (destinationPlayer);

			Rigidbody rBody = bullet.GetComponent<Rigidbody>();
			bullet.SetActive (true);

			// The bullet is one pooled object: made dynamic and pushed forward, then after 0.2 s
			// frozen and moved back to bulletPosition for the next shot.
			rBody.isKinematic = false;
			rBody.AddForce(bullet.transform.forward * 100.0f);
			shootAudio.Play ();

			yield return new WaitForSeconds (0.2f);

			rBody.isKinematic = true;
			rBody.velocity = Vector3.zero;
			bullet.transform.position = bulletPosition.transform.position;
			bullet.transform.rotation = bulletPosition.transform.rotation;
			bullet.SetActive (false);

			// Cooldown: 0.2 + 0.2 + 0.8 s means a new shot can start roughly every 1.2 s.
			yield return new WaitForSeconds (0.8f);

			isShooting = false;
		}

	}

	private void OnTriggerEnter(Collider other) {

		if (!isDead) {

			if (other.gameObject.tag == "BulletPlayer") {
				// Any player bullet is lethal; that bullet is deactivated so it cannot hit again.
				currentHealth = 0;
				StartCoroutine (TakeDead ());

				other.gameObject.SetActive (false);
			}

		}


	}

	//Смерть
	public IEnumerator TakeDead() {
		pistol.SetActive (false);

		isDead = true;
		nav.Stop ();
		anim.SetTrigger ("Dead");

		GetComponent<Rigidbody> ().isKinematic = true;
		bodyBoxCollider.enabled = false;

		if (bulletsMagCount > 0) {
			bulletMag.SetActive (true);
		}


		// Timeline after death: 5 s to the shared flag, 15 s more, plus 25 s with a magazine, so
		// the reset comes after 20 s or 45 s.
		yield return new WaitForSeconds (5f);
		_IsStartShootingTrigger = true;

		yield return new WaitForSeconds(15f);

		if (bulletsMagCount > 0) {
			yield return new WaitForSeconds(25f);
		}

		isDead = false;
		isWalk = false;
		currentHealth = 100;

		GetComponent<Rigidbody>().isKinematic = false;
		bodyBoxCollider.enabled = true;

		pistol.SetActive (true);
		// State is restored before the object is deactivated, leaving it alive and able to walk if
		// reactivated.
		gameObject.SetActive (false);
	}

}

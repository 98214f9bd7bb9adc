using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WalkinPersonScript : MonoBehaviour {

	//Анимация
	Animator anim;

	//Навигация
	NavMeshAgent nav;
	Transform destinationPlayer;

	//Состояния
	private bool isWalk;
	private bool isReadyFight;
	private bool isJabbing;

	//Коллайдеры
	SphereCollider jabSphereCollider;
	BoxCollider bodyBoxCollider;

	//Система частиц
	ParticleSystem bloodParticleSystem;
	//Умер ли
	private bool isDead;

	//Точки маршрута
	public GameObject[] lineList;
	private Transform[] points;
	public int currentLine;
	public int currentPoint = 1;
	private int currentHealth = 100;
	private bool isFronGo = true;

	public bool isPoliceMan;

	[HideInInspector]
	public int _ZoneNumber;

	private float time;
	private float time1;
	private float distance;
	private int previosPoint;
	[HideInInspector]
	public bool isInShootingZone;
	private bool isByDamage;

	// Use this for initialization
	void Start () {

		//Аниматор (анимации)
		anim = GetComponent<Animator> ();
		//Трансформация MAX'а
		destinationPlayer = GameObject.Find ("MAX").transform;
		//Навигационный агент
		nav = GetComponent<NavMeshAgent> ();

		//Получение компонета с коллайдеров удара
		jabSphereCollider = GetComponent<SphereCollider>();
		//Получение компонета с боксовым коллайдером
		bodyBoxCollider = GetComponent<BoxCollider>();
		//Делаем компонет коллайдера удара не активным
		jabSphereCollider.enabled = false;
		//Делаем компонет коллайдера активным
		bodyBoxCollider.enabled = true;

		//Система частиц крови из дочерних объектов
		bloodParticleSystem = GetComponentsInChildren<ParticleSystem> () [0];
		bloodParticleSystem.Stop ();

		//Запуск метода SetWalking()
		SetWalking ();

		//Условие - если есть текущая линия маршрута
		if (lineList[currentLine])
		{
			//Создание массива точек
			points = lineList [currentLine].GetComponentsInChildren<Transform> ();
		}
			
	}

	// Update is called once per frame
	void Update () {

		if (!isDead)
		{
			if (time + 0.1f < Time.time)
			{

				nav.enabled = true;
				//Каждый тик таймера приравнивать точку назначения к текущей точке маршрута
				nav.destination = points [currentPoint].position;
				time = Time.time;
			}
		}


		//Если не умер, не бьёт и не был получен урон, то:
		if (!isDead && !isJabbing && !isByDamage)
		{
			if (time1 + 0.2f < Time.time)
			{	
				time1 = Time.time;

				//Дистанция до игрока
				distance = Vector3.Distance (transform.position, destinationPlayer.position);
				
				//Если дистанция меньше 2
				if (distance < 2)
				{
					//Запускаем метод SetJab()
					StartCoroutine (SetJab ());
					//То заставляем поворачиваться
					transform.LookAt (destinationPlayer);
				}
				//В противному случае, если дистанция меньше 3.5 но при этом больше 2
				else if (distance < 3.5f)
				{
					//Запускаем метод SetReadyFight();
					SetReadyFight ();//Ready
					//То заставляем поворачиваться
					transform.LookAt (destinationPlayer);
				}
				//или дистанция меньше 5 но больше 3.5
				else if (distance < 5)
				{
					//запускаем метод SetIdle();
					SetIdle ();
					//То заставляем поворачиваться
					transform.LookAt (destinationPlayer);
				}
				//или дистанция больше 5
				else
				{
					//То запускаем метод SetWalking();
					SetWalking ();
				}
				if (isInShootingZone)
				{
					if (distance > 40)
					{
						nav.enabled = false;
						gameObject.SetActive(false);
					}
				}
			}
		}
	}

	//Перемещение
	public void SetWalking() 
	{
		if (!isDead && !isWalk && !isByDamage)
		{
			//Запускаем анимацию триггером
			anim.SetTrigger ("Walk");

			//Вызов метода resume без параметров, будет двигаться к внутренней цели назначения, без вызова метода SetDestination() 
			nav.Resume ();

			isWalk = true;
			isReadyFight = false;
		}

	}

	//Бездействие
	public void SetIdle()
	{
		if (!isDead && isWalk && !isByDamage)
		{
			anim.SetTrigger ("Idle");
			nav.Stop ();

			isWalk = false;
			isReadyFight = false;
		}
	}

	//Готовность к бою
	public void SetReadyFight()
	{
		//Если NPC не под действием любых методов смерти или получения урона
		if (!isDead && !isReadyFight && !isByDamage)
		{
			anim.SetTrigger ("ReadyFight");
			nav.Stop ();

			isWalk = false;
			isReadyFight = true;
		}
	}


	//Удар
	public IEnumerator SetJab()
	{
		//При условии, что NPC не умер, не бьёт и не был получен урон
		if (!isDead && !isJabbing && !isByDamage)
		{
			isJabbing = true;

			yield return new WaitForSeconds (0.5f);
			//При условии, что NPC не умер и не был получен урон
			if (!isDead && !isByDamage)
			{
				//То анимация
				anim.SetTrigger ("Jab");

				yield return new WaitForSeconds (0.5f);
			}

			//При условии, что NPC не умер и не был получен урон
			if (!isDead && !isByDamage)
			{
				jabSphereCollider.enabled = true;//Вкл. сферу вокруг

				yield return new WaitForSeconds (0.5f);

				jabSphereCollider.enabled = false;//Выкл.сферу вокруг

				yield return new WaitForSeconds (1f);
			}
			isJabbing = false;
			SetReadyFight ();
		}
	}


	//Срабатывание при входе в триггер
	private void OnTriggerEnter(Collider other)
	{
		//Если триггер с тегом PeopleWayPoint
		if (other.gameObject.tag == "PeopleWayPoint")
		{

			if (currentPoint != previosPoint)
			{
					WayPointCarScript point = other.gameObject.GetComponent<WayPointCarScript> ();
					if (point)
					{
						if (point.gameObject.transform.parent.gameObject.Equals (lineList [currentLine]))
						{

							previosPoint = currentPoint;
							if (isFronGo)
							{
								currentPoint = currentPoint + 1;
							}
							else
							{
								currentPoint = currentPoint - 1;
								if (currentPoint <= 0)
								{
									isFronGo = true;
									currentPoint = 2;
								}
							}


							//Если достигнут конец массива точек
							if (currentPoint >= points.GetLength (0))
							{
								currentPoint = 1;
								currentLine = currentLine + 1;
								if (currentLine >= lineList.GetLength (0))
								{
									currentLine = 0;
									if (lineList.GetLength (0) == 1)
									{
										isFronGo = false;
										currentPoint = points.GetLength (0) - 2;
									}
								}

								//Создание массива точек
								points = lineList [currentLine].GetComponentsInChildren<Transform> ();
							}
						}
					}
			}
		}
		//else if иначе если
		//NPC не умер, не был получен урон и если у триггера тег - Player, и коллайдер - SphereCollider
		else if (!isDead && !isByDamage && other.gameObject.tag == "Player" && other.ToString ().Contains ("SphereCollider"))
		{
			currentHealth = currentHealth - 35;

			other.transform.LookAt (transform);
			if (currentHealth > 0)
			{
				//то при взятии урона, то вызвать iEnumerator TakeDamageFromJab()
				StartCoroutine (TakeDamageFromJab ());

			}
			else
			{
				TakeDead ();
				StartCoroutine (RestartFromDead ());
			}
		}
		//иначе если у триггера тег BulletPlayer
		else if (other.gameObject.tag == "BulletPlayer")
		{
			currentHealth = -300;
			TakeDead ();
			StartCoroutine (RestartFromDead ());
			PoliceWalkScript._IsStartCatch = true;
		}
	}

	//Реакция при получении урона
	public IEnumerator TakeDamageFromJab()
	{
		isByDamage = true;
		nav.Stop ();
		anim.SetTrigger ("TakeJab");

		bloodParticleSystem.Play ();

		yield return new WaitForSeconds (1f);

		if (!isDead)
		{
			anim.SetTrigger ("ReadyFight");
		}

		isByDamage = false;
	}

	//Если умер
	public void TakeDead()
	{
		isDead = true;
		nav.Stop ();
		anim.SetTrigger ("Dead");

		bloodParticleSystem.Play ();

		GetComponent<Rigidbody> ().isKinematic = true;
		bodyBoxCollider.enabled = false;

		destinationPlayer.gameObject.GetComponent<PlayerScript>().UpdateTextMoney(25);

		if (PlayerScript._CurrentStar < 1)
		{
			PlayerScript._CurrentStar = 1;
			destinationPlayer.gameObject.GetComponent<PlayerScript>().SetStars();
		}
	}

	public IEnumerator RestartFromDead() {

		yield return new WaitForSeconds (20f);

		bool canRestart = false;
		int i = 0;

		if (currentHealth < -200)
		{
			yield return new WaitForSeconds (20f);
			gameObject.SetActive(false);
		}
		else
		{
			while (canRestart == false) {

				if (isInShootingZone)
				{
					gameObject.SetActive(false);
					canRestart = false;
					break;
				}
				distance = Vector3.Distance (transform.position, destinationPlayer.position);
				if (distance > 50)
				{
					canRestart = true;
					break;
				}

				yield return new WaitForSeconds (10f);

				i++;
				if (i > 12)
				{
					canRestart = false;
					break;
				}
			}

			isByDamage = false;
			isDead = false;
			isWalk = false;
			currentHealth = 100;

			bloodParticleSystem.Stop ();

			GetComponent<Rigidbody>().isKinematic = false;
			bodyBoxCollider.enabled = true;

			if (canRestart)
			{
				SetWalking ();
			}
		}
	}

	public void AccidentByCar() {
		currentHealth = currentHealth - 35;
		StartCoroutine (RestartAfterAccidentByCar ());
	}

	public IEnumerator RestartAfterAccidentByCar() {
		isByDamage = true;
		nav.Stop ();

		GetComponent<BoxCollider>().enabled = false;

		if (currentHealth < 0)
		{
			TakeDead ();
			StartCoroutine (RestartFromDead ());
			yield break;
		}
		else
		{
			anim.SetTrigger ("Slip");

			yield return new WaitForSeconds (3.5f);

			anim.SetTrigger ("Idle");

			yield return new WaitForSeconds (0.5f);
		}

		GetComponent<BoxCollider>().enabled = true;
		isByDamage = false;
	}



}

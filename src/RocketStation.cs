using UnityEngine;

/// <summary>
/// Пушка стреляет ракетами. 
/// Может быть активирована с помощью триггера - при приближении Герои.
/// Пушка следит за Героем до тех пор, пока он не выйдет за радиус видимости пушки, 
/// или пока угол между маркером Героя и пушкой не будет меньше заданного.
/// Пушка следит за перемещением Герою с помощью луча - в зависимости от звука перемещения и
/// смены позиции маркера.
/// 1. Мирное состояние
/// 2. Если Герой рядом с пушкой - пушка переходит в состояние Watching - пушка активируется, 
/// попутно проигрывается звук.
/// 3. Если Герой перешел грань возможной стрельбы (по растоянию или по углу) - пушка переходит 
/// в состояние расслабления.
/// 4. Если Герой ушел совсем - пушка переходит в состояние деактивации.
/// Герой может не словить пулю, прижавшись к стене.
/// </summary>
public class RocketStation : BaseBehaviour {

	/// <summary>
	/// Cycle: Idle, Activating, Activated, then Watching and back, then Deactivating, then Idle.
	/// </summary>
	public enum EState{ Idle, Activating, Activated, Watching, Deactivating}; //состояния пушки
	public enum EDetectState{ Calm, Moving };
	
	public float mAlertRadius = 10f; //радиус, в пределах которого пушка активируется
	public float mShootingRadius = 5f; //радиус прицеливания
	public float mRocketForce = 10000f;
	public GameObject mRocketPrefab;
	public GameObject openEffect;
	public GameObject shootEffect;
	
	public float mShootDelay = 2f; //задержка перед выстрелом
	public float mMovingThreshold = 0.01f;
	public float mAngleLimit = 150f;
	
	public EState mCurrentState;
	public EDetectState mCurrentDetectState;
	
	private Vector3 mPreviousObjectPosition;
	private float mMovingTime;

	private Animator mPlatformAnimator;

	private GameObject mLaser;
	private GameObject mLauncher;
	private GameObject mLauncherPoint;

	protected override void Start () {
		base.Start ();

		// The Activating and Deactivating steps wait on layer 0 state names, so the controller
		// needs "RocketActivated" and "RocketIdle".
		mPlatformAnimator = FindComponentInTree(typeof(Animator), "Platform") as Animator;

		mLaser = FindComponentInTree ("Laser");
		mLauncher = FindComponentInTree ("Launcher");
		mLauncherPoint = FindComponentInTree ("Launcherpoint");
	}

	protected override void GameUpdate() {
		base.GameUpdate ();

		//спокойное состояние
		if(State == EState.Idle){
			//проверяем наличие Героя в радиусе срабатывания и отсутствие преград, после чего активируем пушку
			if(Vector3.Distance(transform.position, AppRoot.Instance.MainHero.position) < mAlertRadius){
				// Only the LevelCollider layer blocks sight; other objects between turret and hero
				// do not.
				int layerMask = 1 << LayerMask.NameToLayer("LevelCollider");
				if(!Physics.Linecast(transform.position, AppRoot.Instance.MainHero.position, layerMask)){
					State = EState.Activating;
				}
			}

		//состояние активации
		} else if (State == EState.Activating){

			//если анимация закончилась, переходим в режим ожидания
			if(mPlatformAnimator.GetCurrentAnimatorStateInfo(0).IsName("RocketActivated")){
				State = EState.Activated;
			}

		//состояние выжидания
		} else if (State == EState.Activated){

			//если Герой входит в радиус прицеливания, проверяем преграды и угол между
			//вектором прицеливания и вектором положения Героя
			if(Vector3.Distance(transform.position, AppRoot.Instance.MainHero.position) < mShootingRadius){
				Vector3 direction = (AppRoot.Instance.MainHero.position - transform.position).normalized;
				// Hero bearing relative to the turret's facing, in degrees, wrapped into [0, 360).
				float angle = Mathf.Repeat(transform.rotation.eulerAngles.y + 180 - Quaternion.LookRotation(Vector3.down, direction).eulerAngles.y, 360f);

				int layerMask = 1 << LayerMask.NameToLayer("LevelCollider");

				//переходим в состояние преследования Героя пушкой
				if(!Physics.Linecast (transform.position, AppRoot.Instance.MainHero.position, layerMask)){
					// With the default limit of 150, the hero counts as in view under 75 or over
					// 285.
					if(angle < mAngleLimit / 2 || angle > 360 - mAngleLimit / 2){
						mLaser.SetActive(true);
						State = EState.Watching;
					}
				}

			//если Герой вышел за пределы зоны прицеливания, деактивируем пушку
			} else if (Vector3.Distance(transform.position, AppRoot.Instance.MainHero.position) > mAlertRadius){
				State = EState.Deactivating;
			}

		//состояние чуйки
		} else if (State == EState.Watching){

			//вычисляем угол между вектором положения Героя и вектором прицеливания
			Vector3 direction = (AppRoot.Instance.MainHero.position - transform.position).normalized;
			// Same bearing as in Activated, applied as a Z rotation of the launcher's local frame.
			Quaternion newRotation = Quaternion.Euler(0f, 0f, transform.rotation.eulerAngles.y + 180 - 
			                                          Quaternion.LookRotation(Vector3.down, direction).eulerAngles.y);

			//get sharp angle
			float angle = Quaternion.Angle(mLauncher.transform.localRotation, newRotation);
			// The turn sound starts only on a swing over 30 degrees and is not restarted while
			// playing.
			if(angle  > 30){
				if(!audio.isPlaying){
					audio.Play();
				}
			}

			//поворачиваем позицию маркера в сторону нового угла
			mLauncher.transform.localRotation = Quaternion.Lerp(mLauncher.transform.localRotation, newRotation , 15f * Time.deltaTime);

			//проверяем положение Героя
			if(Vector3.Distance(mPreviousObjectPosition, AppRoot.Instance.MainHero.position) > mMovingThreshold){
				DetectState = EDetectState.Moving;
				// Grows only on moving frames, and one still frame resets it. The hero must keep
				// moving for mShootDelay seconds to draw fire.
				mMovingTime += Time.deltaTime;

				mPreviousObjectPosition = AppRoot.Instance.MainHero.position;

				//пушка стреляет после определенной задержки
				if(mMovingTime > mShootDelay){
					// The spawn position is replaced at once by the launch point.
					GameObject rocket = Instantiate(mRocketPrefab, mLauncher.transform.position, Quaternion.identity) as GameObject;
					
					rocket.transform.position = mLauncherPoint.transform.position;
					// Only yaw is kept, facing along the hero's direction.
					rocket.transform.rotation = Quaternion.Euler(0f, Quaternion.LookRotation(Vector3.down, 
					                                                                         direction).eulerAngles.y, 0f);
					// Direction is unit length, so the push equals mRocketForce.
					rocket.rigidbody.AddForce(direction * mRocketForce);

					// The next shot needs another full delay of movement.
					mMovingTime = 0;

					Instantiate(shootEffect, transform.position, Quaternion.identity);
				}
			}
			else{
				DetectState = EDetectState.Calm;
				mMovingTime = 0;
			}

			//спрятались, или вышли за пределы видимости, или угол превышен - после задержки вырубаем слежку
			int layerMask = 1 << LayerMask.NameToLayer("LevelCollider");

			// Drops back to Activated if the hero is beyond the alert radius, behind a wall, or
			// the launcher has swung outside half the angle limit on either side.
			if(Vector3.Distance(transform.position, AppRoot.Instance.MainHero.position) > mAlertRadius || 
			   Physics.Linecast (transform.position, AppRoot.Instance.MainHero.position, layerMask) ||
			   (mLauncher.transform.localRotation.eulerAngles.z > mAngleLimit / 2 &&
			 mLauncher.transform.localRotation.eulerAngles.z < 360 - mAngleLimit / 2)){

				State = EState.Activated;
				
				DetectState = EDetectState.Calm;
				mLaser.SetActive (false);

			}

		//вертим маркер
		} else if (State == EState.Deactivating){
			// The launcher eases back to neutral while the platform closes. Idle is entered only
			// once "RocketIdle" plays.
			mLauncher.transform.localRotation = Quaternion.Lerp(mLauncher.transform.localRotation, Quaternion.Euler(Vector3.zero), 
			                                                    15f * Time.deltaTime);

			//анимация закончилась
			if(mPlatformAnimator.GetCurrentAnimatorStateInfo(0).IsName("RocketIdle")){
				State = EState.Idle;
			}
		}
	}

	#region PROPERTYES

	/// <summary>
	/// The setter sends animator "State" 1 on Activating and 2 on Deactivating. Writing
	/// mCurrentState directly skips these side effects.
	/// </summary>
	public EState State{
		get {return mCurrentState ; }
		set {
			//запускаем аниматор
			if(value == EState.Activating){
				mPlatformAnimator.SetInteger("State", 1);
				Instantiate(openEffect, transform.position, Quaternion.identity);
			}
			if(value == EState.Deactivating){
				mPlatformAnimator.SetInteger("State", 2);
			}

			mCurrentState = value; 

		}
	}
	/// <summary>
	/// Nothing in this class branches on this value.
	/// </summary>
	public EDetectState DetectState{
		get {return mCurrentDetectState ; }
		set {mCurrentDetectState = value; }
	}
	#endregion
}

/*
 * Drives the hero that trails the robot. Each GameUpdate advances the forsage cooldown and the
 * poison phases, then pushes the rigidbody along a NavMesh path toward the robot in the way
 * MoveState selects. MoveState and HealthState are properties whose setters carry the side effects
 * (animation, sound, death, pickup, shaking, oxygen capacity), so changes should go through them
 * and not through the backing fields. Trigger contacts pick a target object and enter
 * StartPickingUp, and the later TakeInHand transition consumes it. Collisions plant dynamite and
 * spawn chain and surface effects, and the forsage interaction from AppRoot gives a speed boost on
 * a cooldown that costs oxygen.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class HeroController : BaseBehaviour, IHideble
{
    public AudioSource Speach { get; set; }

    public enum EHealthState
    {
        EnteringNormal,
        Normal,
        EnteringPoisoned,
        Poisoned,
    }
    /// <summary>
    /// Backing field of MoveState; writing it directly skips every side effect in the setter.
    /// </summary>
    public HeroMoveStates mCurrentMoveState;


    public GameObject die1;

    public GameObject die2;

    protected GameObject mTakingObject;

    public GameObject dynamitePrefab;

    public GameObject sludgePrefab;
    
    private GameObject mBlood;

    private OxygenHeroBaloon mOxygenBaloon;

    private GameObject mMoveEffect;

    private Animator mAnimator;

    /// <summary>
    /// Charges carried: pickups raise it by one, and each charge planted on a Destructable
    /// collision lowers it by one.
    /// </summary>
    public int mDynamiteCount;

    public float pushForce = Constants.HeroDefaultPushForce;

    /// <summary>
    /// Backing field of HealthState; ProcessHealth also writes it directly to finish the Entering
    /// phases without running the setter.
    /// </summary>
    public EHealthState mCurrentHealthState = EHealthState.Normal;

    /// <summary>
    /// Seconds of poisoning before recovery begins, counted from when the setter accepted
    /// EnteringPoisoned.
    /// </summary>
    private float mPoisonTime = 10.0f;

    private float mPoisonTimer;

    private float mNormalLightSpotAngle;

    private float mNormalPushForce;

    private float mNormalOxygenCapacity;

    /// <summary>
    /// Starts at float.MaxValue, so the first forsage is allowed at once; adding deltaTime leaves
    /// it at MaxValue until a forsage resets it to zero.
    /// </summary>
    private float mForsageTimer = float.MaxValue;

    public GameObject pickUp;

    public GameObject oxygenBaloonUse;

    public GameObject chainCollision;

    public GameObject collisionMetall;

    public GameObject[] collisionsStone;

    public GameObject collisionWood;

    public GameObject forsage;

    protected override void Start()
    {
        base.Start();

        AppRoot.Instance.OnHumanIteract += HandleOnHumanIteract;

        // Child components are looked up once here, and later code uses them without null checks.
        Speach = FindComponentInTree(typeof(AudioSource), "Speach") as AudioSource;
        mOxygenBaloon = FindComponentInTree(typeof(OxygenHeroBaloon), "OxygenBaloon") as OxygenHeroBaloon;
        mMoveEffect = FindComponentInTree("MoveEffect");
        mAnimator = FindComponentInTree(typeof(Animator), "Graphics") as Animator;
        mBlood = FindComponentInTree("Blood");


        // The base capacity is captured before upgrades are applied, so ApplyUpgrades always adds
        // the saved bonus to this base and repeated calls do not stack. The OxygenBaloon lookup
        // above must already have run.
        initOxygenTime = OxygenBaloon.oxygenTime;
        ApplyUpgrades();
    }

    private float initOxygenTime;

    public void ApplyUpgrades()
    {
        // The key defaults to 0 when never saved; for example, a base of 60 with a saved 15 gives
        // 75.
        float upgradeValue = PlayerPrefs.GetFloat("OxygenTime", 0f);
        OxygenBaloon.oxygenTime = initOxygenTime + upgradeValue;
    }

    private void HandleOnHumanIteract(object source, HumanIteractionArgs e)
    {
        // Forsage is accepted only once the cooldown has passed, while following the robot and not
        // fully Poisoned; EnteringPoisoned still allows it.
        if (e.Iteraction == HumanIteractionArgs.EIteractions.Forsage&& mForsageTimer > Constants.HeroForsageDelay)
        {
            if (MoveState != HeroMoveStates.FollowRobot || HealthState == EHealthState.Poisoned)
                return;

            mForsageTimer = 0f;

            // The boost follows the current direction of travel. A hero at rest has a zero
            // direction and so gets no push, but still pays the oxygen below.
            rigidbody.AddForce(rigidbody.velocity.normalized * Constants.HeroForsagePower);

            GameObject forsageGo = Instantiate(forsage) as GameObject;
            forsageGo.transform.parent = transform;
            forsageGo.transform.localPosition = Vector3.zero;

            AppRoot.Instance.MainHero.OxygenLevel.Value -= Constants.HeroForsageOxygen;
        }
    }

    protected override void GameUpdate()
    {
        base.GameUpdate();

        mForsageTimer += Time.deltaTime;

        ProcessHealth();

        // A distance of 1 unit is the switch point both for leaving Idle and for returning to it.
        float distanceToRobot = Vector3.Distance(transform.position, AppRoot.Instance.HeroRobot.position);
        if (MoveState == HeroMoveStates.Idle && distanceToRobot > 1f)
        {
            MoveState = HeroMoveStates.FollowRobot;
        }
        else if (MoveState == HeroMoveStates.FollowRobot)
        {
            // corners[0] is the hero's own position, so corners[1] is the next waypoint. The push
            // is scaled by deltaTime and is applied only when such a waypoint exists.
            NavMeshPath path= new NavMeshPath();
            bool res = NavMesh.CalculatePath(transform.position, AppRoot.Instance.HeroRobot.position,1, path);
            if (res && path.corners.Length > 1)
            {
                Vector3 force = (path.corners[1] - transform.position).normalized;


                rigidbody.AddForce(force * pushForce * Time.deltaTime);

                // This call may switch MoveState to Turn, which sends the following frames into
                // the branch below.
                SetAnimationStateAccordingToMoving(force);
            }


            if (distanceToRobot <= 1f)
            {
                MoveState = HeroMoveStates.Idle;
            }
        }
        else if (MoveState == HeroMoveStates.Turn || MoveState == HeroMoveStates.NonControled)
        {
            // Turning and uncontrolled movement keep pushing toward the robot but leave the
            // animation alone.
            NavMeshPath path = new NavMeshPath();
            bool res = NavMesh.CalculatePath(transform.position, AppRoot.Instance.HeroRobot.position, 1, path);
            if (res && path.corners.Length > 1)
            {
                Vector3 force = (path.corners[1] - transform.position).normalized;


                rigidbody.AddForce(force * pushForce * Time.deltaTime);
                
            }

            // Movement sound volume follows speed; for example, 2 units/s gives 0.6.
            mMoveEffect.audio.volume = rigidbody.velocity.magnitude*0.3f;
        }
        else if (MoveState == HeroMoveStates.Wait)
        {
            // Once the hero drifts past the allowed distance, the robot's controller ends the
            // wait.
            if (Vector3.Distance(transform.position, AppRoot.Instance.HeroRobot.position) >
                Constants.HeroMaxWaitDistance)
            {
                AppRoot.Instance.HeroRobot.RobotControllerComponent.ToggleHeroWait();
            }
        }
    }

    private void SetAnimationStateAccordingToMoving(Vector3 dir)
    {
        // Only the idle and moving animation states are re-chosen here; others, such as Turn or
        // picking up, keep running untouched.
        int state = mAnimator.GetInteger("State");
        if (state == (int)EAnimState.Idle ||
            state == (int)EAnimState.MovingForsage ||
            state == (int)EAnimState.MovingUp ||
            state == (int)EAnimState.MovingDown)
        {
            // The sign of the graphics' x scale shows which way the hero faces. A horizontal
            // component beyond ±0.2 against that facing triggers a Turn and nothing else this
            // frame.
            if (dir.x < -0.2f)
            {
                if (mAnimator.transform.localScale.x > 0)
                {
                    MoveState = HeroMoveStates.Turn;
                    return;
                }
            }
            else if (dir.x > 0.2f)
            {

                if (mAnimator.transform.localScale.x < 0)
                {
                    MoveState = HeroMoveStates.Turn;
                    return;
                }
            }


            // Sideways travel (|z| under 0.5) faster than 2 units/s plays MovingForsage. For
            // example, dir (0.6, 0, 0.3) at 3 units/s while facing right lands here.
            if (((dir.x > 0.0f) || (dir.x < 0.0f))
                && ((dir.z < 0.5f) && (dir.z > -0.5f))
                && (rigidbody.velocity.magnitude > 2.0f))
            {
                mAnimator.SetInteger("State", (int)EAnimState.MovingForsage);
                return;
            }




            // Moving down also needs a speed above 2, but moving up below does not. A direction
            // that matches none of these keeps the current animation.
            if ((dir.z < -0.5f) && (rigidbody.velocity.magnitude > 2.0f))
            {
                mAnimator.SetInteger("State", (int)EAnimState.MovingDown);
                return;
            }

            if (dir.z > 0.5f)
            {
                mAnimator.SetInteger("State", (int)EAnimState.MovingUp);
                return;
            }
        }
    }

    private void ProcessHealth()
    {
        // The timer runs through both poison phases, and once it passes mPoisonTime the setter
        // starts recovery. With 10 s at 60 fps that is after about 600 frames.
        if (HealthState == EHealthState.Poisoned|| HealthState == EHealthState.EnteringPoisoned)
        {
            mPoisonTimer += Time.deltaTime;
            if (mPoisonTimer> mPoisonTime)
            {
                HealthState = EHealthState.EnteringNormal;
            }
        }

        if (mCurrentHealthState == EHealthState.EnteringPoisoned)
        {

            // Mathf.Lerp clamps its factor, so a frame of 0.1 s or longer jumps straight to 25000.
            // Otherwise each frame closes about 10·deltaTime of the remaining gap, and the phase
            // ends only once the truncated force equals 25000.
            pushForce = Mathf.Lerp(pushForce,25000f, 10f*Time.deltaTime);
            if ((int) pushForce == 25000)
            {
                mCurrentHealthState = EHealthState.Poisoned;
            }
        }
        else if (mCurrentHealthState == EHealthState.EnteringNormal)
        {
            // Recovery eases three times faster back toward the force saved when poisoning began,
            // and ends when the truncated values match.
            pushForce = Mathf.Lerp(pushForce, mNormalPushForce, 30f * Time.deltaTime);
            if ((int)pushForce == (int)mNormalPushForce)
            {
                mCurrentHealthState = EHealthState.Normal;
            }

        }
    }

    private void Shake()
    {
        // A random sideways kick of up to ±10000 on each horizontal axis and nothing vertical,
        // repeated every 0.3 s while poisoned.
        rigidbody.AddForce(new Vector3(Random.Range(-1f, 1f) * 10000f, 0, Random.Range(-1f, 1f) * 10000f));
    }

    public EHealthState HealthState
    {
        get { return mCurrentHealthState; }
        set
        {
            // Poisoning is set up only from Normal or EnteringNormal.
            if (value == EHealthState.EnteringPoisoned)
            {
                if (mCurrentHealthState == EHealthState.Normal || mCurrentHealthState == EHealthState.EnteringNormal)
                {
                    // While recovering, pushForce is still on its way back to the saved value.
                    if (mCurrentHealthState == EHealthState.Normal)
                    {
                        mNormalPushForce = pushForce;
                    }
                    // Capacity is saved and then halved; for example, 60 becomes 30 until recovery
                    // restores 60.
                    mNormalOxygenCapacity = mOxygenBaloon.oxygenTime;

                    mOxygenBaloon.oxygenTime *= 0.5f;
                    mPoisonTimer = 0;

                    // Shaking starts immediately and repeats until EnteringNormal cancels it.
                    InvokeRepeating("Shake", 0, 0.3f);
                }
            }
            else if (value == EHealthState.EnteringNormal)
            {
                // Recovery removes the Stunning child, stops the shaking, restores capacity and
                // drops the hero to Idle, which the MoveState setter ignores once the hero is
                // Dead.
                Destroy(FindComponentInTree("Stunning"));
                CancelInvoke("Shake");
                mOxygenBaloon.oxygenTime = mNormalOxygenCapacity;
                MoveState = HeroMoveStates.Idle;
            }

            // The value is stored even when the guard above skipped the setup. A repeated
            // EnteringPoisoned while Poisoned therefore reruns the force ramp, but does not reset
            // the timer or halve capacity again.
            mCurrentHealthState = value;
        }
    }

    public EHideState HideState { get; set; }

    public OxygenHeroBaloon OxygenBaloon
    {
        get {
            return mOxygenBaloon;
        }
        set
        {
        mOxygenBaloon = value; 
        }
    }

    public HeroMoveStates MoveState
    {
        get { return mCurrentMoveState; }
        set
        {
            // Same-state assignments do nothing, and Dead is final. The new value is stored only
            // after the side effects run, so Die and ProcessTakingObject still see the previous
            // state.
            if ((value != mCurrentMoveState) && (mCurrentMoveState != HeroMoveStates.Dead))
            {
                if (value == HeroMoveStates.Dead)
                {
                    Die();
                }
                else if (value == HeroMoveStates.TakeInHand)
                {
                    ProcessTakingObject();
                }
                else if (value == HeroMoveStates.Idle)
                {
                    mMoveEffect.audio.Stop();

                    mAnimator.SetInteger("State", (int)EAnimState.Idle);
                }
                else if (value==HeroMoveStates.StartPickingUp)
                {
                    mAnimator.SetInteger("State", (int) EAnimState.StartPickingUp);
                    mMoveEffect.audio.Stop();
                }
                else if (value == HeroMoveStates.NonControled)
                {
                    mAnimator.SetInteger("State", (int)EAnimState.NonControled);

                }
                else if (value == HeroMoveStates.Wait)
                {
                    // Waiting reuses the idle animation.
                    mAnimator.SetInteger("State", (int)EAnimState.Idle);
                }
                else if (value == HeroMoveStates.Turn)
                {
                    mAnimator.SetInteger("State", (int)EAnimState.Turn);
                }
                mCurrentMoveState = value;
            }
        }
    }


    public void ShowBlood()
    {
        mBlood.SetActive(true);
        // Only the yaw of a downward look rotation is kept, so the blood object turns about the
        // vertical axis alone.
        mBlood.transform.rotation= Quaternion.Euler(0, Quaternion.LookRotation(Vector3.down, transform.position).eulerAngles.y, 0);

    }

    private void OnCollisionEnter(Collision collision)
    {
        // Dynamite planting and chain effects happen only while idle or following; the surface
        // effects below apply in every state.
        if (MoveState == HeroMoveStates.Idle || MoveState==HeroMoveStates.FollowRobot)
        {
            foreach (ContactPoint contact in collision.contacts)
            {
                if (contact.otherCollider.name == "Destructable")
                {
                    if (mDynamiteCount > 0)
                    {
                        // A child named DynamiteFiring marks a charge already placed, so each
                        // destructable object gets at most one. Naming the new instance sets that
                        // marker, because Instantiate would otherwise append "(Clone)".
                        if (
                            UtilFindInTree(contact.otherCollider.gameObject, Constants.DynamiteFiring) == null)
                        {
                            GameObject dynamiteGo = Instantiate(dynamitePrefab, contact.point,
                                Quaternion.identity) as GameObject;
                            dynamiteGo.name = Constants.DynamiteFiring;
                            // Parenting the charge to the hit collider makes it move with that
                            // object and be destroyed along with it.
                            dynamiteGo.transform.parent = contact.otherCollider.transform;
                            Dynamite dynamite = dynamiteGo.GetComponent(typeof(Dynamite)) as Dynamite;
                            dynamite.State = Dynamite.EState.Firing;
                            mDynamiteCount--;

                            ActionNotify("ExplodeDynamite");
                        }
                    }

                }
                else if (contact.otherCollider.name.ToLower().Contains("node"))
                {
                    // The same marker check applies to chains: one chain effect per parent of a
                    // node collider, named like the prefab so this check finds it.
                    if (UtilFindInTree(contact.otherCollider.transform.parent.gameObject, chainCollision.name) == null)
                    {
                        GameObject chains = Instantiate(chainCollision, contact.point, Quaternion.identity) as GameObject;
                        chains.name = chainCollision.name;
                        chains.transform.parent = contact.otherCollider.transform.parent;
                    }
                }
            }
        }
        // Surface effects use only the first contact point, and need a parent named Metall, Stone
        // or Wood plus an impact speed above the threshold.
        ContactPoint hitPoint = collision.contacts[0];

        if (hitPoint.otherCollider.transform.parent != null)
        {
            if (collision.relativeVelocity.magnitude > Constants.HeroMinVelocityToReact)
            {
                if (hitPoint.otherCollider.transform.parent.name == "Metall")
                {

                    Instantiate(collisionMetall, hitPoint.point, Quaternion.identity);
                }
                else if (hitPoint.otherCollider.transform.parent.name == "Stone")
                {
                    GameObject sludge = Instantiate(sludgePrefab, hitPoint.point, Quaternion.identity) as GameObject;
                    sludge.transform.rotation = Quaternion.Euler(0, Quaternion.LookRotation(Vector3.down, hitPoint.normal).eulerAngles.y, 0);
                    // Integer Random.Range excludes its upper bound, so with three stone effects
                    // the index is 0, 1 or 2.
                    int randomCollision = Random.Range(0, collisionsStone.Length);
                    Instantiate(collisionsStone[randomCollision], hitPoint.point, Quaternion.identity);
                }
                else if (hitPoint.otherCollider.transform.parent.name == "Wood")
                {
                    Instantiate(collisionWood, hitPoint.point, Quaternion.identity);
                }
            }
        }
    }

    public void ProcessTakingObject()
    {
        // Destroy is deferred to the end of the frame, so reading the dynamite's position after
        // the call still works.
        if (mTakingObject.name == Constants.DynamiteName)
        {
            Destroy(mTakingObject);
            mDynamiteCount++;

            GameObject pickUpEffect = Instantiate(pickUp,mTakingObject.transform.position,Quaternion.identity) as GameObject;
            pickUpEffect.transform.parent= AppRoot.Instance.MainHero.transform;
            pickUpEffect.transform.localPosition = Vector3.zero;
        }
        else if (mTakingObject.name == "OxygenBaloon")
        {
            ActionNotify("PickOxygenBallon");
            OxygenBaloon oxygenBaloon = mTakingObject.GetComponent(typeof(OxygenBaloon)) as OxygenBaloon;
            // The picked balloon's amount is added to the hero's own balloon, and then the picked
            // object's parent is removed.
            mOxygenBaloon.Value += oxygenBaloon.oxygenValue;

            GameObject pickUpCap = Instantiate(oxygenBaloonUse, mTakingObject.transform.position, Quaternion.identity) as GameObject;
            pickUpCap.transform.parent = AppRoot.Instance.MainHero.transform;
            pickUpCap.transform.localPosition = Vector3.zero;

            Destroy(mTakingObject.transform.parent.gameObject);
        }
        else if (mTakingObject.tag == "Thresure")
        {
            // Treasure is handed to the robot's controller and not handled here.
            AppRoot.Instance.HeroRobot.RobotControllerComponent.PickThresure(mTakingObject);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Pickups are ignored while turning.
        if (MoveState == HeroMoveStates.Turn)
            return;
        // Dynamite is taken only when not already picking up. Treasure and oxygen refresh
        // mTakingObject on every physics step, so the last one seen wins, and they also stop the
        // hero; the repeated StartPickingUp assignment is a no-op in the setter.
        if (other.name == Constants.DynamiteName && MoveState != HeroMoveStates.StartPickingUp)
        {
            mTakingObject = other.gameObject;
            MoveState = HeroMoveStates.StartPickingUp;
        }
        else if (other.tag == "Thresure")
        {
            mTakingObject = other.gameObject;
            MoveState = HeroMoveStates.StartPickingUp;
            rigidbody.velocity = Vector3.zero;
        }
        else if (other.name == "OxygenBaloon")
        {
            mTakingObject = other.gameObject;
            MoveState = HeroMoveStates.StartPickingUp;
            rigidbody.velocity = Vector3.zero;
        }
    }

    protected void Die()
    {
        // Every sound source and the subtitles are silenced, and gravity is switched on so the
        // body drops.
        audio.Stop();
        audio.clip = null;

        Speach.Stop();
        Speach.clip = null;

        AppRoot.Instance.MainHero.Subtitles.gameObject.SetActive(false);

        mMoveEffect.audio.Stop();
        mAnimator.SetInteger("State", (int)EAnimState.Dead);
        rigidbody.useGravity = true;
        // Integer Random.Range(0, 2) yields 0 or 1, choosing evenly between the two death effects.
        int randomDie = Random.Range(0, 2);
        if (randomDie == 0)
        {
            Instantiate(die1, transform.position, Quaternion.identity);
        }
        else if (randomDie == 1)
        {
            Instantiate(die2, transform.position, Quaternion.identity);
        }

        ActionNotify("Dead");
    }
}

/*
 * Drives a hostile drone as a state machine over a NavMesh agent. It wanders to random points
 * (Sweem), chases a visible target inside detection range (Hunt), flees after a heavy hit (Fear),
 * and becomes a physics body once killed (Dead). GameUpdate dispatches on State each frame, and
 * mode changes go through the State setter, which writes the animator value and the agent speed. A
 * caught target is pushed onto an ignore stack, and ForgetObjects pops one entry every mForgetTime
 * seconds so that targets become huntable again. mAnimator is assigned in Start and is needed by
 * the setter, CheckFlip and SetSweemAnimationState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BossDron : CreatureBase
{
    public enum EState
    {
        Sweem, Hunt, Dead, Escaping , Fear
    }

    protected Vector3 mTargetPosition;
    /// <summary>
    /// Distance to the wander target, measured when it was chosen. GameUpdate compares it with the
    /// current distance to tell whether the agent has moved since. It holds float.MaxValue until a
    /// target exists.
    /// </summary>
    protected  float mStartTargetDistance = float.MaxValue;
    public EState mCurrentState;
    public float floatDistance = 20f;
    public float mSweemSpeed = 2f;
    public float mHuntSpeed = 6f;
    public float mLightScaryDistance = 9f;
    public float mHeroDetectDistance = 5f;
    /// <summary>
    /// Seconds between pops of mUninterestingObjects. InvokeRepeating reads it once in Start, so
    /// later changes do not alter the period.
    /// </summary>
    private float mForgetTime = 15f;
    /// <summary>
    /// A hit frightens when it is at least this fraction of health. For example, with health 100
    /// any hit of 20 or more triggers Fear.
    /// </summary>
    private float fearCoefficient = 0.2f;
    GameObject mHuntGo;

    /// <summary>
    /// Targets skipped while wandering. LookForKillSomeone checks membership, OnCollisionEnter
    /// pushes a caught target, and ForgetObjects removes the most recently pushed one.
    /// </summary>
    Stack<GameObject> mUninterestingObjects;
    
    private float mFearingTimer;
    private Animator mAnimator;
    private Vector3 mInitialScale;

    private float mFearTime = 10;

    /// <summary>
    /// Seconds the agent has moved slower than 1 unit/s. It resets on movement or after a new
    /// destination is forced.
    /// </summary>
    public float mStuckTimer;

    /// <summary>
    /// Dead is terminal. Side effects run only when the state actually changes, so assigning the
    /// same value every frame does not restart animation or speed. Fear restarts the fear timer;
    /// Escaping changes only the stored value.
    /// </summary>
    public  EState State
    {
        get { return mCurrentState; }
        set
        {
            if (mCurrentState != value && mCurrentState != BossDron.EState.Dead)
            {
                // Hunt and Dead write animator values 1 and 2 here. Sweem delegates to
                // SetSweemAnimationState, which writes only after one or two frightening hits;
                // otherwise the previous animator value remains.
                if (value == BossDron.EState.Hunt)
                {
                    mAnimator.SetInteger("State", 1);
                    navMeshAgent.speed = mHuntSpeed;
                }
                else if (value == BossDron.EState.Sweem)
                {
                    SetSweemAnimationState();
                    navMeshAgent.speed = mSweemSpeed;
                    mHuntGo = null;
                }
                else if (value == BossDron.EState.Dead)
                {
                    mAnimator.SetInteger("State", 2);
                    // The agent is stopped and disabled before the rigidbody turns non-kinematic,
                    // so from then on only physics moves the body.
                    navMeshAgent.Stop();
                    navMeshAgent.enabled = false;
                    name += " Dead";
                    rigidbody.isKinematic = false;
                    mHuntGo = null;
                }
                else if (value == BossDron.EState.Fear)
                {
                    mFearingTimer = 0;
                }
                mCurrentState = value;
            }
        }
    }

    protected override void Start()
    {
        base.Start();

        GenerateNewPosition();
        mUninterestingObjects = new Stack<GameObject>();
        
        // The first pop fires at once and then every mForgetTime seconds. The string must match
        // the method name ForgetObjects.
        InvokeRepeating("ForgetObjects", 0, mForgetTime);
        
        mAnimator = FindComponentInTree(typeof(Animator), "Graphics") as Animator;

        // A null animator is only logged; the next line dereferences it.
        if (mAnimator == null)
        {
            Debug.LogWarning("Can't find animator " + gameObject);
        }
        // The unflipped scale is stored so CheckFlip can mirror and restore it without sign
        // changes piling up.
        mInitialScale = mAnimator.gameObject.transform.localScale;
    }

    private  void ForgetObjects()
    {
        if (mUninterestingObjects.Count > 0)
        {
            mUninterestingObjects.Pop();
        }
    }

    private void CheckFlip()
    {
        // A yaw strictly between 0 and 180 degrees mirrors the graphics on Y, so yaw 90 gives
        // scale (x, -y, z). Yaw 0, 180 or 270 restores the stored scale.
        if (transform.eulerAngles.y > 0 && transform.eulerAngles.y < 180)
        {
            mAnimator.transform.localScale = new Vector3(mInitialScale.x, -mInitialScale.y, mInitialScale.z);
        }
        else
        {
            mAnimator.transform.localScale = mInitialScale;
        }
    }

    protected override  void GameUpdate()
    {
        base.GameUpdate();
        
        if (State == EState.Sweem)
        {
           
            float distance = Vector3.Distance(transform.position, mTargetPosition);

            // A new target is chosen when the agent wants to move slower than 1 unit/s and the
            // distance differs from the distance at selection, meaning it has moved or arrived.
            // Right after SetDestination the two distances match, which keeps a fresh target from
            // being replaced at once.
            if (navMeshAgent.desiredVelocity.magnitude < 1 && distance != mStartTargetDistance)
            {
                GenerateNewPosition();
            }

            LookForKillSomeone();
            CheckFlip();
        }
        else if (State == EState.Hunt)
        {
            // If the target was destroyed or cleared, the drone falls back to wandering and skips
            // this frame's flip.
            if (mHuntGo == null)
            {
                State = EState.Sweem;
                return;
            }

            navMeshAgent.SetDestination(mHuntGo.transform.position);
            LookForLight();
            CheckFlip();
        }
        else if (State == EState.Dead)
        {
            // Pushes along world +Z scaled by frame time. At 60 fps, deltaTime of about 0.0167
            // gives a force of about 833 per frame.
            rigidbody.AddForce(new Vector3(0, 0, 50000* Time.deltaTime));
            
        
        }
        else if (State == EState.Fear)
        {
            float distance = Vector3.Distance(transform.position, mTargetPosition);

            if (navMeshAgent.desiredVelocity.magnitude < 1 && distance != mStartTargetDistance)
            {
                GenerateNewPosition();
            }

           
            
            if (Vector3.Distance(AppRoot.Instance.MainHero.position, transform.position) < mHeroDetectDistance)
            {
                State = EState.Fear;
            }

            // Frame time adds up until mFearTime (10 by default) is exceeded, and then the drone
            // returns to Sweem.
            mFearingTimer += Time.deltaTime;
            if (mFearingTimer > mFearTime)
            {
                State = EState.Sweem;
            }

            CheckFlip();
        }

        // Stuck detection runs in every live state. After Constants.StuckTimeThreshold seconds
        // below 1 unit/s, a new random destination is forced.
        if (mNavMeshAgent.velocity.magnitude < 1 && State != EState.Dead)
        {
            mStuckTimer += Time.deltaTime;
        
            if (mStuckTimer > Constants.StuckTimeThreshold)
            {
                GenerateNewPosition();
                mStuckTimer = 0;
            }
        }
        else
        {
            mStuckTimer = 0;
        }
        
        
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Collisions matter only in Hunt. They refresh the chase and check whether the first
        // contact is the hunted object.
        if (State == EState.Hunt)
        {
            if (mHuntGo == null)
            {
                State = EState.Sweem;
                return;
            }
            navMeshAgent.SetDestination(mHuntGo.transform.position);
            
            LookForLight();
            
            if (collision.contacts[0].otherCollider.gameObject == mHuntGo)
            {
                // Only an object named exactly Hero kills the main hero and raises KillHero. Any
                // other caught target is just ignored for a while.
                if (collision.contacts[0].otherCollider.name == "Hero")
                {
                    AppRoot.Instance.MainHero.Die();
                    ActionNotify("KillHero", null);
                }
                mUninterestingObjects.Push(mHuntGo);
                State = EState.Sweem;
                GenerateNewPosition();
            }
        }
    }

    protected void LookForLight()
    {
        // Either check drops the hunt: the state switches to Sweem and a fresh wander target is
        // picked.
        if(IsLightNear(transform.position))
        {
            State = EState.Sweem;
            GenerateNewPosition();
        }

        // This is the bit for the single Seagrass layer; for example, layer 8 gives 1 << 8 = 256.
        int layerMask = 1 << LayerMask.NameToLayer("Seagrass");
        // The line of sight is tested to the main hero, not to mHuntGo.
        if (Physics.Linecast(transform.position, AppRoot.Instance.MainHero.position, layerMask))
        {
            State = EState.Sweem;
            GenerateNewPosition();
            
        }
    }

    protected bool IsLightNear(Vector3 pos)
    {
        return false;
    }

    protected void LookForKillSomeone()
    {
        // Only the main hero is a candidate. It is taken when it is not on the ignore stack,
        // closer than mHeroDetectDistance, and no LevelCollider, Seagrass or Dron collider lies on
        // the line to it.
        List<GameObject> interestList = new List<GameObject>();
        interestList.Add(AppRoot.Instance.MainHero.gameObject);

        foreach (var interest in interestList)
        {
            if (mUninterestingObjects.Contains(interest))
            {
                continue;
            }
            if (Vector3.Distance(interest.transform.position, transform.position) < mHeroDetectDistance)
            {
                if (IsLightNear(transform.position))
                {
                    continue;
                }
                
                // The shift operator binds tighter than |, so the three layer bits are OR-ed
                // together.
                int layerMask = 1 << LayerMask.NameToLayer("LevelCollider") | 1 << LayerMask.NameToLayer("Seagrass")  | 1 << LayerMask.NameToLayer("Dron");  
                RaycastHit hitInfo;
                if (!Physics.Linecast(transform.position, interest.transform.position, out hitInfo, layerMask))
                {
                    State = EState.Hunt;
                    navMeshAgent.speed = mHuntSpeed;
                    mHuntGo = interest;
                }
            }
        }
    }

    protected void GenerateNewFearPosition()
    {
        // The point mirrors the hero through the drone. A drone at (0,0,0) with the hero at
        // (3,0,4) gives (-3,0,-4); the stored target takes y 0, while the agent gets the full
        // point.
        Vector3 tempPosition = transform.position + (transform.position - AppRoot.Instance.MainHero.position)*1f;
        mTargetPosition = new Vector3(tempPosition.x, 0, tempPosition.z);

        navMeshAgent.SetDestination(tempPosition);
        
        mStartTargetDistance = Vector3.Distance(transform.position, tempPosition);
    }

    

    protected void GenerateNewPosition()
    {
        // The offset is drawn within floatDistance of the current position, and the stored target
        // is flattened to y 0. For example, (10,4,0) plus (5,-3,2) gives (15,0,2).
        Vector3 tempPosition = transform.position + UnityEngine.Random.insideUnitSphere * floatDistance;

        mTargetPosition = new Vector3(tempPosition.x, 0, tempPosition.z);
        
        while (IsLightNear(mTargetPosition))
        {
            // Retries sample around the world origin, not around the current position.
            tempPosition = UnityEngine.Random.insideUnitSphere * floatDistance;
            mTargetPosition = new Vector3(tempPosition.x, 0, tempPosition.z);
        }
        
        navMeshAgent.SetDestination(mTargetPosition);
        mStartTargetDistance = Vector3.Distance(transform.position, mTargetPosition);
    }

    /// <summary>
    /// Base death handling runs first, then the kill is reported, and then Dead locks the state
    /// machine.
    /// </summary>
    public override void Die()
    {
        base.Die();
        Steamworks.Instance.KillHunter();
        State = EState.Dead;
        
    }

    public override void Damage(float damageValue)
    {
       
        // Health here is the value before base.Damage runs for this hit.
        if (damageValue >= health * fearCoefficient)
        {
            State = EState.Fear;
            mDamageCounter++;
            SetSweemAnimationState();
        }
        
        base.Damage(damageValue);
    }

    int mDamageCounter;

    private void SetSweemAnimationState()
    {
        // The first and second frightening hits set animator values 3 and 4. Later hits write
        // nothing, so the animator keeps its last value.
        if (mDamageCounter == 1)
        {
            mAnimator.SetInteger("State", 3);
        }
        else if(mDamageCounter == 2)
        {
            mAnimator.SetInteger("State", 4);
        }
    }
    

    public override void Fear()
    {
        base.Fear();
        State = EState.Fear;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color= Color.red;
        // Draws the detection radius in the editor.
        Gizmos.DrawWireSphere(transform.position, mHeroDetectDistance);
        
    }
}

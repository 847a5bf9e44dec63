/*
 * Runs a passive fish that wanders between random NavMesh points and, once killed, becomes a
 * physics body pushed along +Z. Start picks the first destination. GameUpdate replaces it when the
 * agent wants to move slower than 1 unit/s after making some progress. The State setter performs
 * the one-time switch from agent to rigidbody on death.
 */
using System;
using UnityEngine;

public class NeutralFish : CreatureBase
{
    public enum EState
    {
        Sweem,
        Dead
    }

    protected Vector3 mTargetPosition;
    protected NeutralFish.EState mCurrentState;


    protected float mStartTargetDistance = float.MaxValue;
    public float fishFloatDistance = 30f;

    public NeutralFish.EState State
    {
        get { return mCurrentState; }
        set
        {
            if (value != mCurrentState)
            {
                if (value == NeutralFish.EState.Dead)
                {
                    mNavMeshAgent.Stop();
                    mNavMeshAgent.enabled = false;
                    name += " Dead";
                    rigidbody.isKinematic = false;
                    // Raises the centre of mass one unit above the pivot, which changes how the
                    // freed body tips.
                    rigidbody.centerOfMass = new Vector3(0,1f,0);
                    gameObject.layer = LayerMask.NameToLayer("Default");

                }
                mCurrentState = value;
            }
        }
    }
    

    protected override void Start()
    {
        base.Start();

        GenerateNewPosition();
    }

    protected override void GameUpdate()
    {
        base.GameUpdate();


        if (State == EState.Sweem)
        {

            float distance = Vector3.Distance(transform.position, mTargetPosition);

            // A fresh target keeps the distance it had at selection, so it is not replaced on the
            // same frame it was chosen.
            if (navMeshAgent.desiredVelocity.magnitude < 1 && distance != mStartTargetDistance)
            {
                GenerateNewPosition();
            }
        }
        else if (State == EState.Dead)
        {
            // Uses a tenth of the drone's push, scaled by frame time.
            rigidbody.AddForce(new Vector3(0, 0, 5000* Time.deltaTime));

        }
      
        

    }

    private void GenerateNewPosition()
    {
        // Samples around the world origin and keeps the fish's current height. For example, a
        // sample of (10,-7,4) at height 3 gives the target (10,3,4).
        Vector3 tempPosition = UnityEngine.Random.insideUnitSphere * fishFloatDistance;

        mTargetPosition = new Vector3(tempPosition.x, transform.position.y, tempPosition.z);

        navMeshAgent.SetDestination(mTargetPosition);
        mStartTargetDistance = Vector3.Distance(transform.position, mTargetPosition);
    }

    public override void Die()
    {
        base.Die();
        State = NeutralFish.EState.Dead;
       
    }

}

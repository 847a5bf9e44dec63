/*
 * Implements a floating mine that stays Inactive until the robot enters its trigger, then is
 * pulled toward the robot and explodes on contact. Leaving the trigger makes it Inactive again
 * with ten times the drag, so it drifts to a halt. A collision while Active or Inactive plays the
 * explosion effect and calls Die. The robot is also shocked, and any other collider sets off the
 * electric pass. Fear switches it to Feared, which silences it, enables gravity and stops the pull
 * and collision handling.
 */
using UnityEngine;

public class Mine : Explosive , ICreature {

    public enum EState
    {
        Active,
        Inactive,
        Explode,
        Feared
    }

    private GameObject mGraphics;
    private GameObject mBeep;

    /// <summary>
    /// Set directly without the setter, so the beep object keeps its scene state until the first
    /// assignment.
    /// </summary>
    private EState mCurrentState = EState.Inactive;

    private float usualDrag;

    protected override void Start()
    {
        base.Start();

        mGraphics = FindComponentInTree("Graphics");
        mBeep = FindComponentInTree("beep");

        usualDrag = rigidbody.drag;

        audio.pitch = 0.9f;
    }


    protected override void GameUpdate()
    {
        base.GameUpdate();

        // The pitch is reset each frame and then raised with speed, so a speed of 7 gives 0.9 +
        // 0.1 = 1.0.
        audio.pitch = 0.9f;
        if (State == EState.Active)
        {
            audio.pitch += rigidbody.velocity.magnitude / 70;
            Vector3 difference = AppRoot.Instance.HeroRobot.position - transform.position;
            float distance = difference.magnitude;
            float sqrDist = distance * distance;
            // The pull falls off with the square of the distance. At 2 units and a 0.02 s frame,
            // the force is 2.9 × 420 × 0.02 / 4 ≈ 6.1.
            rigidbody.AddForce(difference.normalized / sqrDist * 2.9f * Time.deltaTime * 420);
        }

    }

    void OnTriggerEnter(Collider collider)
    {
        if (State == EState.Inactive && collider.name == "Robot")
        {
            State = EState.Active;
            audio.Play();

            rigidbody.drag = usualDrag;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (State == EState.Active && collider.name == "Robot")
        {
            State = EState.Inactive;
            audio.Stop();

            rigidbody.drag = usualDrag * 10;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (State == EState.Active || State == EState.Inactive)
        {
            if (collision.collider.name == "Robot")
            {
                MakeExplosion();
                AppRoot.Instance.HeroRobot.RobotControllerComponent.EMPDamage(Constants.MineShockEnergy);
                // A robot already Shocked gets its shock time extended by Constants.RobotShockTime
                // instead of being shocked again.
                if (AppRoot.Instance.HeroRobot.State == RobotController.EState.Shocked)
                {
                    AppRoot.Instance.HeroRobot.RobotControllerComponent.schockTime += Constants.RobotShockTime;
                }
                else
                {
                    AppRoot.Instance.HeroRobot.State = RobotController.EState.Shocked;
                }
                Die();
            }
            else if (collision.collider.name == "Hero")
            {
                MakeExplosion();
                Die();
            }
            else
            {
                MakeExplosion();
                DestroyElectrics();
                Die();
            }
        }
    }

    #region ICreature implementation

    public void Die()
    {
        // The kill is reported to Steamworks, and the mine is dropped from SceneActors.Mines
        // before the object is destroyed.
        Steamworks.Instance.DestroyMine();

        AppRoot.Instance.SceneActors.Mines.Remove(gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Empty, so damage from other explosives never kills a mine.
    /// </summary>
    public void Damage(float damageValue)
    {

    }

	public void Fear()
	{
		State = EState.Feared;
	}
    #endregion

    #region Accessors
    /// <summary>
	/// Game object state
	/// </summary>
    public EState State
    {
        get { return mCurrentState; }
        set
        {
            // The beep object is on for both Active and Inactive, and the Explode state leaves it
            // unchanged.
            if (value == EState.Active)
            {
                mBeep.SetActive(true);
            }
            else if (value == EState.Inactive)
            {
                mBeep.SetActive(true);
            }
            else if (value == EState.Feared)
            {
                mBeep.SetActive(false);
                audio.Stop();

                rigidbody.useGravity = true;
            }

            mCurrentState = value;
        }
    }
    #endregion
}

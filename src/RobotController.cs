using System.Globalization;
using UnityEngine;

/// <summary>
/// The robot on "Robot", which the player steers: its state and energy, swimming by the axes, the
/// harpoon ("Fire1") and its pull, the hero's wait ("Fire2"), the projector, and the pick-ups it
/// touches (batteries, upgrades) and the hero hands it (treasures).
/// </summary>
public class RobotController : BaseBehaviour
{
    public enum EState
    {
        Sweem,
        Shocked,
        NoEnergy
    }

    public EState mCurrentState;

    /// <summary>
    /// Seconds of shock left; back to Sweem when it runs out.
    /// </summary>
    public float schockTime;

    public float mElectroValue = 1f;

    /// <summary>
    /// Seconds of work on a full charge.
    /// </summary>
    public float mElectroTime = 10f;

    public float pushForce = Constants.RobotDefaultPushForce;

    public GameObject garpoonArrowPrefab;

    public float garpoonLaunchForce = 500f;

    private GarpoonArrow mPulledArrow;

    private GameObject mGarpoonArrow;

    private Vector3 mSteeringDirection = Vector3.right;

    public EState State
    {
        get { return mCurrentState; }
        set
        {
            if (value == EState.Shocked)
            {
                schockTime = Constants.RobotShockTime;
            }
            else if (value == EState.NoEnergy)
            {
                ElectroValue = 0f;
            }
            mCurrentState = value;
        }
    }

    public float ElectroValue
    {
        get { return mElectroValue; }
        set { mElectroValue = Mathf.Clamp01(value); }
    }

    public RobotLogSystem LogSystem
    {
        get { return FindComponentInTree(typeof(RobotLogSystem), "Log") as RobotLogSystem; }
    }

    protected override void GameUpdate()
    {
        base.GameUpdate();

        if (State == EState.Shocked)
        {
            schockTime -= Time.deltaTime;
            if (schockTime <= 0)
            {
                State = EState.Sweem;
            }
        }

        if (State == EState.Sweem)
        {
            // The axes steer in the level plane: "Horizontal" along x, "Vertical" along z.
            Vector3 direction = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
            if (direction != Vector3.zero)
            {
                mSteeringDirection = direction.normalized;
            }
            rigidbody.AddForce(direction * pushForce * Time.deltaTime);

            if (Input.GetButtonDown("Fire1") && mGarpoonArrow == null)
            {
                mGarpoonArrow = Instantiate(garpoonArrowPrefab, transform.position, Quaternion.LookRotation(mSteeringDirection, Vector3.up)) as GameObject;
                mGarpoonArrow.rigidbody.AddForce(mSteeringDirection * garpoonLaunchForce);
            }
        }

        if (Input.GetButtonDown("Fire2"))
        {
            ToggleHeroWait();
        }

        if (mPulledArrow != null)
        {
            Pull();
        }
    }

    public void EMPDamage(float energy)
    {
        ElectroValue -= energy;
    }

    /// <summary>
    /// Invoked by a harpoon arrow that holds an object: from now on the object is pulled to the robot.
    /// </summary>
    public void PullObject()
    {
        foreach (GarpoonArrow arrow in FindObjectsOfType(typeof(GarpoonArrow)))
        {
            if (arrow.State == GarpoonArrow.EState.PullObject)
            {
                mPulledArrow = arrow;
            }
        }
    }

    private void Pull()
    {
        GameObject pulled = mPulledArrow.AttachedObject;
        float throwAway = mPulledArrow.throwAwayDistance;
        if (pulled != null && pulled.name == "OxygenBaloon")
        {
            throwAway = mPulledArrow.throwAwayOxygenBaloonDistance;
        }

        if (pulled != null && Vector3.Distance(pulled.transform.position, transform.position) > throwAway)
        {
            Vector3 direction = (transform.position - pulled.transform.position).normalized;
            pulled.rigidbody.AddForce(direction * mPulledArrow.pushForce * Time.deltaTime);
        }
        else
        {
            Destroy(mPulledArrow.gameObject);
            mPulledArrow = null;
            State = EState.Sweem;
        }
    }

    public void ToggleHeroWait()
    {
        Hero hero = AppRoot.Instance.MainHero;
        hero.MoveState = hero.MoveState == HeroMoveStates.Wait ? HeroMoveStates.Idle : HeroMoveStates.Wait;
    }

    public void PickThresure(GameObject go)
    {
        AppRoot.Instance.SceneThresures.Remove(go);
        ActionNotify("Pick", go);
    }

    public void TurnProjector(bool on)
    {
        AppRoot.Instance.HeroRobot.Spotlight.enabled = on;
        AppRoot.Instance.HeroRobot.DirectedLight.enabled = on;
    }

    /// <summary>
    /// A battery adds its capacity to the energy; an upgrade named "Key,value" adds the value to
    /// the PlayerPrefs float Key (1 when the name has no value) and the hero applies it.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Battery")
        {
            RobotBattery battery = other.GetComponent(typeof(RobotBattery)) as RobotBattery;
            ElectroValue += battery.capacity;
            AppRoot.Instance.SceneBatteries.Remove(other.gameObject);
            ActionNotify("Pick", other.gameObject);
        }
        else if (other.tag == "Upgrade")
        {
            string[] words = other.name.Split(',');
            float value = words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1f;
            PlayerPrefs.SetFloat(words[0], PlayerPrefs.GetFloat(words[0], 0f) + value);
            AppRoot.Instance.MainHero.HeroControllerComponent.ApplyUpgrades();
            AppRoot.Instance.SceneUpgrades.Remove(other.gameObject);
            ActionNotify("Pick", other.gameObject);
        }
    }
}

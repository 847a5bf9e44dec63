/*
 * Wraps the scene object named Robot, which Awake locates once, and exposes its transform, lights
 * and RobotController. Only the GameObject itself is cached, and State, ElectroValue and Log
 * forward straight to the controller. If Awake cannot find the object it only logs a warning, and
 * later property reads then throw on the null reference.
 */
using UnityEngine;

public class Robot
{
    private static string mGameObjectName = "Robot";

    private GameObject mGameObject;

    public GameObject gameObject
    {
        get
        {
            return mGameObject;
        }
    }

    public Transform transform
    {
        get
        {
            return mGameObject.transform;
        }
    }

    public Vector3 position
    {
        get
        {
            return transform.position;
        }
    }

    public Rigidbody rigidbody
    {
        get
        {
            return transform.rigidbody;
        }
    }

    /// <summary>
    /// Both lights are searched for by child name, Light here and LightSpot below, on every read
    /// and never stored.
    /// </summary>
    public Light Spotlight
    {
        get
        {
            return
                BaseBehaviour.UtilFindInTree(gameObject, typeof(Light), "Light") as Light;
        }
    }

    public Light DirectedLight
    {
        get
        {
            return
                BaseBehaviour.UtilFindInTree(gameObject, typeof(Light), "LightSpot") as Light;
        }
    }

    /// <summary>
    /// GetComponent runs on every access, including each read through State, ElectroValue and Log.
    /// </summary>
    public RobotController RobotControllerComponent
    {
        get
        {
            return gameObject.GetComponent(typeof(RobotController)) as RobotController;
        }
    }

    public RobotController.EState State
    {
        get
        {
            return RobotControllerComponent.State;
        }
        set
        {
            RobotControllerComponent.State = value;
        }
    }

    public float ElectroValue
    {
        get
        {
            return RobotControllerComponent.ElectroValue;
        }
        set
        {
            RobotControllerComponent.ElectroValue = value;
        }
    }

    public RobotLogSystem Log
    {
        get
        {
            return RobotControllerComponent.LogSystem;
        }
    }

    public void Awake()
    {
        mGameObject = GameObject.Find(mGameObjectName);
        if (mGameObject == null)
        {
            Debug.LogWarning("Cannot find object template " + mGameObjectName);
        }
    }
}

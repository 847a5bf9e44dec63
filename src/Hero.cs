/*
 * Gives the rest of the game one handle on the hero. Awake looks the scene object up once by name,
 * and each property then reads from that object, its transform, or its HeroController component.
 * The component is fetched anew on every access, not cached. MoveState, OxygenLevel, Speach and
 * Die all go through it, so they need that component on the object.
 */
using UnityEngine;

/// <summary>
/// Wraps the scene object named "Hero". Every accessor dereferences it and needs a successful
/// Awake.
/// </summary>
public class Hero
{
    private static string mGameObjectName = "Hero";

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

    public HeroController HeroControllerComponent
    {
        get
        {
            // The as-cast yields null when the object has no HeroController, and the members built
            // on this property then fail on that null.
            return gameObject.GetComponent(typeof(HeroController)) as HeroController;
        }
    }

    public HeroMoveStates MoveState
    {
        get
        {
            return HeroControllerComponent.MoveState;
        }
        set
        {
            HeroControllerComponent.MoveState = value;
        }
    }

    public OxygenHeroBaloon OxygenLevel
    {
        get
        {
            return HeroControllerComponent.OxygenBaloon;
        }
    }

    public AudioSource Speach
    {
        get
        {
            return HeroControllerComponent.Speach;
        }
    }

    public TextMesh Subtitles
    {
        get
        {
            return BaseBehaviour.UtilFindInTree(gameObject, typeof(TextMesh), "Subtitles") as TextMesh;
        }
    }

    public void Die()
    {
        MoveState = HeroMoveStates.Dead;
    }

    public void Awake()
    {
        // Unity's GameObject.Find returns only active objects, so an inactive hero leaves
        // mGameObject null and every accessor fails later.
        mGameObject = GameObject.Find(mGameObjectName);
        if (mGameObject == null)
        {
            Debug.LogWarning("Cannot find object template " + mGameObjectName);
        }
    }
}

/*
 * Wraps the scene object named Game Music, which Awake locates once, and exposes its transform,
 * its MusicManager and its audio volume. The manager is fetched again on every access, and Volume
 * reads and writes the object's AudioSource directly. If Awake finds nothing it only logs a
 * warning; gameObject then returns null, and the other properties throw on that null reference.
 */
using UnityEngine;

public class Music
{
    private static string mGameObjectName = "Game Music";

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


    public MusicManager MusicManagerComponent
    {
        get
        {
            return gameObject.GetComponent(typeof(MusicManager)) as MusicManager;
        }
    }

    public float Volume
    {
        get
        {
            return gameObject.audio.volume;
        }
        set
        {
            gameObject.audio.volume = value;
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

using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a blank engine before and after each test, and a level scene built from the
/// example's pieces (AppRoot, Steamworks, camera, "Hero" at the origin, "Robot" beside him) plus
/// what the test adds.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        EngineHost.Reset();
    }

    public void Dispose()
    {
        EngineHost.Reset();
    }

    /// <summary>
    /// Loads level `level` (scene level + 1) with the test's own objects, then runs one frame.
    /// </summary>
    protected static void Level(Action extra = null, int level = 1)
    {
        EngineHost.RegisterScene(level + 1, "level" + level, delegate
        {
            Scenes.SteamworksObject();
            Scenes.AppRootObject();
            Scenes.Camera();
            Scenes.Hero(Vector3.zero);
            Scenes.Robot(new Vector3(0.5f, 0f, 0f));
            if (extra != null)
            {
                extra();
            }
        });
        Application.LoadLevel(level + 1);
        EngineHost.Frame();
    }

    protected static Hero MainHero
    {
        get { return AppRoot.Instance.MainHero; }
    }

    protected static HeroController HeroCtl
    {
        get { return AppRoot.Instance.MainHero.HeroControllerComponent; }
    }

    protected static RobotController RobotCtl
    {
        get { return AppRoot.Instance.HeroRobot.RobotControllerComponent; }
    }

    protected static int Stat(string name)
    {
        return Steamworks.SteamInterface.Stats.GetStatInt(name).IntValue;
    }

    /// <summary>
    /// A collision with `other` at its position, sent to `go` as the engine would.
    /// </summary>
    protected static void Hit(GameObject go, GameObject other, float speed = 10f)
    {
        go.SendMessage("OnCollisionEnter", new Collision(other.collider, Vector3.right * speed, other.transform.position));
    }

    /// <summary>
    /// A trigger point (child of `parent`, trigger sphere of radius 1 with MultyTriggerPoint).
    /// </summary>
    protected static GameObject Point(GameObject parent, string name, Vector3 position, float radius = 1f)
    {
        GameObject point = Scenes.Child(parent, name);
        point.transform.position = position;
        SphereCollider trigger = point.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = radius;
        point.AddComponent<MultyTriggerPoint>();
        return point;
    }
}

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

    protected static ManagedSteam.Stats Stats
    {
        get { return Steamworks.SteamInterface.Stats; }
    }

    protected static int Stat(string name)
    {
        return Stats.GetStatInt(name).IntValue;
    }

    /// <summary>Moves `body` (the hero when null) to `at`, then runs `seconds` of frames.</summary>
    protected static void Put(Vector3 at, float seconds = 0.02f, GameObject body = null)
    {
        (body ?? MainHero.gameObject).transform.position = at;
        EngineHost.Run(seconds);
    }

    /// <summary>
    /// A collision with `other` at its position, sent to `go` as the engine would.
    /// </summary>
    protected static void Hit(GameObject go, GameObject other, float speed = 10f)
    {
        go.SendMessage("OnCollisionEnter", new Collision(other.collider, Vector3.right * speed, other.transform.position));
    }
}

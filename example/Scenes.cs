using UnityEngine;

/// <summary>
/// The game's scenes built in code, as the engine's editor would have saved them: 0 "splash",
/// 1 "start" (the menu), 2 "level1". The pieces are public so tests can build their own levels.
/// The level lies in the x-z plane (z is up on screen); the camera looks down from above.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene(0, "splash", BuildSplash);
        EngineHost.RegisterScene(1, "start", BuildStart);
        EngineHost.RegisterScene(2, "level1", BuildLevel1);
    }

    public static void BuildSplash()
    {
        new GameObject("Splash").AddComponent<Animator>();
        AppRootObject();
        SteamworksObject();
    }

    public static void BuildStart()
    {
        AppRootObject();
        GameMusic();
    }

    /// <summary>
    /// A current carries the robot off to the right unless the player steers it; the hero, six units
    /// behind, follows it through the current (losing control inside) and hears two lines; he picks
    /// up an oxygen balloon past the current; a loose crate lies ahead for the harpoon; a mine the
    /// robot wakes homes on it and shocks it; the hero breathes a little at an oxygen station and
    /// drowns when the 25 s of oxygen are gone.
    /// </summary>
    public static void BuildLevel1()
    {
        AppRootObject();
        Camera();
        GameMusic();
        SpeachSystem(("LevelStart", new Vector3(-6f, 0f, 0f), "StartHint"), ("Current", new Vector3(2.5f, 0f, 0f), "Level1Line"));
        Hero(new Vector3(-6f, 0f, 0f), 25f);
        Robot(new Vector3(0.5f, 0f, 0f));
        Stream(new Vector3(2.5f, 0f, 0f), 2f, Vector3.right, 400f);
        OxygenBaloon(new Vector3(6f, 0f, 0f), 0.1f);
        Crate(new Vector3(10f, 0f, 0f));
        OxygenStation(new Vector3(6f, 0f, 0f), 0.1f);
        Mine(new Vector3(8.5f, 0f, 1.5f));
    }

    public static GameObject AppRootObject()
    {
        GameObject root = new GameObject("AppRoot");
        root.AddComponent<AppRoot>();
        return root;
    }

    public static GameObject SteamworksObject()
    {
        GameObject steamworks = new GameObject("Steamworks");
        steamworks.AddComponent<Steamworks>();
        return steamworks;
    }

    public static GameObject Camera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 10f, 0f);
        camera.AddComponent<Camera>();
        return camera;
    }

    private static AudioClip[] mTracks;

    /// <summary>"Game Music" with one silent two-minute track per music index (0 menu, 1-4 levels), the same clips in every scene.</summary>
    public static GameObject GameMusic()
    {
        GameObject music = new GameObject("Game Music");
        music.AddComponent<AudioSource>();
        if (mTracks == null)
        {
            mTracks = new AudioClip[5];
            for (int i = 0; i < mTracks.Length; i++)
            {
                mTracks[i] = Clip("Music" + i, 120f);
            }
        }
        music.AddComponent<MusicManager>().mAudioClips = mTracks;
        return music;
    }

    public static GameObject Hero(Vector3 position, float oxygenTime = 30f)
    {
        GameObject hero = Floating("Hero", position, 100f, 2f);
        hero.layer = LayerMask.NameToLayer("Hero");
        hero.AddComponent<SphereCollider>().radius = 0.5f;
        hero.AddComponent<AudioSource>();

        HeroController controller = hero.AddComponent<HeroController>();
        controller.die1 = Blank("Die1");
        controller.die2 = Blank("Die2");
        controller.dynamitePrefab = EngineHost.Prefab(Constants.DynamiteName, dynamite =>
        {
            Dynamite script = dynamite.AddComponent<Dynamite>();
            script.stoneFall = Blank("StoneFall");
            script.explosions = new[] { Blank("DynamiteExplosion") };
            Child(dynamite, "Flare");
        });
        controller.sludgePrefab = Blank("Sludge");
        controller.pickUp = Blank("PickUp");
        controller.oxygenBaloonUse = Blank("OxygenBaloonUse");
        controller.chainCollision = Blank("ChainCollision");
        controller.collisionMetall = Blank("CollisionMetall");
        controller.collisionsStone = new[] { Blank("CollisionStone1"), Blank("CollisionStone2") };
        controller.collisionWood = Blank("CollisionWood");
        controller.forsage = Blank("Forsage");

        GameObject graphics = Child(hero, "Graphics");
        Animator animator = graphics.AddComponent<Animator>();
        EngineHost.ClipEvent(animator, "State", (int)EAnimState.Turn, 0.5f, "EndTurn");
        EngineHost.ClipEvent(animator, "State", (int)EAnimState.StartPickingUp, 0.3f, "TakeInHand");
        EngineHost.ClipEvent(animator, "State", (int)EAnimState.StartPickingUp, 0.6f, "FinishPicking");
        graphics.AddComponent<HeroAnimationSync>();
        Child(hero, "OxygenBaloon").AddComponent<OxygenHeroBaloon>().oxygenTime = oxygenTime;
        Child(hero, "Speach").AddComponent<AudioSource>();
        Child(hero, "MoveEffect").AddComponent<AudioSource>();
        Child(hero, "Blood").SetActive(false);
        Child(hero, "Subtitles").AddComponent<TextMesh>();
        return hero;
    }

    /// <summary>
    /// The robot, with its harpoon: an arrow on the robot's layer (the two don't collide) with a
    /// light body, a collider, the "Rope" line and the impact effects.
    /// </summary>
    public static GameObject Robot(Vector3 position)
    {
        GameObject robot = Floating("Robot", position, 10f, 1f);
        robot.layer = LayerMask.NameToLayer("Robot");
        robot.AddComponent<SphereCollider>().radius = 0.5f;
        RobotController controller = robot.AddComponent<RobotController>();
        controller.garpoonArrowPrefab = EngineHost.Prefab("GarpoonArrow", arrow =>
        {
            arrow.layer = robot.layer;
            Rigidbody body = arrow.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.drag = 0.5f;
            arrow.AddComponent<SphereCollider>().radius = 0.2f;
            GarpoonArrow script = arrow.AddComponent<GarpoonArrow>();
            script.sludgePrefab = Blank("Sludge");
            script.impactChain = Blank("ImpactChain");
            script.impactFish = Blank("ImpactFish");
            script.impactMetal = Blank("ImpactMetal");
            script.impactWood = Blank("ImpactWood");
            script.impactStone = Blank("ImpactStone");
            Child(arrow, "Rope").AddComponent<LineRenderer>();
        });
        Child(robot, "Light").AddComponent<Light>();
        Child(robot, "LightSpot").AddComponent<Light>();
        GameObject log = Child(robot, "Log");
        log.AddComponent<TextMesh>();
        log.AddComponent<RobotLogSystem>();
        return robot;
    }

    /// <summary>
    /// "SpeachSystem" with TriggerSpeach. Each point is a once-only trigger (radius 1) for the hero
    /// that plays a silent 2.5 s line with that subtitle key (src/Strings.txt); two random remarks.
    /// </summary>
    public static GameObject SpeachSystem(params (string name, Vector3 position, string subtitle)[] points)
    {
        GameObject system = new GameObject("SpeachSystem");
        TriggerSpeach speach = system.AddComponent<TriggerSpeach>();
        speach.triggerNames = new string[points.Length];
        speach.speaches = new AudioClip[points.Length];
        speach.speachSubtitles = new string[points.Length];
        speach.isOnceSpeachesPlay = new bool[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            speach.triggerNames[i] = points[i].name;
            speach.speaches[i] = Clip(points[i].name, 2.5f);
            speach.speachSubtitles[i] = points[i].subtitle;
            speach.isOnceSpeachesPlay[i] = true;
            Point(system, points[i].name, points[i].position);
        }
        speach.randomSpeaches = new[] { Clip("Remark1", 2f), Clip("Remark2", 2f) };
        speach.randomSpeachProbabilites = new[] { 1f, 1f };
        speach.randomSpeachSubtitles = new[] { "Oxygen", "StartHint" };
        speach.thresureSound = new AudioClip[0];
        speach.thresureSubtitles = new string[0];
        speach.deathSound = new AudioClip[0];
        speach.deathSubtitles = new string[0];
        speach.deathCounts = new int[0];
        return system;
    }

    /// <summary>A current: a trigger sphere pushing bodies along `direction` (the robot twice as hard).</summary>
    public static GameObject Stream(Vector3 position, float radius, Vector3 direction, float forceMagnitude)
    {
        GameObject stream = new GameObject("Stream");
        stream.transform.position = position;
        stream.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
        Trigger(stream, radius);
        stream.AddComponent<ParticleSystem>();
        stream.AddComponent<Stream>().forceMagnitude = forceMagnitude;
        return stream;
    }

    /// <summary>A loose crate floating in the water, for the harpoon to pull.</summary>
    public static GameObject Crate(Vector3 position)
    {
        GameObject crate = Floating("Crate", position, 500f, 2f);
        crate.AddComponent<SphereCollider>().radius = 0.5f;
        return crate;
    }

    /// <summary>An oxygen balloon that the hero picks up: "OxygenBaloon" (trigger) under its root.</summary>
    public static GameObject OxygenBaloon(Vector3 position, float oxygenValue)
    {
        GameObject root = new GameObject("Baloon");
        GameObject baloon = Child(root, "OxygenBaloon");
        baloon.transform.position = position;
        Trigger(baloon, 0.3f);
        baloon.AddComponent<OxygenBaloon>().oxygenValue = oxygenValue;
        return baloon;
    }

    /// <summary>Pumps oxygen into a hero below the threshold inside its trigger (radius 1).</summary>
    public static GameObject OxygenStation(Vector3 position, float oxygenCapacity = 0.5f)
    {
        GameObject station = new GameObject("OxygenStation");
        station.transform.position = position;
        Trigger(station, 1f);
        station.AddComponent<AudioSource>().clip = Clip("StationIdle", 2f);
        OxygenStation script = station.AddComponent<OxygenStation>();
        script.oxygenCapacity = oxygenCapacity;
        script.chargingSound = Clip("StationCharging", 2f);
        script.stationActivation = Blank("StationActivation");
        Child(station, "GreenLight");
        return station;
    }

    /// <summary>
    /// A mine that wakes when the robot enters its trigger (radius 3), homes on it and blows up on
    /// touching anything with its body (radius 0.3).
    /// </summary>
    public static GameObject Mine(Vector3 position)
    {
        GameObject mine = Floating("Mine", position, 5f, 1f);
        mine.tag = "Mine";
        Trigger(mine, 3f);
        mine.AddComponent<SphereCollider>().radius = 0.3f;
        mine.AddComponent<AudioSource>().clip = Clip("MineBeep", 1f);
        mine.AddComponent<Mine>().explosions = new[] { Blank("MineExplosion") };
        Child(mine, "Graphics");
        Child(mine, "beep");
        return mine;
    }

    /// <summary>
    /// A trigger point: a child of `parent` at `position` with a trigger sphere and MultyTriggerPoint,
    /// which passes its trigger messages to the parent's trigger scripts.
    /// </summary>
    public static GameObject Point(GameObject parent, string name, Vector3 position, float radius = 1f)
    {
        GameObject point = Child(parent, name);
        point.transform.position = position;
        Trigger(point, radius);
        point.AddComponent<MultyTriggerPoint>();
        return point;
    }

    /// <summary>A trigger sphere of that radius on the object.</summary>
    private static void Trigger(GameObject go, float radius)
    {
        SphereCollider trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = radius;
    }

    /// <summary>An object at the position with a floating body (no gravity) of that mass and drag.</summary>
    private static GameObject Floating(string name, Vector3 position, float mass, float drag)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.mass = mass;
        body.drag = drag;
        return go;
    }

    /// <summary>A silent clip of that length.</summary>
    public static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    /// <summary>A placeholder prefab: an empty object outside the scene.</summary>
    public static GameObject Blank(string name)
    {
        return EngineHost.Prefab(name);
    }

    /// <summary>A child at the parent's position.</summary>
    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}

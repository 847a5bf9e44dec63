/*
 * Checks the TriggerBase family by placing trigger objects at fixed points and moving the hero,
 * the robot or another body into them with Put. Make gives each trigger an AudioSource with a 5 s
 * clip and a point named after it, which gameObjectName links to. Probe counts the enter, stay,
 * exit and timed callbacks. The other tests assert the hero, robot, camera, music, level or stats
 * state each trigger should leave at entry and exit. Some tests call Level again partway through
 * to start from a fresh scene.
 */
using UnityEngine;
using Xunit;

public class TriggerTests : GameTest
{
    /// <summary>
    /// P, Q and R lie on the z axis, clear of the hero at the origin and the robot at x 0.5.
    /// </summary>
    private static readonly Vector3 P = new Vector3(0f, 0f, 5f);
    private static readonly Vector3 Q = new Vector3(0f, 0f, -5f);
    private static readonly Vector3 R = new Vector3(0f, 0f, 10f);

    private sealed class Probe : TriggerBase
    {
        public int enters, stays, exits, timed;

        public override void EnterAction(GameObject sender)
        {
            enters++;
        }

        public override void StayAction(GameObject sender)
        {
            stays++;
        }

        public override void ExitAction(GameObject sender)
        {
            exits++;
        }

        protected override void TimeActivated()
        {
            timed++;
        }
    }

    /// <summary>A trigger object with its script and one point "name" + "Point" at `at`.</summary>
    private static T Make<T>(string name, Vector3 at, float radius = 1f) where T : TriggerBase
    {
        GameObject go = new GameObject(name);
        // The 5 s clip gives triggers that play their own sound something to play.
        go.AddComponent<AudioSource>().clip = Scenes.Clip(name, 5f);
        T trigger = go.AddComponent<T>();
        // Only the point named here reports to the trigger; any other point added to the same
        // object does not.
        trigger.gameObjectName = name + "Point";
        Scenes.Point(go, name + "Point", at, radius);
        return trigger;
    }

    [Fact]
    public void Points_route_listed_activator_at_named_point_and_once_fire_disables()
    {
        Level();
        Probe probe = Make<Probe>("Probe", P);
        Scenes.Point(probe.gameObject, "Other", Q);
        // The robot is not one of Probe's activators, so moving it into P counts nothing.
        Put(P, 0.02f, RobotCtl.gameObject);
        Put(new Vector3(0.5f, 0f, 0f), 0.02f, RobotCtl.gameObject);
        // Q holds the point Other, not ProbePoint, so the hero standing there counts nothing
        // either.
        Put(Q);
        Assert.Equal(0, probe.enters + probe.stays + probe.exits);
        Put(P, 0.06f);
        // Three frames inside give one enter on the first frame and a stay on each of the next
        // two.
        Assert.Equal(new[] { 1, 2, 0 }, new[] { probe.enters, probe.stays, probe.exits });
        Put(Vector3.zero);
        Assert.Equal(1, probe.exits);
        // With isOnceFire the next entry still counts, then ProbePoint's collider is disabled, so
        // the third visit adds nothing.
        probe.isOnceFire = true;
        Put(P);
        Put(Vector3.zero);
        Put(P);
        Assert.Equal(2, probe.enters);
        Assert.False(GameObject.Find("ProbePoint").collider.enabled);
    }

    [Fact]
    public void Delay_repeats_TimeActivated_and_guarded_scripts_act_once()
    {
        Level();
        Probe probe = Make<Probe>("Probe", R);
        probe.delay = 0.1f;
        TriggerOxygen oxygen = Make<TriggerOxygen>("Oxygen", R);
        oxygen.delay = 0.1f;
        oxygen.oxygenValue = 0.3f;
        EngineHost.Run(0.5f);
        // The hero never reaches R, yet TimeActivated repeats every 0.1 s: four or five times in
        // 0.5 s, depending on frame timing.
        Assert.InRange(probe.timed, 4, 5);
        Assert.InRange(MainHero.OxygenLevel.Value, 0.65f, 0.7f);
    }

    [Fact]
    public void Deadly_triggers_kill_the_hero_unless_a_rocket_disarmed_them()
    {
        Level();
        Make<TriggerDieActivated>("Deadly", P).activeTime = 0.2f;
        TriggerPoison poison = Make<TriggerPoison>("Poison", Q);
        // The poison also reacts to the robot, and as a once-fire trigger its first victim uses it
        // up.
        poison.activatorNames = new[] { "Hero", "Robot" };
        poison.isOnceFire = true;
        GameObject rocket = new GameObject("Skyrocket(Clone)");
        rocket.AddComponent<Rigidbody>().useGravity = false;
        rocket.AddComponent<SphereCollider>();
        // A body named Skyrocket(Clone) entering P first disarms the deadly trigger, so the hero
        // survives his first visit.
        Put(P, 0.02f, rocket);
        Put(P);
        // The robot takes the poison and runs out of energy, and the hero entering Q afterwards is
        // spared.
        Put(Q, 0.02f, RobotCtl.gameObject);
        Put(Q);
        Assert.NotEqual(HeroMoveStates.Dead, HeroCtl.MoveState);
        Assert.Equal(RobotController.EState.NoEnergy, RobotCtl.State);
        // Waiting 0.3 s, longer than the 0.2 s activeTime, arms the deadly trigger again, so the
        // next entry kills the hero.
        Put(Vector3.zero, 0.3f);
        Put(P);
        Assert.Equal(HeroMoveStates.Dead, HeroCtl.MoveState);
        Level();
        Make<TriggerDie>("Die", P);
        Put(P);
        Assert.Equal(HeroMoveStates.Dead, HeroCtl.MoveState);
        Level();
        // A default poison trigger kills the hero on entry.
        Make<TriggerPoison>("Poison", P);
        Put(P);
        Assert.Equal(HeroMoveStates.Dead, HeroCtl.MoveState);
    }

    [Fact]
    public void Hero_triggers_set_values_and_restore_them_at_exit()
    {
        Level();
        Make<TriggerOxygen>("Oxygen", P).oxygenValue = 0.5f;
        Make<TriggerOxygenSpeed>("OxygenSpeed", P).oxygenCapacityDelta = 10f;
        Make<TriggerMass>("Mass", P).heroMass = 5f;
        Make<TriggerHide>("Hide", P);
        HeroCtl.HideState = EHideState.Unhided;
        Put(P);
        Assert.InRange(MainHero.OxygenLevel.Value, 0.49f, 0.5f);
        // oxygenCapacityDelta 10 raises oxygenTime from 30 to 40 while inside; at exit it goes
        // back to 30, and mass goes from 5 back to 100.
        Assert.Equal(40f, MainHero.OxygenLevel.oxygenTime);
        Assert.Equal(5f, MainHero.rigidbody.mass);
        Assert.Equal(EHideState.Hided, HeroCtl.HideState);
        Put(Vector3.zero);
        Assert.Equal(30f, MainHero.OxygenLevel.oxygenTime);
        Assert.Equal(100f, MainHero.rigidbody.mass);
        Assert.Equal(EHideState.Unhided, HeroCtl.HideState);
        Make<TriggerToxic>("Toxic", Q).toxicEffect = Scenes.Blank("ToxicEffect");
        Put(Q);
        Assert.Equal(HeroController.EHealthState.EnteringPoisoned, HeroCtl.HealthState);
        // The toxic effect is instantiated, so its clone appears under the name with (Clone)
        // appended.
        Assert.NotNull(GameObject.Find("ToxicEffect(Clone)"));
    }

    [Fact]
    public void Speed_triggers_set_direction_or_speed_and_magnet_pulls_inside()
    {
        Level();
        Make<TriggerSpeedVector>("Vector", P).speedVector = Vector3.right;
        Make<TriggerSpeedMagnitude>("Magnitude", Q).speedMagnitude = 10f;
        TriggerMagnite magnet = Make<TriggerMagnite>("Magnet", R, 4f);
        magnet.powerCurve = new AnimationCurve(new Keyframe(0f, 5000f), new Keyframe(1f, 5000f));
        MainHero.rigidbody.drag = 0f;
        MainHero.rigidbody.velocity = new Vector3(3f, 0f, 4f);
        Put(P);
        // Velocity (3, 0, 4) has magnitude 5; the vector trigger keeps it and points it along x,
        // giving (5, 0, 0).
        Assert.Equal(5f, MainHero.rigidbody.velocity.x, 3);
        Assert.Equal(0f, MainHero.rigidbody.velocity.z, 3);
        Put(Q);
        // The magnitude trigger keeps direction x and sets length 10, giving (10, 0, 0).
        Assert.Equal(10f, MainHero.rigidbody.velocity.x, 3);
        Assert.Equal(0f, MainHero.rigidbody.velocity.z, 3);
        MainHero.rigidbody.velocity = Vector3.zero;
        // Drag is 0 and the hero stands 2 units short of R, inside the radius of 4, so the
        // constant 5000 pull gives him z speed toward R within 0.1 s.
        Put(R - new Vector3(0f, 0f, 2f), 0.1f);
        Assert.True(MainHero.rigidbody.velocity.z > 1f);
        // The magnet's sound plays only while the hero is inside.
        Assert.True(magnet.audio.isPlaying);
        Put(Vector3.zero);
        Assert.False(magnet.audio.isPlaying);
    }

    [Fact]
    public void Toggle_triggers_flip_objects_components_and_controls_back_at_exit()
    {
        Level();
        GameObject thing = new GameObject("Thing");
        TriggerEnableDisable toggle = Make<TriggerEnableDisable>("Toggle", P);
        toggle.go = thing;
        toggle.ExitActionGO = true;
        // ExitActionGO restores the object at exit, and soundOn plays the trigger's clip on entry.
        toggle.soundOn = true;
        LoopRotator spin = new GameObject("Spin").AddComponent<LoopRotator>();
        Make<TriggerEnableDisableComponent>("Component", P).component = spin;
        GameObject[] controls = { new GameObject("Mouse"), new GameObject("Keys"), new GameObject("Pad") };
        AppRoot.Instance.ControllerType = EControllerType.Keyboard;
        Make<TriggerEnableDisableControll>("Control", P).gos = controls;
        Put(P);
        Assert.False(thing.activeSelf);
        Assert.True(toggle.audio.isPlaying);
        Assert.False(spin.enabled);
        // With keyboard control only the middle control object, Keys, is switched off on entry.
        Assert.Equal(new[] { true, false, true }, System.Array.ConvertAll(controls, c => c.activeSelf));
        Put(Vector3.zero);
        Assert.True(thing.activeSelf);
        // The component trigger leaves LoopRotator disabled after exit, unlike the object and
        // control toggles.
        Assert.False(spin.enabled);
        Assert.True(controls[1].activeSelf);
    }

    [Fact]
    public void Door_trigger_pulls_the_lever_at_most_once_per_delay()
    {
        Level();
        GameObject lever = new GameObject("Lever");
        lever.AddComponent<AudioSource>();
        GameObject gate = Scenes.Child(lever, "Gate");
        gate.AddComponent<AudioSource>();
        gate.AddComponent<Gate>();
        TriggerDoor door = Make<TriggerDoor>("Door", P);
        door.leverTrigger = lever.AddComponent<LeverTrigger>();
        door.TimeDelay = 0.5f;
        // Time runs past the 0.5 s delay first, so the first entry may pull the lever.
        EngineHost.Run(0.5f);
        Put(P);
        Put(Vector3.zero);
        // The re-entry just after the first pull is inside the delay and ignored; 0.2 s later the
        // gate has moved to z between -5 and -4.
        Put(P, 0.2f);
        Assert.InRange(gate.transform.position.z, -5f, -4f);
        Put(Vector3.zero, 0.4f);
        // This entry is more than 0.5 s after the first pull, so the lever is pulled again and the
        // gate comes back to near z 0.
        Put(P, 0.4f);
        Assert.InRange(gate.transform.position.z, -0.5f, 0f);
    }

    [Fact]
    public void Horror_darkens_and_mutes_at_entry_and_restores_at_exit_point()
    {
        TriggerHorror horror = null;
        GameObject thing = null;
        Level(delegate
        {
            Scenes.GameMusic().audio.volume = 0.6f;
            Scenes.SpeachSystem();
            horror = Make<TriggerHorror>("Horror", P);
            horror.disableGameObjectName = "Out";
            horror.isOnceFire = true;
            horror.activatingGameObject = thing = new GameObject("Thing");
            Scenes.Point(horror.gameObject, "Out", Q);
        });
        Robot robot = AppRoot.Instance.HeroRobot;
        Put(P, 0.1f);
        // After 0.1 s inside, both robot lights have faded almost to 0 and the music is silent.
        Assert.InRange(robot.Spotlight.intensity, 0.001f, 0.02f);
        Assert.InRange(robot.DirectedLight.intensity, 0.001f, 0.02f);
        Assert.Equal(0f, AppRoot.Instance.MusicModel.Volume);
        // Push forces are cut from 40000 and 1500 to 20000 and 600 until the Out point at Q
        // restores them.
        Assert.Equal(20000f, HeroCtl.pushForce);
        Assert.Equal(600f, RobotCtl.pushForce);
        // The speech system is paused for the length of the horror.
        Assert.Equal(TriggerSpeach.EState.Pause, AppRoot.Instance.SpeachSystemModel.TriggerSpeachComponent.State);
        Assert.False(thing.activeSelf);
        Put(Q, 0.1f);
        Assert.Equal(0.6f, AppRoot.Instance.MusicModel.Volume);
        Assert.Equal(40000f, HeroCtl.pushForce);
        Assert.Equal(1500f, RobotCtl.pushForce);
        Assert.Equal(TriggerSpeach.EState.Idle, AppRoot.Instance.SpeachSystemModel.TriggerSpeachComponent.State);
        Assert.True(thing.activeSelf);
        // Oxygen time is raised so the 48 s wait below can run.
        MainHero.OxygenLevel.oxygenTime = 1000f;
        EngineHost.Run(44f);
        Assert.True(horror != null);
        EngineHost.Run(4f);
        // The once-fire horror object still exists after 44 s and is destroyed by 48 s.
        Assert.True(horror == null);
    }

    [Fact]
    public void Camera_triggers_shake_back_after_last_key_and_zoom_up_by_distance()
    {
        Level();
        Transform camera = Camera.main.transform;
        TriggerShake shake = Make<TriggerShake>("Shake", P);
        shake.xShakeDelta = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.1f, 1f));
        shake.yShakeDelta = new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(0.1f, 0.5f));
        TriggerZoom zoom = Make<TriggerZoom>("Zoom", Q);
        zoom.distance = 2f;
        zoom.speed = 10f;
        Put(P);
        // The base position (0, 10, 0) gets the x curve on x and the y curve on z, giving (1, 10,
        // 0.5).
        Assert.Equal(new Vector3(1f, 10f, 0.5f), camera.localPosition);
        Put(Vector3.zero);
        Put(P);
        EngineHost.Run(0.2f);
        // 0.2 s after the re-entry, past the curves' last key at 0.1, the camera is back at its
        // base.
        Assert.Equal(new Vector3(0f, 10f, 0f), camera.localPosition);
        Put(Q, 1f);
        Assert.Equal(TriggerZoom.EState.Idle, zoom.State);
        // After 1 s at speed 10 the zoom is done and the camera height is 10 + 2 = 12.
        Assert.InRange(camera.localPosition.y, 11.9f, 12f);
    }

    [Fact]
    public void Rotation_and_steam_triggers_drive_rotators_and_achievement()
    {
        Level();
        LoopRotator loop = new GameObject("Loop").AddComponent<LoopRotator>();
        Make<TriggerRotation>("Rotation", P).rotator = loop;
        StepRotator step = new GameObject("Step").AddComponent<StepRotator>();
        step.Y = true;
        step.rotationSpeed = 600f;
        // The step rotator starts Idle, so the trigger's step is the only thing turning it.
        step.mCurrentState = StepRotator.EState.Idle;
        Make<TriggerStepRotation>("Step", P).rotator = step;
        Make<TriggerSteamAchievment>("Steam", P).achiementName = "SECRET";
        Put(P, 0.1f);
        Assert.Equal(30f, loop.rotationSpeed);
        // One entry turns the step rotator 30 degrees about y, with 1 degree tolerance.
        Assert.Equal(30f, Quaternion.Angle(step.transform.rotation, Quaternion.identity), 1);
        Assert.True(Stats.GetAchievement("SECRET"));
        Put(Vector3.zero);
        Put(P, 0.1f);
        // A second entry brings it back to the identity rotation.
        Assert.Equal(0f, Quaternion.Angle(step.transform.rotation, Quaternion.identity), 1);
    }

    [Fact]
    public void Level_triggers_load_previous_jump_next_and_a_reached_level()
    {
        foreach (int index in new[] { 3, 4, 5, 9, 11 })
        {
            // Empty scenes are registered so each teleport target can load.
            EngineHost.RegisterScene(index, "level" + (index - 1), delegate { });
        }
        // From level 9 (scene 10), mode 0 loads scene 9, mode 1 loads jumpLevel 4 as scene 5, and
        // mode 2 loads scene 11.
        int[] expected = { 9, 5, 11 };
        for (int mode = 0; mode < 3; mode++)
        {
            Level(null, 9);
            TriggerTeleport teleport = Make<TriggerTeleport>("Teleport", P);
            teleport.mode = (TriggerTeleport.EMode)mode;
            teleport.jumpLevel = 4;
            MainHero.OxygenLevel.Value = 0.5f;
            Put(P);
            Assert.Equal(expected[mode], Application.loadedLevel);
        }
        // Across the three runs, the oxygen of 0.5 is saved under level 9's key and the level 9
        // completion achievement is set.
        Assert.InRange(PlayerPrefs.GetFloat("OxygenLevel 9"), 0.49f, 0.5f);
        Assert.True(Stats.GetAchievement("9_LEVEL_COMPLETE"));
        Level();
        PlayerPrefs.SetInt("LevelArrived", 3);
        TriggerLevelBack back = Make<TriggerLevelBack>("Back", P);
        Put(P);
        // The back trigger's object is gone once the level it loads replaces the scene.
        Assert.True(back == null);
        Assert.Equal(AppRoot.Instance.LevelToLoad, Application.loadedLevelName);
        Assert.InRange(Application.loadedLevel, 2, 4);
    }
}

/*
 * Drives the robot through input axes and keys, harpoon launches and hits, mines, shock, poison,
 * the log display, pickups, upgrades and a projector zone, checking RobotController state and
 * scene objects after engine steps. EngineHost members are imported statically, so Run, Frame,
 * PressKey and SetAxis appear as bare calls, and S aliases the controller's state enum. Move
 * places a named object and runs one frame so triggers react before the next assertion. Body makes
 * a gravity-free sphere rigidbody, optionally under a new parent whose name picks the impact
 * material. The robot starts at (0.5, 0, 0), which several position checks use as reference.
 */
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;
using S = RobotController.EState;

public class RobotTests : GameTest
{
    /// <summary>
    /// Points on the horizontal plane, with y fixed at 0.
    /// </summary>
    static Vector3 At(float x, float z)
    {
        return new Vector3(x, 0f, z);
    }

    static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    static void Move(string name, Vector3 position)
    {
        Find(name).transform.position = position;
        Frame();
    }

    static GameObject Item(string name, string tag)
    {
        // Placed at x 20, out of reach, until a test moves it in.
        GameObject go = Body(name, 20f, 0f);
        go.tag = tag;
        go.collider.isTrigger = true;
        return go;
    }

    static GameObject Body(string name, float x, float z, string parent = null)
    {
        GameObject go = parent == null ? new GameObject(name) : Scenes.Child(new GameObject(parent), name);
        go.transform.position = At(x, z);
        go.AddComponent<SphereCollider>();
        go.AddComponent<Rigidbody>().useGravity = false;
        return go;
    }

    /// <summary>
    /// Copy of the controller's arrow prefab, so hits can be tested without a Fire1 launch.
    /// </summary>
    static GameObject Arrow()
    {
        return (GameObject)Object.Instantiate(RobotCtl.garpoonArrowPrefab);
    }

    [Fact]
    public void Axes_steer_the_robot_by_its_push_force_which_a_horror_lowers()
    {
        TriggerHorror horror = null;
        Level(() =>
        {
            Scenes.GameMusic();
            Scenes.SpeachSystem();
            horror = new GameObject("Horror").AddComponent<TriggerHorror>();
        });
        SetAxis("Horizontal", 1f);
        SetAxis("Vertical", 1f);
        Run(1f);
        // Displacement from the start after 1 s of full input on both axes. Equal x and z show the
        // diagonal is not biased.
        Vector3 full = RobotCtl.transform.position - At(0.5f, 0f);
        Assert.True(full.x > 0.5f);
        Assert.Equal(full.x, full.z, 3);
        // The horror lowers the push force. After velocity is zeroed, another second of travel
        // covers only 40 to 42 percent of the first.
        horror.State = TriggerHorror.EState.EnterHorror;
        Frame();
        RobotCtl.rigidbody.velocity = Vector3.zero;
        float x = RobotCtl.transform.position.x;
        Run(1f);
        Assert.InRange((RobotCtl.transform.position.x - x) / full.x, 0.4f, 0.42f);
    }

    [Fact]
    public void Fire1_launches_one_harpoon_that_pulls_a_crate_to_the_robot()
    {
        GameObject crate = null;
        Level(() => crate = Scenes.Crate(At(6f, 0f)));
        // Two presses 0.3 s apart still give a single arrow, which has flown along x past 1.5.
        PressKey("Fire1");
        Run(0.3f);
        PressKey("Fire1");
        Frame();
        GameObject arrow = Find("GarpoonArrow(Clone)");
        Assert.True(arrow.transform.position.x > 1.5f && arrow.transform.position.z == 0f);
        Assert.Single(Object.FindObjectsOfType(typeof(GarpoonArrow)));
        // Within 3 s of hitting the crate, the arrow is gone and the crate is within 2 units of
        // the robot.
        Hit(arrow, crate);
        Run(3f);
        Assert.True(arrow == null && Vector3.Distance(crate.transform.position, RobotCtl.transform.position) <= 2f);
    }

    [Fact]
    public void Fire2_starts_and_ends_the_heros_wait()
    {
        Level();
        PressKey("Fire2");
        Frame();
        Assert.Equal(HeroMoveStates.Wait, MainHero.MoveState);
        PressKey("Fire2");
        Frame();
        Assert.Equal(HeroMoveStates.Idle, MainHero.MoveState);
    }

    [Fact]
    public void Shocked_robot_neither_swims_nor_launches()
    {
        Level();
        // Shocked blocks both axis input and Fire1: the robot stays at its start and no arrow
        // exists.
        RobotCtl.State = S.Shocked;
        SetAxis("Horizontal", 1f);
        PressKey("Fire1");
        Run(1f);
        Assert.Equal(At(0.5f, 0f), RobotCtl.transform.position);
        Assert.Null(Find("GarpoonArrow(Clone)"));
    }

    [Fact]
    public void Log_fades_lines_in_turn_and_ElectricBlue_logs()
    {
        Level(() =>
        {
            ElectricBlue blue = Body("Electric", 0f, 1f).AddComponent<ElectricBlue>();
            Scenes.Child(blue.gameObject, "Graphics").AddComponent<Animator>();
            blue.shockEffect = blue.stunning = Scenes.Blank("Shock");
        });
        RobotLogSystem log = RobotCtl.LogSystem;
        TextMesh text = log.GetComponent<TextMesh>();
        // Starts faded so the fade-in can be observed.
        text.color = Constants.SubtitlesFadeOutColor;
        // The shock writes its line first, so StartHint waits its turn. The oxygen line shows
        // first, fades in after 0.6 s, and is in FadeOut 3.1 s later; then the hint text appears.
        Find("Electric").SendMessage("OnTriggerEnter", MainHero.gameObject.collider);
        log.AddLog("StartHint");
        Frame();
        Assert.Equal("Oxygen -20%", text.text);
        Run(0.6f);
        Assert.Equal(Constants.SubtitlesFadeInColor, text.color);
        Run(3.1f);
        Assert.Equal(RobotLogSystem.EState.FadeOut, log.State);
        Run(0.5f);
        Assert.Equal("Follow the robot", text.text);
        // Once the hero is Dead, the text colour stops changing.
        MainHero.MoveState = HeroMoveStates.Dead;
        Color color = text.color;
        Run(1f);
        Assert.Equal(color, text.color);
    }

    [Fact]
    public void Harpoon_hits_leave_or_pull_a_body()
    {
        Level(() =>
        {
            Scenes.Child(new GameObject("Metall"), "Plate").AddComponent<SphereCollider>();
            Body("Electric", 3f, 0f, "Wood");
            Body("Mine", 3f, 0f, "Stone");
            Body("BigDron", 3f, 0f);
            Body("Node", 3f, 2f).AddComponent<ConfigurableJoint>();
            Body("Crate", 5.5f, 0f);
        });
        // Each target is hit while the robot is forced into NoEnergy. The arrow is destroyed and
        // the robot returns to Sweem each time, and the five impact effects below must all exist.
        foreach (string target in new[] { "Plate", "Electric", "Mine", "BigDron", "Node" })
        {
            RobotCtl.State = S.NoEnergy;
            GameObject arrow = Arrow();
            Hit(arrow, Find(target));
            Frame();
            Assert.True(arrow == null && RobotCtl.State == S.Sweem);
        }
        foreach (string impact in new[] { "ImpactMetal", "ImpactWood", "ImpactStone", "Sludge", "ImpactChain" })
        {
            Assert.NotNull(Find(impact + "(Clone)"));
        }
        // Hitting the jointed node removes its joint.
        Assert.Null(Find("Node").GetComponent<ConfigurableJoint>());
        GameObject pulled = Arrow();
        Hit(pulled, Find("Crate"));
        // The rope endpoints are read one frame after the crate moves.
        RobotCtl.State = S.NoEnergy;
        Move("Crate", At(5.5f, 1f));
        LineRenderer rope = Find("Rope").GetComponent<LineRenderer>();
        Assert.Equal(At(0.5f, 0f), rope.GetPosition(0));
        Assert.Equal(At(0f, 1f), rope.GetPosition(1));
        // The crate stays put for 0.4 s. Within another second it is pulled past x 2.5, the arrow
        // is gone, and the robot is back to Sweem.
        Run(0.4f);
        Assert.Equal(5.5f, Find("Crate").transform.position.x);
        Run(1f);
        Assert.True(pulled == null && Find("Crate").transform.position.x < 2.5f && RobotCtl.State == S.Sweem);
    }

    [Fact]
    public void Mine_homes_on_robot_and_shocks_it_or_blows_up()
    {
        GameObject[] mines = new GameObject[5];
        Level(() =>
        {
            for (int i = 0; i < 5; i++)
            {
                mines[i] = Scenes.Mine(At(30f, 10f * i));
            }
            Body("Electric", 30f, 31f).AddComponent<Electric>().tag = "Electric";
            Scenes.Child(Find("Electric"), "Graphics").AddComponent<Animator>();
        });
        GameObject mine = mines[0];
        Mine script = mine.GetComponent<Mine>();
        // Near the robot the mine activates, beeps at a pitch above 0.9 and closes in. Far away it
        // becomes Inactive and silent with drag 10, and its drag returns to 1 back in range.
        Move("Mine", At(0.5f, 3.2f));
        Run(0.5f);
        Assert.True(script.State == Mine.EState.Active && mine.audio.isPlaying && mine.audio.pitch > 0.9f && mine.transform.position.z < 3.2f);
        Move("Mine", At(30f, 0f));
        Assert.True(script.State == Mine.EState.Inactive && !mine.audio.isPlaying && mine.rigidbody.drag == 10f);
        Move("Mine", At(0.5f, 3.2f));
        Assert.Equal(1f, mine.rigidbody.drag);
        // Striking the robot explodes the mine, shocks the robot and drops the mine from
        // SceneActors.Mines.
        Hit(mine, Find("Robot"));
        Assert.True(Find("MineExplosion(Clone)") != null && RobotCtl.State == S.Shocked);
        Assert.DoesNotContain(mine, AppRoot.Instance.SceneActors.Mines);
        // A second mine hit gives schockTime 6 and ElectroValue 0.6.
        Hit(mines[1], Find("Robot"));
        Assert.Equal(6f, RobotCtl.schockTime);
        Assert.Equal(0.6f, RobotCtl.ElectroValue, 4);
        // Further mines hit the hero and the Electric, which ends Dead. A feared mine hits the
        // robot. Four destructions are counted, mines[3] is gone, and the feared mine sinks below
        // y 0 with its beep off.
        Hit(mines[2], MainHero.gameObject);
        Hit(mines[3], Find("Electric"));
        mines[4].GetComponent<Mine>().Fear();
        Hit(mines[4], Find("Robot"));
        Frame();
        Assert.Equal(Electric.EState.Dead, Find("Electric").GetComponent<Electric>().State);
        Assert.Equal(4, Stat("MINES_DESTROYED"));
        Assert.True(mines[3] == null && mines[4].transform.position.y < 0f);
        Assert.False(mines[4].GetComponent<Mine>().FindComponentInTree("beep").activeSelf);
    }

    [Fact]
    public void Robot_shock_poison_and_debug_energy()
    {
        Level(() =>
        {
            TriggerPoison poison = new GameObject("Poison").AddComponent<TriggerPoison>();
            poison.activatorNames = new[] { "Robot" };
            poison.gameObjectName = "Gas";
            Scenes.Point(poison.gameObject, "Gas", At(0f, 20f));
            new GameObject("Debug").AddComponent<TextMesh>().gameObject.AddComponent<RobotDebugInfo>();
        });
        // The shock lasts between 2.9 and 3.1 s before the robot returns to Sweem.
        RobotCtl.State = S.Shocked;
        Run(2.9f);
        Assert.Equal(S.Shocked, RobotCtl.State);
        Run(0.2f);
        Assert.Equal(S.Sweem, RobotCtl.State);
        // EMPDamage of 0.2 leaves ElectroValue at 0.8, which the debug text shows as EleL.
        RobotCtl.EMPDamage(0.2f);
        Frame();
        Assert.Equal("AllT:3\nAfterD:3\nEleL:0.80\nEleT:8.0 ", Find("Debug").GetComponent<TextMesh>().text);
        // The gas point reaching the robot drains energy to 0 and sets NoEnergy.
        Move("Gas", At(0.5f, 0f));
        Assert.True(RobotCtl.State == S.NoEnergy && RobotCtl.ElectroValue == 0f);
    }

    [Fact]
    public void Robot_picks_battery_upgrade_and_treasure()
    {
        Level(() =>
        {
            TriggerSpeach speach = Scenes.SpeachSystem().GetComponent<TriggerSpeach>();
            speach.thresureSound = new[] { Scenes.Clip("Gold", 2f) };
            speach.thresureSubtitles = new[] { "StartHint" };
            FirstLevelSpeach first = new GameObject("First").AddComponent<FirstLevelSpeach>();
            first.audioClips = new[] { null, null, Scenes.Clip("BatteryLine", 0.04f), null };
            first.subtitles = new[] { "", "", "Oxygen", "" };
            Item("RobotBattery", "Battery").AddComponent<RobotBattery>();
            Item("OxygenTime,15", "Upgrade");
            Item("Gold", "Thresure");
        });
        // The battery raises energy from 0.5 to 0.8 and plays the line at index 2 of the
        // first-level clips.
        RobotCtl.ElectroValue = 0.5f;
        Move("RobotBattery", At(0.5f, 0f));
        Assert.Equal(0.8f, RobotCtl.ElectroValue, 4);
        Assert.Equal("BatteryLine", MainHero.Speach.clip.name);
        // The upgrade named OxygenTime,15 gives an oxygenTime of 45 after ApplyUpgrades.
        Move("OxygenTime,15", At(0.5f, 0f));
        HeroCtl.ApplyUpgrades();
        Assert.Equal(45f, MainHero.OxygenLevel.oxygenTime);
        // Gold counts as picked only after the Graphics object receives TakeInHand.
        Move("Gold", Vector3.zero);
        Frame();
        Find("Graphics").SendMessage("TakeInHand");
        Frame();
        Assert.Equal(1, AppRoot.Instance.SceneThresures.ThresuresWasPicked);
        Assert.Equal("Gold", MainHero.Speach.clip.name);
        Assert.True(Find("RobotBattery") == null && Stat("BATTERIES") == 1 && Stat("UPGRADES_OXYGEN") == 1);
    }

    [Fact]
    public void Other_upgrade_names_count_their_own_stat()
    {
        Level();
        foreach (string name in new[] { "SonarDistance", "SonarTime,2", "HarpoonLaunchForce", "HarpoonPullForce", "UpgradeDefender", "EnergyTime,5" })
        {
            // Stats follow the name prefix: two sonar, two harpoon, one defend, one energy and no
            // oxygen upgrades.
            Find("Robot").SendMessage("OnTriggerEnter", Item(name, "Upgrade").collider);
        }
        string[] stats = { "SONAR", "HARPOON", "DEFEND", "ENERGY", "OXYGEN" };
        Assert.Equal(new[] { 2, 2, 1, 1, 0 }, System.Array.ConvertAll(stats, n => Stat("UPGRADES_" + n)));
    }

    [Fact]
    public void Projector_zone_turns_lights_off_and_widens_spot()
    {
        Level(() =>
        {
            GameObject projector = new GameObject("Projector");
            TriggerLightOnOff lights = projector.AddComponent<TriggerLightOnOff>();
            TriggerSpotAngle spot = projector.AddComponent<TriggerSpotAngle>();
            lights.gameObjectName = spot.gameObjectName = "Zone";
            lights.enterEffect = Scenes.Blank("Dark");
            spot.deltaRange = 10f;
            Scenes.Point(projector, "Zone", At(0f, 20f));
        });
        Robot robot = AppRoot.Instance.HeroRobot;
        Light light = robot.Spotlight, spotLight = robot.DirectedLight;
        // Entering the zone spawns Dark, turns both lights off and widens the spot angle by
        // deltaRange, from 30 to 40. Leaving reverses all of it.
        Move("Zone", Vector3.zero);
        Assert.NotNull(Find("Dark(Clone)"));
        Assert.True(!light.enabled && !spotLight.enabled && spotLight.spotAngle == 40f);
        Move("Zone", At(0f, 20f));
        Assert.True(light.enabled && spotLight.enabled && spotLight.spotAngle == 30f);
    }
}

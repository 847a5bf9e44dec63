/*
 * Exercises the hero's movement states, pickups, dynamite, poisoning, boost, oxygen and death.
 * Each test places objects, moves the robot or the hero, advances EngineHost time and then asserts
 * on HeroCtl, MainHero and scene state. Each test calls Level first, some with a callback that
 * adds objects before the checks begin, and then drives the scene through the helpers below. Lead
 * places the robot relative to the hero's current position before running the engine, so most
 * movement checks depend on that offset and on the elapsed seconds. Boost compares oxygen before
 * and after a single Jump frame, so it returns what one boost cost.
 */
using UnityEngine;
using Xunit;
using EHealthState = HeroController.EHealthState;

public class HeroTests : GameTest
{
    /// <summary>
    /// Child found under the hero controller by name. The sign of its localScale.x shows which way
    /// the hero faces, and its Animator carries the state checked after death.
    /// </summary>
    private static GameObject Graphics
    {
        get { return HeroCtl.FindComponentInTree("Graphics"); }
    }

    /// <summary>
    /// Places the hero at z on the forward axis, then sets the robot half a unit to its right and
    /// runs 0.04 s so triggers at the new spot can react.
    /// </summary>
    private static void Put(float z)
    {
        MainHero.transform.position = Vector3.forward * z;
        Lead(0.5f, 0.04f);
    }

    private static void AssertMove(HeroMoveStates state)
    {
        Assert.Equal(state, HeroCtl.MoveState);
    }

    /// <summary>
    /// The offset is taken from the hero's current position, so repeated calls keep the robot the
    /// same distance away even after the hero moves. Negative x puts the robot behind the hero.
    /// </summary>
    private static void Lead(float x, float seconds = 0.02f)
    {
        RobotCtl.transform.position = MainHero.position + Vector3.right * x;
        EngineHost.Run(seconds);
    }

    /// <summary>
    /// Instantiated copies get the "(Clone)" suffix, so this detects a spawned effect rather than a
    /// named scene object.
    /// </summary>
    private static bool Spawned(string name)
    {
        return GameObject.Find(name + "(Clone)") != null;
    }

    /// <summary>
    /// Bare sphere collider at a position. SetParent receives null when no parent is given, which
    /// leaves the object at the scene root. The tests below use trigger bodies for pickups and
    /// solid ones for walls and plates.
    /// </summary>
    private static GameObject Body(string name, Vector3 at, GameObject parent = null, bool trigger = false)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.transform.position = at;
        go.AddComponent<SphereCollider>().isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// A result near zero means the boost was refused. Example: 0.5 before and 0.45 after gives
    /// 0.05 spent.
    /// </summary>
    private static float Boost()
    {
        float oxygen = MainHero.OxygenLevel.Value;
        EngineHost.PressKey("Jump");
        EngineHost.Frame();
        return oxygen - MainHero.OxygenLevel.Value;
    }

    [Fact]
    public void Hero_follows_robot_turns_and_waits()
    {
        Level();
        // With the robot 5 units to the right for half a second, the hero must follow it with
        // positive x speed.
        Lead(5f, 0.5f);
        AssertMove(HeroMoveStates.FollowRobot);
        Assert.True(MainHero.rigidbody.velocity.x > 0.5f);
        // A robot level with the hero stops the following.
        Lead(0f);
        AssertMove(HeroMoveStates.Idle);
        // A robot behind the hero triggers Turn. After 0.6 s the graphics are mirrored to scale x
        // -1 and following resumes.
        Lead(-5f, 0.04f);
        AssertMove(HeroMoveStates.Turn);
        EngineHost.Run(0.6f);
        Assert.Equal(-1f, Graphics.transform.localScale.x);
        AssertMove(HeroMoveStates.FollowRobot);
        // ToggleHeroWait flips waiting on and off. While the hero waits, the robot at -5 is
        // ignored.
        RobotCtl.ToggleHeroWait();
        Lead(-5f);
        AssertMove(HeroMoveStates.Wait);
        RobotCtl.ToggleHeroWait();
        AssertMove(HeroMoveStates.Idle);
        // Waiting is toggled off again, and a robot 20 units away leaves the hero Idle, so
        // following has a maximum range.
        RobotCtl.ToggleHeroWait();
        Lead(20f);
        AssertMove(HeroMoveStates.Idle);
    }

    [Fact]
    public void Hero_picks_up_dynamite_oxygen_and_treasure()
    {
        GameObject dynamite = null, baloon = null, gold = null;
        Level(() =>
        {
            dynamite = Body(Constants.DynamiteName, Vector3.forward * 5f, null, true);
            baloon = Scenes.OxygenBaloon(Vector3.forward * 10f, 0.3f);
            gold = Body("Gold", Vector3.forward * 15f, null, true);
            gold.tag = "Thresure";
        });
        string robotAction = null;
        RobotCtl.OnAction += (source, e) => robotAction = e.Info + " " + e.go.name;
        // Oxygen starts at half, and the huge oxygenTime keeps drain from moving the 0.8 result,
        // which comes from the balloon's 0.3.
        MainHero.OxygenLevel.Value = 0.5f;
        MainHero.OxygenLevel.oxygenTime = 1e6f;
        // Items sit at z 5, 10 and 15, so step i puts the hero on item i. Each step must enter
        // StartPickingUp and be back to Idle within 0.6 s.
        for (int i = 1; i <= 3; i++)
        {
            Put(5f * i);
            AssertMove(HeroMoveStates.StartPickingUp);
            EngineHost.Run(0.6f);
            AssertMove(HeroMoveStates.Idle);
        }
        // Picked objects are destroyed, and Unity's overloaded null check then makes each
        // reference compare equal to null.
        Assert.True(HeroCtl.mDynamiteCount == 1 && dynamite == null && baloon == null && gold == null);
        Assert.Equal(0.8f, MainHero.OxygenLevel.Value, 0.01f);
        Assert.Equal(1, Stat("OXYGEN_BALLONS"));
        // One treasure picked and a scene count of 0.
        Assert.Equal((1, 0), (AppRoot.Instance.SceneThresures.ThresuresWasPicked, AppRoot.Instance.SceneThresures.Count));
        // The robot reports the pickup as its Info followed by the object name.
        Assert.Equal("Pick Gold", robotAction);
    }

    [Fact]
    public void Dynamite_planted_once_on_destructable_then_blasts()
    {
        GameObject wall = null;
        Level(() => wall = Body("Destructable", Vector3.right * 2f));
        string action = null;
        HeroCtl.OnAction += (source, e) => action = e.Info;
        // Two dynamites and two hits, yet only one is planted: the count drops from 2 to 1 and the
        // wall gains a single child.
        HeroCtl.mDynamiteCount = 2;
        Hit(MainHero.gameObject, wall);
        Hit(MainHero.gameObject, wall);
        GameObject planted = BaseBehaviour.UtilFindInTree(wall, Constants.DynamiteFiring);
        Assert.Equal(Dynamite.EState.Firing, planted.GetComponent<Dynamite>().State);
        Assert.Equal((1, 1), (wall.transform.childCount, HeroCtl.mDynamiteCount));
        Assert.Equal("ExplodeDynamite", action);
        // After 5.1 s the charge is gone, the stone fall and explosion have spawned, and the
        // nearby hero is dead.
        EngineHost.Run(5.1f);
        Assert.True(planted == null && Spawned("StoneFall") && Spawned("DynamiteExplosion"));
        AssertMove(HeroMoveStates.Dead);
    }

    [Fact]
    public void Shock_poisons_hero_who_recovers_after_ten_seconds()
    {
        Electric trap = null;
        Level(() =>
        {
            trap = Body("Electric", Vector3.forward * 2f).AddComponent<Electric>();
            trap.shockEffect = Scenes.Blank("Shock");
            trap.stunning = Scenes.Blank("Stunning");
            Scenes.Child(trap.gameObject, "Graphics").AddComponent<Animator>();
        });
        // The trap's trigger callback is invoked directly with the hero's collider instead of
        // waiting for a physics contact.
        trap.gameObject.SendMessage("OnTriggerEnter", MainHero.gameObject.collider);
        Assert.Equal(EHealthState.EnteringPoisoned, HeroCtl.HealthState);
        // Poisoning halves oxygenTime from 30 to 15. Once Poisoned, pushForce is about 25000;
        // after recovery it is back to 40000.
        Assert.Equal(15f, HeroCtl.OxygenBaloon.oxygenTime);
        // Forcing Wait here lets the later check confirm that recovery clears it. After 10.5 s in
        // total the hero is Normal and not waiting.
        HeroCtl.MoveState = HeroMoveStates.Wait;
        EngineHost.Run(1.5f);
        Assert.Equal(EHealthState.Poisoned, HeroCtl.HealthState);
        Assert.InRange(HeroCtl.pushForce, 25000f, 25001f);
        Assert.NotEqual(Vector3.zero, MainHero.rigidbody.velocity);
        EngineHost.Run(9f);
        Assert.Equal(EHealthState.Normal, HeroCtl.HealthState);
        Assert.Equal(30f, HeroCtl.OxygenBaloon.oxygenTime);
        Assert.InRange(HeroCtl.pushForce, 39999f, 40001f);
        Assert.True(HeroCtl.FindComponentInTree("Stunning") == null);
        Assert.NotEqual(HeroMoveStates.Wait, HeroCtl.MoveState);
    }

    [Fact]
    public void Second_poisoning_while_poisoned_halves_nothing()
    {
        Level(() =>
        {
            TriggerToxic toxic = new GameObject("Toxic").AddComponent<TriggerToxic>();
            toxic.toxicEffect = Scenes.Blank("ToxicEffect");
            // However often the trigger acts with its 4 s delay, oxygenTime is still 15 after 9 s,
            // not 7.5, so poisoning does not stack. Six seconds later it is back to 30.
            toxic.delay = 4f;
        });
        EngineHost.Run(9f);
        Assert.Equal(15f, HeroCtl.OxygenBaloon.oxygenTime);
        EngineHost.Run(6f);
        Assert.Equal(EHealthState.Normal, HeroCtl.HealthState);
        Assert.Equal(30f, HeroCtl.OxygenBaloon.oxygenTime);
    }

    [Fact]
    public void Boost_pushes_following_hero_for_oxygen()
    {
        Level();
        Lead(5f, 0.5f);
        float speed = MainHero.rigidbody.velocity.x;
        // A boost while following costs exactly Constants.HeroForsageOxygen.
        Assert.Equal(Constants.HeroForsageOxygen, Boost(), 0.001f);
        EngineHost.Frame();
        // One more frame adds over 2 to the x speed. The Forsage effect is parented to the hero,
        // so it travels with it.
        Assert.True(MainHero.rigidbody.velocity.x > speed + 2f);
        Assert.Equal(MainHero.transform, GameObject.Find("Forsage(Clone)").transform.parent);
    }

    [Fact]
    public void Boost_refused_when_not_following_too_soon_or_poisoned()
    {
        Level();
        // While standing still, no oxygen is spent.
        Assert.True(Boost() < 0.01f);
        Lead(5f, 0.1f);
        // While following, the first boost costs oxygen but an immediate second one is refused.
        Assert.True(Boost() > 0.01f);
        Assert.True(Boost() < 0.01f);
        // The hero is Poisoned after 2 s, and the boost is refused even with FollowRobot forced.
        HeroCtl.HealthState = EHealthState.EnteringPoisoned;
        EngineHost.Run(2f);
        Assert.Equal(EHealthState.Poisoned, HeroCtl.HealthState);
        HeroCtl.MoveState = HeroMoveStates.FollowRobot;
        Assert.True(Boost() < 0.01f);
    }

    [Fact]
    public void Oxygen_drains_from_saved_level_colours_indicator_and_kills()
    {
        PlayerPrefs.SetFloat("OxygenLevel 1", 0.1f);
        PlayerPrefs.SetFloat("OxygenTime", 10f);
        SpriteRenderer sprite = null;
        Level(() =>
        {
            // With ignoreGlobalOxygen off, the balloon takes its values from the saved prefs.
            GameObject.Find("OxygenBaloon").GetComponent<OxygenHeroBaloon>().ignoreGlobalOxygen = false;
            OxygenHeroIndicator indicator = new GameObject("Indicator").AddComponent<OxygenHeroIndicator>();
            sprite = indicator.gameObject.AddComponent<SpriteRenderer>();
            indicator.colorGradient = new Gradient { colorKeys = new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.blue, 1f) } };
        }, 2);
        OxygenHeroBaloon baloon = HeroCtl.OxygenBaloon;
        string action = null;
        baloon.OnAction += (source, e) => action = e.Info;
        HeroCtl.ApplyUpgrades();
        // ApplyUpgrades turns the saved 10 s into 40 s.
        Assert.Equal(40f, baloon.oxygenTime);
        Assert.Equal(0.1f, baloon.Value, 0.002f);
        // The gradient runs from red to blue, so a blue of 0.1 matches the 0.1 oxygen level.
        Assert.Equal(0.1f, sprite.color.b, 0.002f);
        EngineHost.Run(1f);
        // One second drains 0.025, which is 1/40 with oxygenTime 40. The remaining 0.075 lasts
        // about 3 s, so 3.1 s more empties it and the hero dies with NoOxygen.
        Assert.Equal(0.075f, baloon.Value, 0.002f);
        EngineHost.Run(3.1f);
        AssertMove(HeroMoveStates.Dead);
        Assert.Equal("NoOxygen", action);
    }

    [Fact]
    public void Oxygen_station_refills_low_hero_until_empty()
    {
        OxygenStation station = null;
        Level(() => station = Scenes.OxygenStation(Vector3.forward * 5f, 0.1f).GetComponent<OxygenStation>());
        // At 0.9 oxygen the hero is not low, so the station keeps its full 0.1.
        MainHero.OxygenLevel.Value = 0.9f;
        Put(5f);
        Assert.Equal(0.1f, station.oxygenCapacity);
        // At 0.5 the station hands over its capacity and becomes Empty with its green light off.
        // After that the level only falls, because an empty station gives nothing more.
        MainHero.OxygenLevel.Value = 0.5f;
        EngineHost.Run(0.6f);
        Assert.Equal(OxygenStation.EState.Empty, station.State);
        Assert.False(station.FindComponentInTree("GreenLight").activeSelf);
        float full = MainHero.OxygenLevel.Value;
        Assert.Equal(0.58f, full, 0.01f);
        EngineHost.Run(0.6f);
        Assert.True(MainHero.OxygenLevel.Value < full);
    }

    [Fact]
    public void Hero_dies_silently_once_and_is_counted()
    {
        Level();
        AudioSource speach = MainHero.Speach;
        speach.clip = Scenes.Clip("Line", 5f);
        speach.Play();
        // Death stops and clears the speech, hides the subtitles, sets the Dead animator state,
        // enables gravity and spawns one of two death effects.
        MainHero.Die();
        Assert.True(!speach.isPlaying && speach.clip == null);
        Assert.False(MainHero.Subtitles.gameObject.activeSelf);
        Assert.Equal((int)EAnimState.Dead, Graphics.GetComponent<Animator>().GetInteger("State"));
        Assert.True(MainHero.rigidbody.useGravity);
        Assert.True(Spawned("Die1") || Spawned("Die2"));
        // A second Die call with the state reset to Idle still ends in Dead, while the GameOver
        // count stays at 1.
        MainHero.MoveState = HeroMoveStates.Idle;
        MainHero.Die();
        AssertMove(HeroMoveStates.Dead);
        Assert.Equal(1, PlayerPrefs.GetInt(Constants.GameOver));
    }

    [Fact]
    public void Impacts_spawn_effects_by_material_and_one_per_chain()
    {
        GameObject chain = null;
        Level(() =>
        {
            Body("MetallPlate", Vector3.forward * 10f, new GameObject("Metall"));
            Body("StonePlate", Vector3.forward * 10f, new GameObject("Stone"));
            Body("WoodPlate", Vector3.forward * 10f, new GameObject("Wood"));
            chain = new GameObject("Chain");
            Body("Node1", Vector3.forward * 10f, chain);
            Body("Node2", Vector3.forward * 11f, chain);
        });
        // A hit with the lower value 1 spawns no effect, so weak impacts are ignored.
        Hit(MainHero.gameObject, GameObject.Find("MetallPlate"), 1f);
        Assert.False(Spawned("CollisionMetall"));
        foreach (string name in new[] { "MetallPlate", "StonePlate", "WoodPlate", "Node1", "Node2" })
        {
            Hit(MainHero.gameObject, GameObject.Find(name));
        }
        // The effect is chosen by the parent's name: Metall, Stone (sludge plus one of two stone
        // effects) and Wood.
        Assert.True(Spawned("CollisionMetall") && Spawned("Sludge") && Spawned("CollisionWood"));
        Assert.True(Spawned("CollisionStone1") || Spawned("CollisionStone2"));
        // The chain gains exactly one child, so hits on both nodes yield a single attached object.
        Assert.Equal(3, chain.transform.childCount);
    }
}

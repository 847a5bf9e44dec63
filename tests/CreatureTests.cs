/*
 * Tests the boss drone, neutral fish, zoo spawner and electric traps inside levels built by the
 * GameTest helpers. Time is driven with EngineHost.Frame and EngineHost.Run, and the checks read
 * states, animator integers, rigidbody flags, names, PlayerPrefs and stats. Creature builds every
 * creature the same way, and Anim reads its animator from the first child, so the Graphics child
 * must stay child 0.
 */
using UnityEngine;
using Xunit;

public class CreatureTests : GameTest
{
    /// <summary>
    /// The layer and every other part are set before the script T, so T is attached to an object
    /// that already has its kinematic rigidbody, half-unit collider, nav agent and animated
    /// Graphics child.
    /// </summary>
    private static T Creature<T>(string name, Vector3 position) where T : Component
    {
        GameObject go = new GameObject(name);
        go.layer = LayerMask.NameToLayer("Dron");
        go.transform.position = position;
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<SphereCollider>().radius = 0.5f;
        go.AddComponent<NavMeshAgent>();
        Scenes.Child(go, "Graphics").AddComponent<Animator>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Relies on Creature making Graphics the first child; another child added ahead of it would
    /// give the wrong object here.
    /// </summary>
    private static Animator Anim(Component creature)
    {
        return creature.transform.GetChild(0).GetComponent<Animator>();
    }

    /// <summary>
    /// Compares directions only: a dot of the unit vectors above 0.999 means under about 2.6
    /// degrees apart, whatever the lengths. A zero vector normalises to zero, so Same is false
    /// whenever either side is zero.
    /// </summary>
    private static bool Same(Vector3 a, Vector3 b)
    {
        return Vector3.Dot(a.normalized, b.normalized) > 0.999f;
    }

    /// <summary>
    /// The boss is made inside the Level callback and passed out through the captured local, which
    /// stays null unless Level runs the callback before it returns.
    /// </summary>
    private static BossDron Boss(float x)
    {
        BossDron boss = null;
        Level(() => boss = Creature<BossDron>("Boss", new Vector3(x, 0f, 0f)));
        return boss;
    }

    /// <summary>
    /// Blank effect prefabs let the effects the trap spawns be found by name, as Shock(Clone) and
    /// Damaged(Clone) are below.
    /// </summary>
    private static T Trap<T>(float x) where T : Electric
    {
        T trap = Creature<T>("Trap", new Vector3(x, 0f, 2f));
        trap.tag = "Electric";
        trap.shockEffect = Scenes.Blank("Shock");
        trap.stunning = Scenes.Blank("Stun");
        trap.damaged = Scenes.Blank("Damaged");
        return trap;
    }

    [Fact]
    public void Boss_roams_to_new_points_when_arrived_or_stuck()
    {
        BossDron boss = Boss(50f);
        // A destination at its own position counts as arrived, so one frame later the boss must
        // already steer to a new point faster than 1.
        boss.navMeshAgent.SetDestination(boss.transform.position);
        EngineHost.Frame();
        Assert.True(boss.navMeshAgent.desiredVelocity.magnitude > 1f);
        boss.navMeshAgent.enabled = false; // stuck: it steers but does not move
        Vector3 heading = boss.navMeshAgent.desiredVelocity;
        // The heading still matches after 2.9 seconds stuck and differs after 3.1, so a stuck boss
        // picks a new point between those marks.
        EngineHost.Run(2.9f);
        Assert.True(Same(heading, boss.navMeshAgent.desiredVelocity));
        EngineHost.Run(0.2f);
        Assert.True(!Same(heading, boss.navMeshAgent.desiredVelocity));
    }

    [Fact]
    public void Boss_hunts_seen_hero_kills_him_then_ignores_him()
    {
        BossDron boss = Boss(3f);
        // At x 3 the boss needs one frame to switch to Hunt: animator State 1, steering along −x
        // faster than 5.9.
        EngineHost.Frame();
        Assert.Equal(BossDron.EState.Hunt, boss.State);
        Assert.Equal(1, Anim(boss).GetInteger("State"));
        Assert.True(boss.navMeshAgent.desiredVelocity.x < -5.9f);
        // Seagrass at x 1.5, on the −x side it was steering to, turns it back to Sweem a frame
        // later; moving the grass 20 away clears the view again.
        GameObject grass = new GameObject("Seagrass");
        grass.layer = LayerMask.NameToLayer("Seagrass");
        grass.AddComponent<SphereCollider>().radius = 0.5f;
        grass.transform.position = new Vector3(1.5f, 0f, 0f);
        EngineHost.Frame();
        Assert.Equal(BossDron.EState.Sweem, boss.State);
        grass.transform.position = new Vector3(0f, 0f, -20f);
        EngineHost.Frame();
        string action = null;
        boss.OnAction += (source, e) => action = e.Info;
        Hit(boss.gameObject, MainHero.gameObject);
        Assert.Equal(HeroMoveStates.Dead, MainHero.MoveState);
        Assert.Equal("KillHero", action);
        // After the kill the boss stays in Sweem despite the clear view; only the ForgetObjects
        // message brings back Hunt on the next frame.
        EngineHost.Frame();
        Assert.Equal(BossDron.EState.Sweem, boss.State);
        boss.gameObject.SendMessage("ForgetObjects");
        EngineHost.Frame();
        Assert.Equal(BossDron.EState.Hunt, boss.State);
    }

    [Fact]
    public void Boss_fears_hard_hits_then_dies()
    {
        BossDron boss = Boss(50f);
        // Health starts at 100, as the small-hit test shows with 90 left after 10; 30 sets
        // animator State 3, and 20 more sets 4, leaving 50.
        boss.Damage(30f);
        Assert.Equal(3, Anim(boss).GetInteger("State"));
        boss.Damage(20f);
        Assert.Equal(4, Anim(boss).GetInteger("State"));
        // Fear lasts between 9.9 and 10.1 seconds; calling Fear directly starts it again, still on
        // after 1 second.
        EngineHost.Run(9.9f);
        Assert.Equal(BossDron.EState.Fear, boss.State);
        EngineHost.Run(0.2f);
        Assert.Equal(BossDron.EState.Sweem, boss.State);
        boss.Fear();
        EngineHost.Run(1f);
        Assert.Equal(BossDron.EState.Fear, boss.State);
        // 100 is more than the 50 left, so 0.1 seconds later the boss is Dead, with agent off,
        // physics on, a new name and a push along +z.
        boss.Damage(100f);
        EngineHost.Run(0.1f);
        Assert.Equal(BossDron.EState.Dead, boss.State);
        Assert.Equal(2, Anim(boss).GetInteger("State"));
        Assert.False(boss.navMeshAgent.enabled || boss.rigidbody.isKinematic);
        Assert.Equal("Boss Dead", boss.name);
        Assert.True(boss.rigidbody.velocity.z > 0f);
    }

    [Fact]
    public void Boss_small_hit_only_lowers_health()
    {
        BossDron boss = Boss(50f);
        // 10 is below the 30 that frightened the boss, so only health drops, 100 − 10 = 90, with
        // no state or animator change.
        boss.Damage(10f);
        EngineHost.Frame();
        Assert.Equal(90f, boss.health);
        Assert.Equal(BossDron.EState.Sweem, boss.State);
        Assert.Equal(0, Anim(boss).GetInteger("State"));
    }

    [Fact]
    public void Boss_dead_stays_dead()
    {
        BossDron boss = Boss(50f);
        // A dead boss ignores later damage and Fear: 11 seconds outlasts the fear, yet it stays
        // Dead, and the death counts once in PlayerPrefs and HUNTERS_KILLED.
        boss.Damage(100f);
        boss.Damage(10f);
        boss.Fear();
        EngineHost.Run(11f);
        Assert.Equal(BossDron.EState.Dead, boss.State);
        Assert.Equal("Boss Dead", boss.name);
        Assert.Equal(1, PlayerPrefs.GetInt("Boss Dead"));
        Assert.Equal(1, Stat("HUNTERS_KILLED"));
    }

    [Fact]
    public void Fish_wanders_near_origin_and_dies()
    {
        NeutralFish fish = null;
        Level(() => fish = Creature<NeutralFish>("Fish", new Vector3(0f, 3f, 100f)));
        // At speed 50 for 5 seconds the fish could cover 250, yet starting 100 out it must end
        // within 30 of the origin across the ground and keep its height of 3.
        fish.navMeshAgent.speed = 50f;
        EngineHost.Run(5f);
        Assert.Equal(3f, fish.transform.position.y);
        Assert.True(new Vector3(fish.transform.position.x, 0f, fish.transform.position.z).magnitude <= 30f);
        fish.Damage(100f);
        EngineHost.Run(0.1f);
        Assert.Equal(NeutralFish.EState.Dead, fish.State);
        Assert.False(fish.navMeshAgent.enabled || fish.rigidbody.isKinematic);
        Assert.Equal(new Vector3(0f, 1f, 0f), fish.rigidbody.centerOfMass);
        Assert.Equal(0, fish.gameObject.layer);
        Assert.Equal("Fish Dead", fish.name);
        Assert.Equal(1, PlayerPrefs.GetInt("Fish Dead"));
        Assert.True(fish.rigidbody.velocity.z > 0f && fish.rigidbody.velocity.y < 0f);
    }

    [Fact]
    public void Zoo_spawns_dead_fish_at_its_places_and_clears()
    {
        // With a count of 2 in Fish Dead and two places, two Artifact fish appear, each at x 10 or
        // 20.
        PlayerPrefs.SetInt("Fish Dead", 2);
        Zoo zoo = null;
        Level(() =>
        {
            zoo = new GameObject("Zoo").AddComponent<Zoo>();
            zoo.artifactFishes = new[] { EngineHost.Prefab("Fish", go => go.tag = "Artifact").transform };
            Scenes.Child(zoo.gameObject, "Place1").transform.position = new Vector3(10f, 0f, 0f);
            Scenes.Child(zoo.gameObject, "Place2").transform.position = new Vector3(20f, 0f, 0f);
        });
        GameObject[] fishes = GameObject.FindGameObjectsWithTag("Artifact");
        Assert.Equal(2, fishes.Length);
        Assert.All(fishes, f => Assert.Contains(f.transform.position.x, new[] { 10f, 20f }));
        // Clear resets the count to 0; a deleted key would give back the −1 default instead.
        zoo.Clear();
        Assert.Equal(0, PlayerPrefs.GetInt("Fish Dead", -1));
    }

    [Fact]
    public void Trap_wakes_for_robot_overloads_and_dies()
    {
        Electric trap = null;
        Level(() => trap = Trap<Electric>(0f));
        // With this sync on the animated child, the test drives the trap by playing animator
        // states: Enabled and Disabled each take effect one frame after they play.
        trap.transform.GetChild(0).gameObject.AddComponent<ElectricAnimationSync>();
        Animator anim = Anim(trap);
        Assert.Equal(Electric.EState.Enabling, trap.State);
        EngineHost.Run(0.5f);
        anim.Play("Enabled");
        EngineHost.Frame();
        Assert.Equal(Electric.EState.Enabled, trap.State);
        Assert.True(Same(trap.transform.forward, RobotCtl.transform.position - trap.transform.position));
        MainHero.transform.position = new Vector3(0f, 0f, -10f);
        // Fear sets animator State 3 and spawns the Damaged effect; 10.1 seconds later the trap is
        // Enabled again, and the robot moved 20 away starts Disabling.
        trap.Fear();
        Assert.Equal(3, anim.GetInteger("State"));
        Assert.NotNull(GameObject.Find("Damaged(Clone)"));
        EngineHost.Run(10.1f);
        Assert.Equal(Electric.EState.Enabled, trap.State);
        RobotCtl.transform.position = new Vector3(0f, 0f, 20f);
        EngineHost.Frame();
        Assert.Equal(Electric.EState.Disabling, trap.State);
        anim.Play("Disabled");
        EngineHost.Frame();
        Assert.Equal(Electric.EState.Disabled, trap.State);
        anim.gameObject.SendMessage("FinishHit");
        Assert.Equal(1, anim.GetInteger("State"));
        trap.Damage(100f);
        Assert.Equal(Electric.EState.Dead, trap.State);
        Assert.False(trap.rigidbody.isKinematic);
        Assert.Equal(1, Stat("BOTS_KILLED"));
        // A second killing hit on the dead trap leaves BOTS_KILLED at 1.
        trap.Damage(100f);
        Assert.Equal(1, Stat("BOTS_KILLED"));
    }

    [Fact]
    public void Traps_poison_take_oxygen_or_kill_the_hero()
    {
        Electric[] traps = new Electric[3];
        Level(() => traps = new Electric[] { Trap<Electric>(0f), Trap<ElectricBlue>(1f), Trap<ElectricRed>(-1f) });
        Collider hero = MainHero.gameObject.collider;
        // The same hero trigger gives three outcomes: the plain trap poisons and stuns (animator
        // State 2, Shock and Stunning objects), the blue one takes 20% oxygen, leaving 0.8 and
        // logging −20% a frame later, and the red one kills.
        traps[0].gameObject.SendMessage("OnTriggerEnter", hero);
        Assert.Equal(HeroController.EHealthState.EnteringPoisoned, HeroCtl.HealthState);
        Assert.Equal(2, Anim(traps[0]).GetInteger("State"));
        Assert.NotNull(GameObject.Find("Shock(Clone)"));
        Assert.NotNull(BaseBehaviour.UtilFindInTree(MainHero.gameObject, "Stunning"));
        traps[1].gameObject.SendMessage("OnTriggerEnter", hero);
        Assert.Equal(0.8f, MainHero.OxygenLevel.Value, 2);
        EngineHost.Frame();
        Assert.EndsWith("-20%", AppRoot.Instance.HeroRobot.Log.GetComponent<TextMesh>().text);
        traps[2].gameObject.SendMessage("OnTriggerEnter", hero);
        Assert.Equal(HeroMoveStates.Dead, MainHero.MoveState);
    }
}

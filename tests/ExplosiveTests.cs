/*
 * Tests the rope bomb, blasts, wall and box pieces, the rocket station, rockets and timed effects
 * in levels built through GameTest. The helpers at the end make kinematic sphere bodies, a
 * three-link rope holding a bomb, bare electric traps and explosions that shake the camera. Tests
 * strike objects with Hit, advance time with EngineHost.Frame and Run, and check that objects are
 * gone by comparing them with null.
 */
using UnityEngine;
using Xunit;

public class ExplosiveTests : GameTest
{
    [Fact]
    public void Bomb_floats_off_broken_rope_and_harpoon_explodes_it()
    {
        Bomb bomb = null;
        Level(() => bomb = RopeBomb());
        string info = null;
        bomb.OnAction += (s, e) => info = e.Info;
        // The bomb's parent is the rope; chain is link 0, the only link with a collider, and bare
        // is link 1.
        Transform rope = bomb.transform.parent, chain = rope.GetChild(0), bare = rope.GetChild(1);
        EngineHost.Frame();
        // The bomb already moves along +z, towards the links at z 5 to 7, while the rope holds.
        Assert.True(bomb.rigidbody.velocity.z > 0f);
        // A break force of 0 on link 2's joint is expected to snap the rope within a frame: the
        // bomb turns Floating, reports BreakRope, and a frame later rises at exactly 1 along z.
        rope.GetChild(2).GetComponent<ConfigurableJoint>().breakForce = 0f;
        EngineHost.Frame();
        Assert.Equal(Bomb.EState.Floating, bomb.State);
        Assert.Equal("BreakRope", info);
        EngineHost.Frame();
        Assert.Equal(1f, bomb.rigidbody.velocity.z, 3);
        // A body named GarpoonArrow(Clone) explodes the floating bomb. A frame later the rope,
        // bomb and bare link are gone, while chain becomes a free Broken chain on layer 0 with no
        // joint or rope link, held in y and pushed along +z away from the blast at z 4.
        Hit(bomb.gameObject, Body("GarpoonArrow(Clone)", Vector3.zero));
        EngineHost.Frame();
        Assert.True(rope == null && bomb == null && bare == null);
        Assert.True(chain.name == "Broken chain" && chain.parent == null && chain.gameObject.layer == 0);
        Assert.True(chain.GetComponent<ConfigurableJoint>() == null && chain.GetComponent<UltimateRopeLink>() == null);
        Assert.Equal(RigidbodyConstraints.FreezePositionY, chain.rigidbody.constraints);
        Assert.True(chain.rigidbody.velocity.z > 0f);
    }

    [Fact]
    public void Bomb_stays_whole_under_explodeImpulse()
    {
        Bomb bomb = null;
        Level(() => bomb = RopeBomb());
        // A stone of mass 10 at speed 40 leaves the bomb Connected while the same stone at 60
        // blows it up, so the threshold lies between these two hits.
        GameObject stone = Body("Stone", Vector3.zero);
        stone.rigidbody.mass = 10f;
        stone.rigidbody.velocity = new Vector3(40f, 0f, 0f);
        Hit(bomb.gameObject, stone);
        Assert.Equal(Bomb.EState.Connected, bomb.State);
        stone.rigidbody.velocity = new Vector3(60f, 0f, 0f);
        Hit(bomb.gameObject, stone);
        EngineHost.Frame();
        Assert.True(bomb == null);
    }

    [Fact]
    public void Blast_breaks_walls_kills_hero_and_actors()
    {
        GameObject wall = null, piece = null, trap = null, fish = null;
        NavMeshObstacle obstacle = null;
        Level(() =>
        {
            // Around the bomb at (0, 0, 4): a wall at x −4 with a hidden, disabled piece at x −5,
            // a trap at z 8 and a fish at x 4.
            wall = Body("Wall", new Vector3(-4f, 0f, 4f), "Wall");
            obstacle = wall.AddComponent<NavMeshObstacle>();
            piece = Body("Piece", new Vector3(-5f, 0f, 4f));
            piece.transform.parent = wall.transform;
            piece.AddComponent<WallPiece>().enabled = false;
            piece.SetActive(false);
            trap = Trap(new Vector3(0f, 0f, 8f));
            fish = Body("Fish", new Vector3(4f, 0f, 4f), "Dron");
            fish.AddComponent<NavMeshAgent>();
            fish.AddComponent<NeutralFish>();
            RopeBomb();
        });
        Hit(GameObject.Find("Bomb"), Body("GarpoonArrow(Clone)", Vector3.zero));
        // Shake sets no power, so the 10000 on the explosion clone is expected to come from the
        // bomb.
        Assert.Equal(10000f, GameObject.Find("BombExplosion(Clone)").GetComponent<InteractionEffectExplosion>().explosionPower);
        EngineHost.Frame();
        // The wall is destroyed and leaves the SceneWalls list, its obstacle is disabled, and its
        // piece is woken, freed from the wall, renamed and given physics.
        Assert.True(wall == null && !AppRoot.Instance.SceneWalls.WallsGos.Contains(wall));
        Assert.False(obstacle.enabled);
        Assert.True(piece.activeSelf && piece.GetComponent<WallPiece>().enabled && !piece.rigidbody.isKinematic);
        Assert.True(piece.name == "Wall peace" && piece.transform.parent == null);
        Assert.Equal(HeroMoveStates.Dead, HeroCtl.MoveState);
        Assert.Equal(Electric.EState.Dead, trap.GetComponent<Electric>().State);
        Assert.True(Stat("BOTS_KILLED") == 1 && PlayerPrefs.GetInt("Fish Dead") == 1);
        // Every push points away from the bomb at (0, 0, 4): the piece at x −5 goes −x, the trap
        // at z 8 goes +z, the fish at x 4 goes +x and the hero goes −z.
        Assert.True(piece.rigidbody.velocity.x < 0f && trap.rigidbody.velocity.z > 0f && fish.rigidbody.velocity.x > 0f && MainHero.rigidbody.velocity.z < 0f);
    }

    [Fact]
    public void Pieces_show_dust_fade_and_go()
    {
        GameObject[] pieces = new GameObject[2], dust = new GameObject[2];
        Level(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                pieces[i] = new GameObject("Piece" + i);
                dust[i] = Scenes.Child(pieces[i], "Dust");
                dust[i].AddComponent<SpriteRenderer>();
                dust[i].SetActive(false);
            }
            pieces[0].AddComponent<MeshRenderer>();
            pieces[0].AddComponent<WallPiece>();
            pieces[1].AddComponent<SpriteRenderer>();
            pieces[1].AddComponent<BoxPiece>();
        });
        // Dust stays hidden at 0.9 seconds and shows by 3.1; then both pieces fade below full
        // alpha, the sprite dust draws at sorting order 7, and by 6.2 seconds both pieces are
        // gone.
        EngineHost.Run(0.9f);
        Assert.False(dust[0].activeSelf || dust[1].activeSelf);
        EngineHost.Run(2.2f);
        Assert.True(dust[0].activeSelf && dust[1].activeSelf);
        Assert.Equal(7, dust[1].renderer.sortingOrder);
        Assert.True(pieces[0].renderer.material.color.a < 1f && pieces[1].GetComponent<SpriteRenderer>().color.a < 1f);
        EngineHost.Run(3.1f);
        Assert.True(pieces[0] == null && pieces[1] == null);
    }

    [Fact]
    public void RocketStation_wakes_shoots_and_sleeps()
    {
        GameObject station = null;
        RocketStation rs = null;
        Level(() =>
        {
            station = Body("RocketStation", new Vector3(0f, 0f, 8f));
            rs = station.AddComponent<RocketStation>();
            rs.openEffect = rs.shootEffect = Scenes.Blank("Open");
            rs.mRocketPrefab = EngineHost.Prefab("Rocket", rocket => rocket.AddComponent<Rigidbody>().useGravity = false);
            Scenes.Child(station, "Platform").AddComponent<Animator>();
            Scenes.Child(station, "Laser").SetActive(false);
            Scenes.Child(Scenes.Child(station, "Launcher"), "Launcherpoint");
        });
        // Children follow creation order: Platform is 0, Laser 1 and Launcher 2, which the
        // rotation check reads.
        Animator platform = station.transform.GetChild(0).GetComponent<Animator>();
        GameObject laser = station.transform.GetChild(1).gameObject;
        Assert.Equal(RocketStation.EState.Activating, rs.State);
        Assert.True(platform.GetInteger("State") == 1 && GameObject.Find("Open(Clone)") != null);
        platform.Play("RocketActivated");
        EngineHost.Frame();
        Assert.Equal(RocketStation.EState.Activated, rs.State);
        Put(new Vector3(-4f, 0f, 8f));
        Assert.Equal(RocketStation.EState.Activated, rs.State);
        for (int i = 0; i < 105; i++)
        {
            // The hero's x switches between 2 and 2.1 every frame, about 4.5 from the station at z
            // 8. After 105 frames it watches with the laser on, the launcher turned over 20
            // degrees, and a rocket flying +x and −z, towards the hero.
            MainHero.transform.position = new Vector3(2f + i % 2 * 0.1f, 0f, 4f);
            EngineHost.Frame();
        }
        Assert.True(rs.State == RocketStation.EState.Watching && laser.activeSelf);
        Assert.True(Quaternion.Angle(station.transform.GetChild(2).localRotation, Quaternion.identity) > 20f);
        Vector3 flight = GameObject.Find("Rocket(Clone)").rigidbody.velocity;
        Assert.True(flight.x > 0f && flight.z < 0f);
        // With the hero at z −5 the laser goes off in one frame, the platform gets State 2 the
        // next, and the station is Idle once RocketIdle plays.
        MainHero.transform.position = new Vector3(0f, 0f, -5f);
        EngineHost.Frame();
        Assert.False(laser.activeSelf);
        EngineHost.Frame();
        Assert.Equal(2, platform.GetInteger("State"));
        platform.Play("RocketIdle");
        EngineHost.Frame();
        Assert.Equal(RocketStation.EState.Idle, rs.State);
    }

    [Fact]
    public void Rocket_contact_blasts_hero_and_electrics()
    {
        GameObject rocket = null, trap = null;
        Level(() =>
        {
            rocket = Body("Rocket", new Vector3(2f, 0f, 0f));
            rocket.AddComponent<Rocket>().explosions = new[] { Scenes.Blank("RocketBlast") };
            trap = Trap(new Vector3(5f, 0f, 0f));
        });
        // The rocket blast at x 2 kills the hero and also the trap 3 away at x 5.
        Hit(rocket, MainHero.gameObject);
        EngineHost.Frame();
        Assert.True(rocket == null && GameObject.Find("RocketBlast(Clone)") != null);
        Assert.Equal(HeroMoveStates.Dead, HeroCtl.MoveState);
        Assert.Equal(Electric.EState.Dead, trap.GetComponent<Electric>().State);
    }

    [Fact]
    public void Level_collider_between_blast_and_hero_spares_him()
    {
        GameObject rocket = null;
        Level(() =>
        {
            rocket = Body("Rocket", new Vector3(3f, 0f, 0f));
            rocket.AddComponent<Rocket>().explosions = new[] { Scenes.Blank("RocketBlast") };
            // A Rock on layer LevelCollider at x 1.5, between the rocket at x 3 and the hero,
            // spares him, though the blast still pushes him along −x.
            Body("Rock", new Vector3(1.5f, 0f, 0f)).layer = LayerMask.NameToLayer("LevelCollider");
        });
        Hit(rocket, MainHero.gameObject);
        EngineHost.Frame();
        Assert.NotEqual(HeroMoveStates.Dead, HeroCtl.MoveState);
        Assert.True(MainHero.rigidbody.velocity.x < 0f);
    }

    [Fact]
    public void Effects_expire_and_shake_camera()
    {
        GameObject plain = null, delayed = null, studge = null;
        InteractionEffectExplosion blast = null;
        Level(() =>
        {
            plain = new GameObject("Plain");
            plain.AddComponent<ParticleSystem>().duration = 2f;
            plain.AddComponent<AudioSource>().clip = Scenes.Clip("Plain", 1f);
            plain.AddComponent<InteractionEffect>();
            delayed = new GameObject("Delayed");
            delayed.AddComponent<AudioSource>().clip = Scenes.Clip("Delayed", 1f);
            delayed.AddComponent<InteractionEffectDelayed>().delayTime = 1f;
            blast = Shake(Body("Shake", new Vector3(5.5f, 0f, 0f)));
            blast.gameObject.AddComponent<AudioSource>().clip = Scenes.Clip("Shake", 3f);
            blast.explosionPower = 1000f;
            studge = new GameObject("Studge");
            studge.AddComponent<ParticleSystem>();
            studge.AddComponent<Studge>();
        });
        EngineHost.Run(0.9f);
        Assert.False(delayed.audio.isPlaying);
        // distanceFade drops from 1 at 0 to 0 at 10, so the blast 5.5 away along x moves the
        // camera by less than half the shake curves' constant 1; the check allows 0.4 to 0.47.
        Assert.InRange(Camera.main.transform.position.x, 0.4f, 0.47f);
        // At 1.1 seconds the 1-second delay has passed and the delayed sound plays, plain still
        // exists, the shake is Calm and the camera is back at (0, 10, 0).
        EngineHost.Run(0.2f);
        Assert.True(delayed.audio.isPlaying && plain != null);
        Assert.Equal(InteractionEffectExplosion.EState.Calm, blast.State);
        Assert.Equal(new Vector3(0f, 10f, 0f), Camera.main.transform.position);
        // 2.1 seconds is past plain's 2-second particles and delayed's 1-second wait plus 1-second
        // clip, so both are gone; studge lasts past 4.9 seconds and is gone by 5.1.
        EngineHost.Run(1f);
        Assert.True(plain == null && delayed == null);
        EngineHost.Run(2.8f);
        Assert.True(studge != null);
        EngineHost.Run(0.2f);
        Assert.True(studge == null);
    }

    /// <summary>
    /// Each body is kinematic, so physics alone does not move it until a script turns that off, as
    /// the blast does for the wall piece.
    /// </summary>
    private static GameObject Body(string name, Vector3 position, string tag = "Untagged")
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.position = position;
        go.AddComponent<SphereCollider>();
        go.AddComponent<Rigidbody>().isKinematic = true;
        return go;
    }

    /// <summary>
    /// Hangs a bomb at z 4 as the fourth child of a rope whose three Seagrass-layer links sit at z
    /// 5, 6 and 7; only link 0 gets a collider, and tests read links by index.
    /// </summary>
    private static Bomb RopeBomb()
    {
        GameObject rope = new GameObject("Rope");
        rope.AddComponent<UltimateRope>();
        for (int i = 0; i < 3; i++)
        {
            GameObject link = Scenes.Child(rope, "Link" + i);
            link.layer = LayerMask.NameToLayer("Seagrass");
            link.transform.position = new Vector3(0f, 0f, 5f + i);
            link.AddComponent<Rigidbody>();
            link.AddComponent<ConfigurableJoint>();
            link.AddComponent<UltimateRopeLink>();
        }
        rope.transform.GetChild(0).gameObject.AddComponent<SphereCollider>();
        GameObject bomb = Body("Bomb", new Vector3(0f, 0f, 4f));
        bomb.transform.parent = rope.transform;
        // Both isKinematic and useGravity become false through the chained assignment.
        bomb.rigidbody.isKinematic = bomb.rigidbody.useGravity = false;
        Bomb script = bomb.AddComponent<Bomb>();
        script.explosions = new[] { EngineHost.Prefab("BombExplosion", go => Shake(go)) };
        return script;
    }

    /// <summary>
    /// A bare Electric on a kinematic body tagged Electric, with an animated Graphics child but no
    /// effect prefabs.
    /// </summary>
    private static GameObject Trap(Vector3 position)
    {
        GameObject trap = Body("Electric", position, "Electric");
        trap.AddComponent<Electric>();
        Scenes.Child(trap, "Graphics").AddComponent<Animator>();
        return trap;
    }

    private static InteractionEffectExplosion Shake(GameObject go)
    {
        InteractionEffectExplosion effect = go.AddComponent<InteractionEffectExplosion>();
        // Both shake curves stay at 1 from time 0 to 1, and distanceFade runs from 1 at 0 to 0 at
        // 10.
        effect.xShakeDelta = effect.yShakeDelta = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
        effect.distanceFade = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(10f, 0f));
        return effect;
    }
}

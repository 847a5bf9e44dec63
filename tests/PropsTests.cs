/*
 * Exercises scene props: a lever that moves a gate, shells and seagrass, a stream, rotators, light
 * animators, a rolling stone, and two small utility components. Each test builds its objects
 * inside the Level callback at the shared point At, steps the engine through EngineHost, and
 * asserts on transforms, animator integers, lights, audio and rigidbody velocities. Body makes a
 * gravity-free sphere rigidbody so that only the component under test moves it. Expect runs one
 * frame before reading the hero's move state, so each check sees the effect of the last position
 * change.
 */
using UnityEngine;
using Xunit;

public class PropsTests : GameTest
{
    /// <summary>
    /// Shared spawn point 20 units along x. Several assertions compare positions against it
    /// directly.
    /// </summary>
    private static readonly Vector3 At = new Vector3(20f, 0f, 0f);

    private static GameObject Body(string name)
    {
        Rigidbody body = Add<SphereCollider>(name).gameObject.AddComponent<Rigidbody>();
        body.useGravity = false;
        return body.gameObject;
    }

    /// <summary>
    /// Creates a named object at At and returns the requested component, so callers reach the
    /// object through .gameObject.
    /// </summary>
    private static T Add<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.position = At;
        return go.AddComponent<T>();
    }

    private static void Expect(HeroMoveStates state)
    {
        EngineHost.Frame();
        Assert.Equal(state, MainHero.MoveState);
    }

    [Fact]
    public void Lever_body_toggles_gate_open_and_closed()
    {
        GameObject lever = null, gate = null, box = null;
        int opens = 0;
        Level(delegate
        {
            lever = Add<SphereCollider>("Lever").gameObject;
            lever.collider.isTrigger = true;
            lever.AddComponent<AudioSource>().clip = Scenes.Clip("Lever", 2f);
            lever.AddComponent<LeverTrigger>();
            gate = Scenes.Child(lever, "Gate");
            gate.AddComponent<AudioSource>().clip = Scenes.Clip("Gate", 2f);
            gate.AddComponent<Gate>().OnAction += (s, e) => opens += e.Info == "Open" ? 1 : 0;
            box = Body("Box");
            // The box stays kinematic while the level loads so it cannot trip the lever early; the
            // first assert confirms the lever is silent.
            box.rigidbody.isKinematic = true;
        });
        Assert.False(lever.audio.isPlaying);
        box.rigidbody.isKinematic = false;
        // Trigger entry is sent by hand. After 1 s both lever and gate play sound, Open has fired
        // once, the lever is yawed about 8 degrees, and the gate has slid 5 units back along its
        // forward axis.
        lever.SendMessage("OnTriggerEnter", box.collider);
        EngineHost.Run(1f);
        Assert.True(lever.audio.isPlaying && gate.audio.isPlaying && opens == 1);
        Assert.InRange(lever.transform.eulerAngles.y, 7f, 9f);
        Assert.True(Vector3.Distance(gate.transform.position, At - 5f * gate.transform.forward) < 0.1f);
        // A second entry closes the gate: the lever returns to identity, the gate returns exactly
        // to At, and Open does not fire again.
        lever.SendMessage("OnTriggerEnter", box.collider);
        EngineHost.Run(2f);
        Assert.True(Quaternion.Angle(lever.transform.rotation, Quaternion.identity) < 0.5f && gate.transform.position == At && opens == 1);
    }

    [Fact]
    public void Shell_and_seagrass_close_for_hero_then_idle_5s_after()
    {
        Animator shell = null, grass = null;
        // Reads both animators' State as "shell,grass" for compact comparison.
        System.Func<string> states = () => shell.GetInteger("State") + "," + grass.GetInteger("State");
        Level(delegate
        {
            shell = Add<Animator>("Shell");
            shell.gameObject.AddComponent<Shell>();
            grass = Add<Animator>("Grass");
            grass.gameObject.AddComponent<ShortSeagrass>();
            shell.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            grass.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            // The robot stands on the props too. The "0,0" check below shows the robot alone does
            // not close them; the hero's arrival does.
            GameObject.Find("Robot").transform.position = At;
        });
        Assert.Equal("0,0", states());
        MainHero.transform.position = At;
        EngineHost.Frame();
        Assert.Equal("1,1", states());
        // After the hero leaves, both stay at 1 through 4.9 s and reach 2 by 5.1 s.
        MainHero.transform.position = Vector3.zero;
        EngineHost.Run(4.9f);
        Assert.Equal("1,1", states());
        EngineHost.Run(0.2f);
        Assert.Equal("2,2", states());
    }

    [Fact]
    public void Stream_pushes_bodies_and_holds_hero_while_inside()
    {
        GameObject stream = null, box = null, arrow = null;
        Level(delegate
        {
            // The stream sits at At and pushes to the right with strength 400. The box has mass 10
            // and drag 1.
            stream = Scenes.Stream(At, 1f, Vector3.right, 400f);
            box = Body("Box");
            box.rigidbody.mass = 10f;
            box.rigidbody.drag = 1f;
            arrow = Body("GarpoonArrow(Clone)");
            GameObject.Find("Robot").transform.position = At;
            GameObject.Find("Hero").transform.position = At;
        });
        Rigidbody robot = AppRoot.Instance.HeroRobot.rigidbody;
        stream.particleSystem.Emit(1);
        EngineHost.Run(0.2f);
        // The robot gains twice the box's x speed.
        Assert.InRange(robot.velocity.x / box.rigidbody.velocity.x, 1.99f, 2.01f);
        // An object named like a spawned harpoon arrow is not pushed.
        Assert.True(arrow.rigidbody.velocity == Vector3.zero);
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1];
        stream.particleSystem.GetParticles(particles);
        // The single emitted particle ends with a velocity of exactly 0.02 along the stream
        // direction.
        Assert.True(particles[0].velocity == Vector3.right * 0.02f);
        Expect(HeroMoveStates.NonControled);
        // With the robot at 0.96 At and the hero at 0.92 At, the hero is outside the stream and
        // free. Back inside, it is held again. Deactivating or destroying the stream releases it.
        robot.transform.position = At * 0.96f;
        MainHero.transform.position = At * 0.92f;
        Expect(HeroMoveStates.Idle);
        MainHero.transform.position = At;
        Expect(HeroMoveStates.NonControled);
        stream.SetActive(false);
        Expect(HeroMoveStates.Idle);
        stream.SetActive(true);
        Expect(HeroMoveStates.NonControled);
        Object.Destroy(stream);
        Expect(HeroMoveStates.Idle);
    }

    [Fact]
    public void Rotators_loop_on_axes_and_step_by_delta()
    {
        Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
        LoopRotator[] loops = new LoopRotator[3];
        StepRotator step = null, pitch = null;
        Level(delegate
        {
            for (int i = 0; i < 3; i++)
            {
                loops[i] = Add<LoopRotator>("Loop");
                loops[i].X = i == 0;
                loops[i].Y = i == 1;
                loops[i].Z = i == 2;
            }
            step = Add<StepRotator>("Step");
            step.Y = true;
            pitch = Add<StepRotator>("Pitch");
            pitch.X = true;
            pitch.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        });
        // After 0.48 s each loop has turned 30 degrees about its own axis, which is 62.5 degrees
        // per second.
        EngineHost.Run(0.48f);
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Quaternion.Angle(loops[i].transform.rotation, Quaternion.Euler(axes[i] * 30f)) < 0.1f);
        }
        // Each 1.6 s window completes one 90 degree step and returns State to 0. The pitch rotator
        // starts at 90 about x and reaches 180, then 270. Setting State to Rotate starts the next
        // step.
        for (int k = 1; k < 3; k++)
        {
            EngineHost.Run(1.6f);
            Assert.True(step.State == 0 && Quaternion.Angle(step.transform.rotation, Quaternion.Euler(axes[1] * 90f * k)) < 0.01f);
            Assert.True(Quaternion.Angle(pitch.transform.rotation, Quaternion.Euler(90f + 90f * k, 0f, 0f)) < 0.01f);
            step.State = pitch.State = StepRotator.EState.Rotate;
        }
    }

    [Fact]
    public void Lights_flicker_fade_in_and_follow_curves()
    {
        Light flicker = null, fade = null, curve = null;
        Level(delegate
        {
            LightAnimation animation = Add<LightAnimation>("Flicker");
            animation.LightTargetMin = 0.5f;
            animation.fadeSpeed = 10f;
            flicker = animation.light;
            fade = Add<LightFadeIn>("Fade").light;
            fade.GetComponent<LightFadeIn>().fadeInSpeed = 5f;
            curve = Add<LightIntensity>("Curve").light;
            curve.GetComponent<LightIntensity>().lightCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 4f));
            curve.gameObject.AddComponent<LightRange>().lightCurve = new AnimationCurve(new Keyframe(0f, 10f), new Keyframe(1f, 20f));
        });
        // Right after load, the fade light is near 0.1.
        Assert.InRange(fade.intensity, 0.05f, 0.15f);
        float low = 1f, high = 0f;
        // low tracks the minimum intensity. high resets to 0 until the minimum reaches
        // LightTargetMin, so high only records peaks reached after flickering down to 0.5.
        for (int i = 0; i < 200; i++)
        {
            EngineHost.Frame();
            low = System.Math.Min(low, flicker.intensity);
            high = low < 0.501f ? System.Math.Max(high, flicker.intensity) : 0f;
        }
        Assert.True(low == 0.5f && high == 1f && fade.intensity > 0.995f);
        // A value set later must stay put, so the fade-in does not run again after finishing.
        fade.intensity = 0.5f;
        // After 200 frames the curves read their values at time 1: intensity 4 and range 20.
        Assert.True(curve.intensity == 4f && curve.range == 20f);
        // Toggling the object active restarts both curves near time 0, giving intensity near 0 and
        // range near 10.
        curve.gameObject.SetActive(false);
        curve.gameObject.SetActive(true);
        EngineHost.Frame();
        Assert.True(fade.intensity == 0.5f && curve.intensity < 0.1f && curve.range < 10.3f);
    }

    [Fact]
    public void Round_stone_sounds_by_spin_and_spawns_effects()
    {
        GameObject stone = null;
        Level(delegate
        {
            stone = Body("RoundStone");
            stone.AddComponent<AudioSource>();
            RoundStone script = stone.AddComponent<RoundStone>();
            script.collisionMetall = Scenes.Blank("MetallFx");
            script.sludgePrefab = Scenes.Blank("StoneFx");
            script.collisionsStone = new[] { Scenes.Blank("Dust") };
            script.collisionWood = Scenes.Blank("WoodFx");
        });
        // Volume follows the angular speed of 0.4.
        stone.rigidbody.angularVelocity = Vector3.up * 0.4f;
        EngineHost.Frame();
        Assert.Equal(0.4f, stone.audio.volume, 3);
        // Each wall is parented to an object named after a surface. A hit at 0.5 spawns nothing,
        // while a default hit spawns that surface's effect. Dust comes from the stone effect set.
        foreach (string surface in new[] { "Metall", "Stone", "Wood" })
        {
            GameObject wall = Add<SphereCollider>("Wall").gameObject;
            wall.transform.parent = new GameObject(surface).transform;
            Hit(stone, wall, 0.5f);
            Assert.Null(GameObject.Find(surface + "Fx(Clone)"));
            Hit(stone, wall);
            Assert.NotNull(GameObject.Find(surface + "Fx(Clone)"));
        }
        Assert.NotNull(GameObject.Find("Dust(Clone)"));
    }

    [Fact]
    public void Sorting_layer_set_and_force_applied_per_second()
    {
        SpriteRenderer sprite = null;
        GameObject box = null;
        Level(delegate
        {
            sprite = Add<SpriteRenderer>("Sprite");
            sprite.gameObject.AddComponent<SetSortingLayer>().sortingLayerName = "Front";
            box = Body("Box");
            box.AddComponent<ApplyForce>().force = Vector3.forward * 10f;
        });
        Assert.Equal("Front", sprite.sortingLayerName);
        EngineHost.Run(1f);
        // After 1 s with force 10, the box moves forward at 0.2.
        Assert.Equal(0.2f, box.rigidbody.velocity.z, 3);
    }
}

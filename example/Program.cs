using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The engine player's part: loads the first scene, runs frames of 0.02 s in real time, passes key
/// presses on and prints a status line every simulated second (with the hero's subtitle while he
/// speaks).
/// Keys: any key skips the splash and the menu, w/a/s/d steer the robot, f launches the harpoon, e
/// starts or ends the hero's wait, space boosts, Escape (or end of input) quits.
/// Options: --seconds N quits after N simulated seconds (end of input is then ignored, so input
/// from /dev/null works); --fast runs without real-time pacing.
/// </summary>
public static class Program
{
    private const int Escape = 27;
    private const int EndOfInput = -1;

    /// <summary>Frames a steering key holds its axis: a held key repeats within them, so it steers smoothly.</summary>
    private const int SteeringFrames = 30;

    private static readonly Dictionary<int, (string axis, float value)> mSteeringKeys = new Dictionary<int, (string, float)>
    {
        { 'w', ("Vertical", 1f) }, { 's', ("Vertical", -1f) }, { 'a', ("Horizontal", -1f) }, { 'd', ("Horizontal", 1f) }
    };

    private static readonly Dictionary<int, string> mButtonKeys = new Dictionary<int, string>
    {
        { ' ', "Jump" }, { 'f', "Fire1" }, { 'e', "Fire2" }
    };

    private static readonly Dictionary<string, int> mAxisHeldUntil = new Dictionary<string, int>();

    private static readonly int mRobotLayer = LayerMask.NameToLayer("Robot");
    private static readonly ConcurrentQueue<int> mKeys = new ConcurrentQueue<int>();
    private static HashSet<(Collider, Collider)> mContacts = new HashSet<(Collider, Collider)>();

    public static int Main(string[] args)
    {
        int secondsIndex = Array.IndexOf(args, "--seconds");
        float seconds = secondsIndex >= 0 ? float.Parse(args[secondsIndex + 1], CultureInfo.InvariantCulture) : -1f;
        bool fast = Array.IndexOf(args, "--fast") >= 0;
        new Thread(ReadKeys) { IsBackground = true }.Start();

        Scenes.Register();
        Application.LoadLevel(0);
        Stopwatch clock = Stopwatch.StartNew();
        for (int frame = 1; seconds < 0 || frame * 0.02f <= seconds + 1e-4f; frame++)
        {
            bool pressed = false;
            int key;
            while (mKeys.TryDequeue(out key))
            {
                if (key == Escape || (key == EndOfInput && seconds < 0))
                {
                    Quit();
                    return 0;
                }
                if (key != EndOfInput)
                {
                    pressed = true;
                    EngineHost.PressKey(mButtonKeys.GetValueOrDefault(key));
                    (string axis, float value) steering;
                    if (mSteeringKeys.TryGetValue(key, out steering))
                    {
                        EngineHost.SetAxis(steering.axis, steering.value);
                        mAxisHeldUntil[steering.axis] = frame + SteeringFrames;
                    }
                }
            }
            foreach (KeyValuePair<string, int> held in new List<KeyValuePair<string, int>>(mAxisHeldUntil))
            {
                if (frame >= held.Value)
                {
                    EngineHost.SetAxis(held.Key, 0f);
                    mAxisHeldUntil.Remove(held.Key);
                }
            }
            StandInForControllers(pressed);
            EngineHost.Frame();
            SendCollisions();
            if (frame % 50 == 0)
            {
                Console.WriteLine(Status());
            }
            int ahead = frame * 20 - (int)clock.ElapsedMilliseconds;
            if (!fast && ahead > 0)
            {
                Thread.Sleep(ahead);
            }
        }
        Quit();
        return 0;
    }

    /// <summary>What the splash's animation and the menu's start button would do.</summary>
    private static void StandInForControllers(bool pressed)
    {
        if (Application.loadedLevelName == "splash" && Time.timeSinceLevelLoad >= 3f)
        {
            GameObject.Find("Splash").GetComponent<Animator>().Play("Empty");
        }
        else if (Application.loadedLevelName == "start" && (pressed || Time.timeSinceLevelLoad >= 2f))
        {
            Application.LoadLevel(2); // the menu's UI is not among the scripts: "start" after a key or 2 s
        }
    }

    /// <summary>
    /// The engine's collision detection, which the stand-in leaves to the host: solid spheres of
    /// different bodies that start touching both get OnCollisionEnter. As in the project's layer
    /// matrix, the "Robot" layer (the robot and its harpoon) does not collide with itself.
    /// </summary>
    private static void SendCollisions()
    {
        List<SphereCollider> solids = new List<SphereCollider>();
        foreach (SphereCollider collider in UnityEngine.Object.FindObjectsOfType(typeof(SphereCollider)))
        {
            if (!collider.isTrigger && collider.enabled)
            {
                solids.Add(collider);
            }
        }
        HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < solids.Count; i++)
        {
            for (int j = i + 1; j < solids.Count; j++)
            {
                SphereCollider a = solids[i];
                SphereCollider b = solids[j];
                Rigidbody bodyA = a.attachedRigidbody;
                Rigidbody bodyB = b.attachedRigidbody;
                Vector3 between = b.transform.position - a.transform.position;
                if ((bodyA == null && bodyB == null) || bodyA == bodyB || between.magnitude >= Radius(a) + Radius(b)
                    || (a.gameObject.layer == mRobotLayer && b.gameObject.layer == mRobotLayer))
                {
                    continue;
                }
                contacts.Add((a, b));
                if (!mContacts.Contains((a, b)))
                {
                    Vector3 velocity = (bodyA == null ? Vector3.zero : bodyA.velocity) - (bodyB == null ? Vector3.zero : bodyB.velocity);
                    Vector3 point = a.transform.position + between.normalized * Radius(a);
                    a.gameObject.SendMessage("OnCollisionEnter", new Collision(b, velocity, point), SendMessageOptions.DontRequireReceiver);
                    b.gameObject.SendMessage("OnCollisionEnter", new Collision(a, -velocity, point), SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        mContacts = contacts;
    }

    private static float Radius(SphereCollider collider)
    {
        Vector3 scale = collider.transform.lossyScale;
        return collider.radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
    }

    /// <summary>Key codes from the console: ReadKey on a terminal, Console.In when piped.</summary>
    private static void ReadKeys()
    {
        while (true)
        {
            int key;
            try
            {
                key = Console.IsInputRedirected ? Console.In.Read() : Console.ReadKey(true).KeyChar;
            }
            catch (InvalidOperationException)
            {
                key = EndOfInput; // no console to read from
            }
            mKeys.Enqueue(key);
            if (key == EndOfInput)
            {
                return;
            }
        }
    }

    /// <summary>The engine's quit: OnApplicationQuit to every live object.</summary>
    private static void Quit()
    {
        foreach (Transform transform in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
        {
            if (transform.parent == null)
            {
                transform.gameObject.BroadcastMessage("OnApplicationQuit", null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private static string Status()
    {
        string line = string.Format(CultureInfo.InvariantCulture, "[{0} t={1:F0}s]", Application.loadedLevelName, Time.time);
        GameObject hero = GameObject.Find("Hero");
        GameObject robot = GameObject.Find("Robot");
        if (hero == null || robot == null)
        {
            return line;
        }
        HeroController heroController = hero.GetComponent<HeroController>();
        OxygenHeroBaloon oxygen = (OxygenHeroBaloon)BaseBehaviour.UtilFindInTree(hero, typeof(OxygenHeroBaloon), "OxygenBaloon");
        TextMesh log = (TextMesh)BaseBehaviour.UtilFindInTree(robot, typeof(TextMesh), "Log");
        AudioSource speach = (AudioSource)BaseBehaviour.UtilFindInTree(hero, typeof(AudioSource), "Speach");
        TextMesh subtitles = (TextMesh)BaseBehaviour.UtilFindInTree(hero, typeof(TextMesh), "Subtitles");
        return string.Format(CultureInfo.InvariantCulture, "{0} hero {1} {2} O2={3:F2} {4} | robot {5} log=\"{6}\" {7}{8}",
            line, heroController.MoveState, heroController.HealthState, oxygen.Value, hero.transform.position,
            robot.GetComponent<RobotController>().State, log.text, robot.transform.position,
            speach.isPlaying ? " | says \"" + subtitles.text.Replace('\n', ' ') + "\"" : "");
    }
}

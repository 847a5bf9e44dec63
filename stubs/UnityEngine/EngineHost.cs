// Stand-in for the engine: the host's side of the player (scene registry, prefabs, frames, input, clip events).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only: what the engine's player does for the scripts, for the host (example/ or a test) to call.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>
        /// Registers a scene. While `build` runs, Awake/OnEnable are deferred; after it returns every
        /// new object's components get Awake (then OnEnable) in creation order.
        /// </summary>
        public static void RegisterScene(int index, string name, Action build)
        {
            Player.RegisterScene(index, name, build);
        }

        /// <summary>
        /// An object tree outside the running scene: never found, updated or awoken. Its clones are live.
        /// </summary>
        public static GameObject Prefab(string name, Action<GameObject> build = null)
        {
            return Player.Prefab(name, build);
        }

        /// <summary>
        /// One frame of 0.02 s: Start for new components, fixed step (bodies, joints, triggers,
        /// FixedUpdate), Start, Update, agents, Invokes and coroutines, deferred Destroys, then a
        /// pending level load.
        /// </summary>
        public static void Frame()
        {
            Player.Frame();
        }

        /// <summary>Frame() until `seconds` of simulated time have passed (whole frames).</summary>
        public static void Run(float seconds)
        {
            Player.Run(seconds);
        }

        /// <summary>Input for the next frame: anyKeyDown, and GetButtonDown(button) when given.</summary>
        public static void PressKey(string button = null)
        {
            Player.PressKey(button);
        }

        /// <summary>Input.GetAxis(name) answers `value` from now on, as a held stick or key.</summary>
        public static void SetAxis(string name, float value)
        {
            Player.mAxes[name] = value;
        }

        /// <summary>
        /// A clip event: each time the integer `parameter` takes `value`, `function` is sent to the
        /// animator's object once it has kept that value for `seconds`.
        /// </summary>
        public static void ClipEvent(Animator animator, string parameter, int value, float seconds, string function)
        {
            animator.mEvents.Add((parameter, value, seconds, function));
        }

        /// <summary>Back to a blank engine: every object destroyed, scenes, prefabs, time, input and axes cleared.</summary>
        public static void Reset()
        {
            Player.Reset();
        }
    }
}

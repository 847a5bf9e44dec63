// Stand-in for the engine: the player's machinery behind EngineHost (scene registry, object lifecycle, frame loop, input).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the engine's player does for the scripts: live objects, messages, frames, scene loads.
    /// </summary>
    internal static class Player
    {
        /// <summary>
        /// Every Frame advances time by this fixed step and runs FixedUpdate exactly once. Unity
        /// instead advances by the real frame time and runs FixedUpdate zero or more times per
        /// frame to catch up with its fixed timestep.
        /// </summary>
        internal const float Step = 0.02f;

        internal sealed class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Name;
            public double Due;
            public float Period;
        }

        private static readonly Dictionary<int, KeyValuePair<string, Action>> mScenes = new Dictionary<int, KeyValuePair<string, Action>>();
        internal static readonly List<GameObject> mLive = new List<GameObject>();
        private static readonly List<GameObject> mPrefabs = new List<GameObject>();
        private static readonly List<Object> mPendingDestroy = new List<Object>();
        internal static readonly List<InvokeEntry> mInvokes = new List<InvokeEntry>();
        private static readonly List<Coroutine> mCoroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> mMessages = new Dictionary<(Type, string), MethodInfo[]>();
        private static readonly object[] mNoArgs = new object[0];
        internal static int mBuildDepth;
        private static int mPrefabDepth;
        private static bool mInFrame;
        private static bool mLoading;
        private static int mPendingLevel = -1;
        internal static double mTime;
        internal static double mLevelLoadTime;
        private static int mFrameCount;
        internal static int mLoadedLevel = -1;
        internal static string mLoadedLevelName = "";
        internal static bool mAnyKeyDown;
        internal static string mButtonDown;
        private static bool mNextAnyKey;
        private static string mNextButton;
        internal static readonly Dictionary<string, float> mAxes = new Dictionary<string, float>();

        internal static void RegisterScene(int index, string name, Action build)
        {
            mScenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        internal static GameObject Prefab(string name, Action<GameObject> build = null)
        {
            mPrefabDepth++;
            mBuildDepth++;
            GameObject go = new GameObject(name);
            build?.Invoke(go);
            mPrefabDepth--;
            mBuildDepth--;
            return go;
        }

        internal static void Frame()
        {
            mInFrame = true;
            try
            {
                mTime += Step;
                mFrameCount++;
                mAnyKeyDown = mNextAnyKey;
                mButtonDown = mNextButton;
                mNextAnyKey = false;
                mNextButton = null;
                Pass("Start");
                // Physics steps here before the scripts' FixedUpdate pass. In Unity the internal
                // physics update runs after FixedUpdate, so a script sees this frame's contacts
                // and moved bodies one step earlier here.
                Physics.Simulate();
                Pass("FixedUpdate");
                Pass("Start");
                // No LateUpdate pass follows Update in this stub, unlike Unity, which sends
                // LateUpdate to every enabled behaviour each frame after Update.
                Pass("Update");
                LiveComponents<NavMeshAgent>().ForEach(agent => agent.Move());
                LiveComponents<Animator>().ForEach(animator => animator.PlayEvents());
                RunInvokes();
                RunCoroutines();
                ProcessDestroys();
            }
            finally
            {
                mInFrame = false;
                mAnyKeyDown = false;
                mButtonDown = null;
            }
            LoadPendingLevels();
        }

        internal static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / Step - 1e-4); i > 0; i--)
            {
                Frame();
            }
        }

        internal static void PressKey(string button = null)
        {
            mNextAnyKey = true;
            mNextButton = button;
        }

        internal static void Reset()
        {
            mBuildDepth = mPrefabDepth = 0;
            foreach (GameObject go in mLive.ToArray())
            {
                try
                {
                    DestroyNow(go);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Reset: " + e.Message);
                }
            }
            mLive.Clear();
            mPrefabs.Clear();
            mScenes.Clear();
            mPendingDestroy.Clear();
            mInvokes.Clear();
            mCoroutines.Clear();
            mAxes.Clear();
            Physics.Clear();
            PlayerPrefs.DeleteAll();
            Random.seed = 0;
            mInFrame = mLoading = mAnyKeyDown = mNextAnyKey = false;
            mButtonDown = mNextButton = null;
            mPendingLevel = mLoadedLevel = -1;
            mLoadedLevelName = "";
            mTime = mLevelLoadTime = 0;
            mFrameCount = 0;
        }

        internal static void Register(GameObject go)
        {
            go.mIsPrefab = mPrefabDepth > 0;
            (go.mIsPrefab ? mPrefabs : mLive).Add(go);
        }

        /// <summary>Components of that type on active objects of the running scene, in creation order.</summary>
        internal static List<T> LiveComponents<T>() where T : Component
        {
            List<T> result = new List<T>();
            foreach (GameObject go in mLive)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.mComponents)
                    {
                        if (c is T t && !c.mDestroyed)
                        {
                            result.Add(t);
                        }
                    }
                }
            }
            return result;
        }

        internal static void RequestLevel(int index, string name)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> scene in mScenes)
            {
                if (scene.Value.Key == name)
                {
                    index = scene.Key;
                }
            }
            if (!mScenes.ContainsKey(index))
            {
                // A scene that is not registered throws ArgumentException here. Unity instead logs
                // an error that the scene could not be loaded because it is not in the build
                // settings, and execution continues.
                throw new ArgumentException("No scene registered as " + (name ?? index.ToString()));
            }
            mPendingLevel = index;
            // A request made outside Frame loads within this call. Unity never completes a scene
            // load inside the requesting call; it finishes the load only after the current frame.
            if (!mInFrame && !mLoading)
            {
                LoadPendingLevels();
            }
        }

        /// <summary>
        /// Destroys what is not kept, builds the scene, wakes its objects, sends OnLevelWasLoaded.
        /// </summary>
        private static void LoadPendingLevels()
        {
            while (mPendingLevel >= 0)
            {
                int index = mPendingLevel;
                mPendingLevel = -1;
                mLoading = true;
                ProcessDestroys();
                foreach (GameObject go in mLive.ToArray())
                {
                    if (go.transform.parent == null && !go.mKeep)
                    {
                        DestroyNow(go);
                    }
                }
                mLoadedLevel = index;
                mLoadedLevelName = mScenes[index].Key;
                mLevelLoadTime = mTime;
                int firstNew = mLive.Count;
                mBuildDepth++;
                mScenes[index].Value();
                mBuildDepth--;
                mLive.GetRange(firstNew, mLive.Count - firstNew).ForEach(go => Refresh(go, false));
                foreach (GameObject go in mLive.ToArray())
                {
                    if (go.activeInHierarchy)
                    {
                        go.SendMessage("OnLevelWasLoaded", index);
                    }
                }
                ProcessDestroys();
                mLoading = false;
            }
        }

        /// <summary>Awake, OnEnable or OnDisable as the component's state now asks for.</summary>
        internal static void UpdateState(Component c)
        {
            GameObject go = c.mGameObject;
            if (mBuildDepth > 0 || go.mIsPrefab || !Object.IsAlive(go) || !Object.IsAlive(c))
            {
                return;
            }
            if (go.activeInHierarchy && !c.mAwoken)
            {
                c.mAwoken = true;
                Send(c, "Awake", mNoArgs);
            }
            bool on = go.activeInHierarchy && c.IsEnabledSelf;
            if (on != c.mOn)
            {
                c.mOn = on;
                Send(c, on ? "OnEnable" : "OnDisable", mNoArgs);
            }
        }

        internal static void Refresh(GameObject go, bool children)
        {
            if (mBuildDepth == 0)
            {
                Array.ForEach(go.mComponents.ToArray(), UpdateState);
                if (children)
                {
                    Array.ForEach(go.transform.mChildren.ToArray(), child => Refresh(child.gameObject, true));
                }
            }
        }

        /// <summary>"Start" goes to enabled components not yet started, other messages to started ones.</summary>
        private static void Pass(string message)
        {
            bool start = message == "Start";
            foreach (GameObject go in mLive.ToArray())
            {
                foreach (Component c in go.mComponents.ToArray())
                {
                    if (c.mOn && c.mStarted != start && !c.mDestroyed)
                    {
                        c.mStarted = true;
                        Send(c, message, mNoArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Calls the message on a script: the first method of that name, looked up from the most
        /// derived type upward, whose parameters fit. Exceptions surface unwrapped.
        /// </summary>
        internal static void Send(Component c, string message, object[] args)
        {
            if (!(c is MonoBehaviour))
            {
                return;
            }
            MethodInfo[] methods;
            if (!mMessages.TryGetValue((c.GetType(), message), out methods))
            {
                List<MethodInfo> found = new List<MethodInfo>();
                for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found.AddRange(Array.FindAll(t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                        m => m.Name == message && m.GetParameters().Length <= 1));
                }
                methods = mMessages[(c.GetType(), message)] = found.ToArray();
            }
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0 || (args.Length == 1 && (args[0] == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(args[0]))))
                {
                    m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, ps.Length == 0 ? null : args, null);
                    return;
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string name, float time, float period)
        {
            mInvokes.Add(new InvokeEntry { Target = target, Name = name, Due = mTime + time, Period = period });
        }

        /// <summary>Due Invokes in time order; repeating ones are rescheduled, dead targets dropped.</summary>
        private static void RunInvokes()
        {
            while (true)
            {
                InvokeEntry next = null;
                foreach (InvokeEntry entry in mInvokes)
                {
                    if (entry.Due <= mTime + 1e-6 && (next == null || entry.Due < next.Due))
                    {
                        next = entry;
                    }
                }
                if (next == null)
                {
                    return;
                }
                next.Due = Math.Max(next.Due + next.Period, mTime + (next.Period > 0 ? 0 : Step));
                if (next.Period < 0 || !Object.IsAlive(next.Target))
                {
                    mInvokes.Remove(next);
                }
                if (Object.IsAlive(next.Target))
                {
                    Send(next.Target, next.Name, mNoArgs);
                }
            }
        }

        /// <summary>Runs the coroutine to its next yield and schedules it by what it yielded.</summary>
        internal static void Resume(Coroutine co)
        {
            mCoroutines.Remove(co);
            if (co.mRoutine.MoveNext())
            {
                WaitForSeconds wait = co.mRoutine.Current as WaitForSeconds;
                co.mResumeAt = mTime + (wait == null ? 0 : wait.mSeconds) - 1e-6;
                co.mFrame = mFrameCount;
                mCoroutines.Add(co);
            }
        }

        /// <summary>Coroutines stop with their object's destruction or deactivation.</summary>
        private static void RunCoroutines()
        {
            foreach (Coroutine co in mCoroutines.ToArray())
            {
                if (!Object.IsAlive(co.mOwner) || !co.mOwner.gameObject.activeInHierarchy)
                {
                    mCoroutines.Remove(co);
                }
                else if (co.mFrame < mFrameCount && co.mResumeAt <= mTime)
                {
                    Resume(co);
                }
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (Object.IsAlive(obj) && !mPendingDestroy.Contains(obj))
            {
                mPendingDestroy.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            while (mPendingDestroy.Count > 0)
            {
                Object obj = mPendingDestroy[0];
                mPendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        /// <summary>OnDisable then OnDestroy (the whole subtree for an object), then gone.</summary>
        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform is silently ignored here. Unity also refuses, but logs an
            // error saying to destroy the GameObject instead.
            if (!Object.IsAlive(obj) || obj is Transform)
            {
                return;
            }
            List<Component> components = new List<Component>();
            List<GameObject> objects = new List<GameObject>();
            Component single = obj as Component;
            if (single != null)
            {
                components.Add(single);
            }
            else if (obj is GameObject go)
            {
                Collect(go, objects, components);
                go.transform.mParent?.mChildren.Remove(go.transform);
            }
            foreach (Component c in components)
            {
                if (c.mOn)
                {
                    c.mOn = false;
                    Send(c, "OnDisable", mNoArgs);
                }
            }
            foreach (Component c in components)
            {
                if (c.mAwoken)
                {
                    Send(c, "OnDestroy", mNoArgs);
                }
                c.mDestroyed = true;
            }
            foreach (GameObject g in objects)
            {
                g.mDestroyed = true;
                mLive.Remove(g);
            }
            single?.mGameObject.mComponents.Remove(single);
            obj.mDestroyed = true;
        }

        private static void Collect(GameObject go, List<GameObject> objects, List<Component> components)
        {
            objects.Add(go);
            components.AddRange(go.mComponents);
            foreach (Transform child in go.transform.mChildren)
            {
                Collect(child.gameObject, objects, components);
            }
        }
    }
}

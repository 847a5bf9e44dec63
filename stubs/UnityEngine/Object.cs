// Stand-in for the engine: objects, components, behaviours, Instantiate (cloning) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns. A destroyed object compares equal to null.</summary>
    public class Object
    {
        internal bool mDestroyed;
        private string mName = "";

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.mDestroyed; }

        public static bool operator ==(Object a, Object b)
        {
            return IsAlive(a) && IsAlive(b) ? ReferenceEquals(a, b) : !IsAlive(a) && !IsAlive(b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return IsAlive(o); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType() + ")"; }

        /// <summary>The object itself, or a component's object.</summary>
        private static GameObject ObjectOf(Object o) { return o as GameObject ?? (o as Component).gameObject; }

        /// <summary>Carried out at the end of the current (or next) frame.</summary>
        public static void Destroy(Object obj) { Player.DestroyLater(obj); }

        /// <summary>Keeps the object's root (and so the whole tree) through level loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ObjectOf(target).transform.root.gameObject.mKeep = true;
        }

        /// <summary>Components of that type on active objects of the running scene.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            // Only components can be found here, so asking for GameObject or another non-component
            // type yields an empty array, whereas Unity returns those objects too.
            return Player.LiveComponents<Component>().FindAll(type.IsInstanceOfType).ToArray();
        }

        public static Object Instantiate(Object original)
        {
            Transform source = ObjectOf(original).transform;
            return Instantiate(original, source.position, source.rotation);
        }

        /// <summary>
        /// A live copy of the object's tree (a component's: the copy's component). The root's name
        /// gets "(Clone)"; references into the tree point into the copy.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var created = new List<GameObject>();
            Player.mBuildDepth++;
            GameObject root = CloneTree(ObjectOf(original), null, map, created);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            Player.mBuildDepth--;
            root.name += "(Clone)";
            root.transform.mLocalPosition = position;
            root.transform.mLocalRotation = rotation;
            created.ForEach(go => Player.Refresh(go, false));
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> created)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, mActiveSelf = source.mActiveSelf };
            Transform t = go.transform;
            t.mLocalPosition = source.transform.mLocalPosition;
            t.mLocalRotation = source.transform.mLocalRotation;
            t.mLocalScale = source.transform.mLocalScale;
            t.SetParent(parent, false);
            created.Add(go);
            map[source] = go;
            map[source.transform] = t;
            foreach (Component c in source.mComponents)
            {
                if (!(c is Transform))
                {
                    map[c] = go.AttachNew(c.GetType());
                }
            }
            foreach (Transform child in source.transform.mChildren)
            {
                CloneTree(child.gameObject, t, map, created);
            }
            return go;
        }

        private static readonly Dictionary<Type, List<FieldInfo>> mFieldCache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>
        /// Copies every field declared below Component, remapping references into the cloned tree.
        /// Arrays and lists are copied; other collections stay the new instance's own.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            List<FieldInfo> fields;
            if (!mFieldCache.TryGetValue(from.GetType(), out fields))
            {
                fields = mFieldCache[from.GetType()] = new List<FieldInfo>();
                for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    // Every instance field declared below Component is copied, private and
                    // non-serialized ones included, unlike Unity, which copies only serialized
                    // fields and leaves the others at their defaults in the clone.
                    fields.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
                }
            }
            foreach (FieldInfo field in fields)
            {
                object value = field.GetValue(from);
                if (value is Array array)
                {
                    Array copy = (Array)array.Clone();
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                    }
                    value = copy;
                }
                else if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        copy.Add(Remap(item, map));
                    }
                    value = copy;
                }
                else if (value is IEnumerable && !(value is string))
                {
                    continue;
                }
                field.SetValue(to, Remap(value, map));
            }
            to.AfterClone();
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            return value is Object o && map.TryGetValue(o, out mapped) ? mapped : value;
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        internal bool mAwoken;
        internal bool mOn;
        internal bool mStarted;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }

        public override string name
        {
            get { return mGameObject.name; }
            set { mGameObject.name = value; }
        }

        public string tag
        {
            get { return mGameObject.tag; }
            set { mGameObject.tag = value; }
        }

        internal virtual bool IsEnabledSelf { get { return true; } }

        internal virtual void AfterClone()
        {
        }

        public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public Component[] GetComponents(Type type) { return mGameObject.GetComponents(type); }

        public AudioSource audio { get { return mGameObject.audio; } }
        public Rigidbody rigidbody { get { return mGameObject.rigidbody; } }
        public Collider collider { get { return mGameObject.collider; } }
        public Renderer renderer { get { return mGameObject.renderer; } }
        public Light light { get { return mGameObject.light; } }
        public ParticleSystem particleSystem { get { return mGameObject.particleSystem; } }
    }

    public class Behaviour : Component
    {
        private bool mEnabled = true;

        /// <summary>Setting it sends OnEnable/OnDisable when the component's state changes.</summary>
        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                mEnabled = value;
                Player.UpdateState(this);
            }
        }

        internal override bool IsEnabledSelf { get { return mEnabled; } }
    }

    /// <summary>Base of the scripts: gets the engine's messages by name, runs Invokes and coroutines.</summary>
    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Player.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Player.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Player.mInvokes.RemoveAll(i => i.Target == this && i.Name == methodName); }

        /// <summary>Runs to the first yield now; `null` waits a frame, WaitForSeconds its time.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            Player.Resume(coroutine);
            return coroutine;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type mRequired;

        public RequireComponent(Type requiredComponent)
        {
            mRequired = requiredComponent;
        }
    }
}

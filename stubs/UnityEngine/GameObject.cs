// Stand-in for the engine: game objects and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mKeep;
        internal bool mIsPrefab;
        private readonly Transform mTransform;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Player.Register(this);
            mTransform = (Transform)AttachNew(typeof(Transform));
        }

        public Transform transform { get { return mTransform; } }
        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return mActiveSelf && !mIsPrefab && (mTransform.mParent == null || mTransform.mParent.gameObject.activeInHierarchy); }
        }

        /// <summary>Sends Awake/OnEnable/OnDisable through the subtree as its state changes.</summary>
        public void SetActive(bool value)
        {
            mActiveSelf = value;
            Player.Refresh(this, true);
        }

        internal Component AttachNew(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            return c;
        }

        /// <summary>Adds [RequireComponent] types first; outside a build the new one wakes at once.</summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.mRequired) == null)
                {
                    AddComponent(required.mRequired);
                }
            }
            Component c = AttachNew(componentType);
            Player.UpdateState(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component GetComponent(Type type) { return mComponents.Find(type.IsInstanceOfType); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component[] GetComponents(Type type) { return mComponents.FindAll(type.IsInstanceOfType).ToArray(); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            object[] args = { value };
            // The options argument is never used in this stub, unlike Unity, which reports an
            // error under RequireReceiver when no component takes the message.
            foreach (Component c in mComponents.ToArray())
            {
                Player.Send(c, methodName, args);
            }
        }

        /// <summary>This object and all its descendants.</summary>
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            SendMessage(methodName, value, options);
            foreach (Transform child in mTransform.mChildren.ToArray())
            {
                child.gameObject.BroadcastMessage(methodName, value, options);
            }
        }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        /// <summary>The first active object of the running scene with exactly that name.</summary>
        public static GameObject Find(string name)
        {
            // Only an exact name matches in this stub, unlike Unity, where a name containing '/'
            // is followed as a path through the hierarchy.
            return Player.mLive.Find(go => go.activeInHierarchy && go.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that no object carries gives an empty array in this stub, unlike Unity, which
            // throws for a tag that is not defined in the project.
            return Player.mLive.FindAll(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null in this stub, unlike Unity, which throws.
            return Player.mLive.Find(go => go.activeInHierarchy && go.tag == tag);
        }
    }

    /// <summary>World values go through the parent chain (scale taken per axis, without rotation).</summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 mLocalPosition;
        internal Quaternion mLocalRotation = Quaternion.identity;
        internal Vector3 mLocalScale = Vector3.one;
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return mParent == null ? mLocalScale : Scale(mParent.lossyScale, mLocalScale, false); }
        }

        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.position + mParent.rotation * Scale(mParent.lossyScale, mLocalPosition, false); }
            set { mLocalPosition = mParent == null ? value : Scale(Quaternion.Inverse(mParent.rotation) * (value - mParent.position), mParent.lossyScale, true); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        /// <summary>
        /// This property is read-only in this stub, unlike Unity, where eulerAngles can also be
        /// set.
        /// </summary>
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// <summary>Rotates in local space.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            mLocalRotation = mLocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        /// <summary>Setting it keeps the world position, rotation and scale.</summary>
        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            mParent?.mChildren.Remove(this);
            mParent = newParent;
            newParent?.mChildren.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                mLocalScale = newParent == null ? worldScale : Scale(worldScale, newParent.lossyScale, true);
            }
            Player.Refresh(gameObject, true);
        }

        public Transform root { get { return mParent == null ? this : mParent.root; } }
        public int childCount { get { return mChildren.Count; } }
        public Transform GetChild(int index) { return mChildren[index]; }

        /// <summary>Enumerates a snapshot of the children.</summary>
        public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

        private static Vector3 Scale(Vector3 a, Vector3 b, bool divide)
        {
            if (divide)
            {
                return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
            }
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }
    }
}

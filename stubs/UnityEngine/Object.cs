// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform), written from this project's callers. Engine.cs runs the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model on lists kept by Engine: a destroyed object compares equal to
    /// null, a GameObject owns its component list and Transform, and Behaviours hand enable
    /// changes, invokes and coroutines to Engine.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        private string objectName;

        /// <summary>A component shares its object's name.</summary>
        public string name
        {
            get { return this is Component && ((Component)this).ownerObject != null ? ((Component)this).ownerObject.name : objectName; }
            set
            {
                if (this is Component && ((Component)this).ownerObject != null) ((Component)this).ownerObject.name = value;
                else objectName = value;
            }
        }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other == null ? destroyed : ReferenceEquals(this, other); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name; }

        /// <summary>Copy of a plain asset (texture, material); GameObjects are copied by the engine.</summary>
        internal virtual Object CloneObject() { return (Object)MemberwiseClone(); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject) return Engine.Clone((GameObject)original);
            if (original is Component)
            {
                var component = (Component)original;
                var index = component.gameObject.components.IndexOf(component);
                return Engine.Clone(component.gameObject).components[index];
            }
            var copy = original.CloneObject();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0); }

        public static void Destroy(Object obj, float t) { if (obj) Engine.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Engine.time + t)); }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var gameObject = target is Component ? ((Component)target).gameObject : target as GameObject;
            // Marks the root of the object's hierarchy, so calling it on a child keeps the child's
            // whole root across loads; Unity instead honours this call only for root GameObjects
            // and logs a warning for a child.
            if (gameObject != null) gameObject.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var active = Engine.objects.Where(x => !x.destroyed && x.activeInHierarchy).ToList();
            if (type == typeof(GameObject)) return active.ToArray();
            return active.SelectMany(x => x.components).Where(x => !x.destroyed && type.IsInstanceOfType(x)).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool isTemplate;
        [NonSerialized] internal bool keepOnLoad;
        [NonSerialized] private Transform ownTransform;
        private bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            ownTransform = new Transform();
            Attach(ownTransform);
            Engine.Register(this);
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public bool CompareTag(string value) { return tag == value; }

        public void SetActive(bool value)
        {
            if (active == value) return;
            var was = activeInHierarchy;
            active = value;
            Engine.ActivationChanged(this, was);
        }

        private void Attach(Component component)
        {
            component.ownerObject = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            var component = (Component)Activator.CreateInstance(type, true);
            if (component is Transform)
            {
                ((Transform)component).CopyFrom(ownTransform);
                components[components.IndexOf(ownTransform)] = component;
                component.ownerObject = this;
                ownTransform = (Transform)component;
                return component;
            }
            Engine.InitSerialized(component, 0);
            Attach(component);
            Engine.ComponentAdded(this);
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(x => !x.destroyed && type.IsInstanceOfType(x)); }

        public T[] GetComponents<T>() { return components.Where(x => !x.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return GetComponents<T>().Concat(transform.children.SelectMany(x => x.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        /// <summary>
        /// Inactive parents are searched too, whereas Unity's GetComponentInParent without an
        /// includeInactive argument returns components only from active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws a UnityException.
            return Engine.objects.Where(x => !x.destroyed && x.tag == tag && x.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject ownerObject;

        public GameObject gameObject { get { return ownerObject; } }
        public Transform transform { get { return ownerObject.transform; } }
        public string tag { get { return ownerObject.tag; } set { ownerObject.tag = value; } }

        public T GetComponent<T>() { return ownerObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return ownerObject.GetComponent(type); }
        public T[] GetComponents<T>() { return ownerObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return ownerObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return ownerObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return ownerObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return ownerObject.GetComponentInParent<T>(); }
        public bool CompareTag(string value) { return ownerObject.tag == value; }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && !destroyed && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Engine.time + time, repeat = -1 }); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Engine.time + time, repeat = repeatRate }); }

        public void CancelInvoke() { Engine.invokes.RemoveAll(x => x.owner == (object)this); }

        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(x => x.owner == (object)this && x.method == methodName); }

        public bool IsInvoking(string methodName) { return Engine.invokes.Any(x => x.owner == (object)this && x.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            // There is no check that the object is active: Unity refuses to start a coroutine on
            // an inactive GameObject and logs an error, while this stub runs the first step and
            // queues the coroutine.
            if (routine.MoveNext()) Engine.coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines() { Engine.coroutines.RemoveAll(x => x.owner == (object)this); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        private Vector3 ownPosition;
        private Quaternion ownRotation = Quaternion.identity;
        private Vector3 ownScale = Vector3.one;

        internal void CopyFrom(Transform other)
        {
            ownPosition = other.ownPosition;
            ownRotation = other.ownRotation;
            ownScale = other.ownScale;
            parentTransform = other.parentTransform;
            children = other.children;
            foreach (var child in children) child.parentTransform = this;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(other)] = this;
        }

        public Vector3 localPosition { get { return ownPosition; } set { ownPosition = value; } }
        public Quaternion localRotation { get { return ownRotation; } set { ownRotation = value; } }
        public Vector3 localScale { get { return ownScale; } set { ownScale = value; } }
        public Vector3 localEulerAngles { get { return ownRotation.eulerAngles; } set { ownRotation = Quaternion.Euler(value); } }
        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 lossyScale { get { return parentTransform == null ? ownScale : Vector3.Scale(parentTransform.lossyScale, ownScale); } }

        public Quaternion rotation
        {
            get { return parentTransform == null ? ownRotation : parentTransform.rotation * ownRotation; }
            set { ownRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? ownPosition : parentTransform.TransformPoint(ownPosition); }
            set { ownPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float value, float by) { return by == 0 ? 0 : value / by; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var was = gameObject.activeInHierarchy;
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                ownScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Engine.ActivationChanged(gameObject, was);
        }

        public void SetPositionAndRotation(Vector3 newPosition, Quaternion newRotation)
        {
            position = newPosition;
            rotation = newRotation;
        }

        public void Rotate(Vector3 eulers) { ownRotation = ownRotation * Quaternion.Euler(eulers); }

        public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position, Vector3.up); }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// A plain writable field that starts at x 0, y 0, 100 by 100; in Unity rect is a read-only
        /// property computed from the anchors, pivot and size, so a new one there is centred on its
        /// pivot.
        /// </summary>
        public Rect rect = new Rect(0, 0, 100, 100);
    }
}

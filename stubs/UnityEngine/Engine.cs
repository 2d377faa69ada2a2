// Stand-in for the Unity engine's player loop: waking, messages by name, invokes, coroutines,
// destroys, scene loads, 2D contacts and the native services' answers. Not Unity's code; written
// from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Func<bool>> tweens = new List<Func<bool>>();
        internal static List<Action> nextFrame = new List<Action>();
        internal static List<Exception> exceptions = new List<Exception>();
        internal static double time;
        internal static double levelLoadTime;
        internal static float timeScale = 1;
        internal static int frameCount;
        internal static int deferWake;
        internal static bool buildingTemplate;
        internal static bool quitRequested;
        internal static Scene activeScene;
        internal static object pendingScene;
        internal static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static List<GameObject> pendingWake = new List<GameObject>();
        private static HashSet<Tuple<Collider2D, Collider2D>> contacts = new HashSet<Tuple<Collider2D, Collider2D>>();
        private static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        internal static void Register(GameObject gameObject)
        {
            if (buildingTemplate)
            {
                gameObject.isTemplate = true;
                return;
            }
            objects.Add(gameObject);
            if (deferWake > 0) pendingWake.Add(gameObject);
        }

        internal static void ComponentAdded(GameObject gameObject)
        {
            if (gameObject.isTemplate) return;
            if (deferWake > 0) pendingWake.Add(gameObject);
            else Wake(gameObject);
        }

        internal static void EndDeferredWake()
        {
            if (--deferWake > 0) return;
            var waking = pendingWake;
            pendingWake = new List<GameObject>();
            foreach (var gameObject in waking) Wake(gameObject);
        }

        private static IEnumerable<GameObject> Hierarchy(GameObject gameObject)
        {
            return new[] { gameObject }.Concat(gameObject.transform.children.ToList().SelectMany(x => Hierarchy(x.gameObject)));
        }

        /// <summary>Awake and OnEnable for every behaviour of an active object that has not woken yet.</summary>
        internal static void Wake(GameObject gameObject)
        {
            if (gameObject.isTemplate || gameObject.destroyed || !gameObject.activeInHierarchy) return;
            foreach (var item in Hierarchy(gameObject))
            {
                foreach (var behaviour in item.components.OfType<Behaviour>().ToList())
                {
                    if (behaviour.awoken || behaviour.destroyed || !item.activeInHierarchy) continue;
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                    if (behaviour.enabled && !behaviour.destroyed && item.activeInHierarchy) Send(behaviour, "OnEnable");
                }
            }
        }

        internal static void ActivationChanged(GameObject gameObject, bool wasActive)
        {
            if (gameObject.isTemplate || wasActive == gameObject.activeInHierarchy) return;
            if (gameObject.activeInHierarchy)
            {
                if (deferWake > 0) { pendingWake.Add(gameObject); return; }
                foreach (var item in Hierarchy(gameObject).Where(x => x.activeSelf))
                    foreach (var behaviour in item.components.OfType<Behaviour>().Where(x => x.awoken && x.enabled).ToList())
                        Send(behaviour, "OnEnable");
                Wake(gameObject);
            }
            else
            {
                foreach (var item in Hierarchy(gameObject))
                    foreach (var behaviour in item.components.OfType<Behaviour>().Where(x => x.awoken && x.enabled).ToList())
                        Send(behaviour, "OnDisable");
                coroutines.RemoveAll(x => !x.owner.gameObject.activeInHierarchy);
            }
        }

        private static MethodInfo FindMethod(Type type, string name, int arguments)
        {
            var key = Tuple.Create(type, name, arguments);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(x => x.Name == name);
                found = candidates.FirstOrDefault(x => x.GetParameters().Length == arguments) ?? candidates.FirstOrDefault(x => x.GetParameters().Length == 0);
            }
            return methods[key] = found;
        }

        /// <summary>Calls a message by name, the most derived declaration first; an exception is logged, as Unity does.</summary>
        internal static void Send(Component component, string message, object argument = null)
        {
            var method = FindMethod(component.GetType(), message, argument == null ? 0 : 1);
            if (method == null) return;
            try
            {
                // A message that returns IEnumerator, such as a coroutine Start, is not run as a
                // coroutine here: the returned enumerator is dropped and its body never executes,
                // unlike Unity, which starts it as a coroutine.
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                exceptions.Add(e.InnerException);
                Debug.LogException(e.InnerException);
            }
        }

        private static IEnumerable<Behaviour> Running()
        {
            return objects.ToList().Where(x => !x.destroyed && x.activeInHierarchy)
                .SelectMany(x => x.components.OfType<Behaviour>().ToList()).Where(x => x.awoken && x.enabled);
        }

        private static void Phase(string message)
        {
            foreach (var behaviour in Running().ToList())
                if (behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled) Send(behaviour, message);
        }

        /// <summary>One frame: one fixed step of 0.02 s scaled by the time scale.</summary>
        internal static void Step()
        {
            frameCount++;
            // Every frame is exactly 0.02 s times the time scale and has exactly one FixedUpdate
            // and physics step before Update, unlike Unity, where frame lengths vary and a frame
            // may hold zero or several fixed steps.
            time += 0.02 * timeScale;
            Input.NextFrame();
            var answers = nextFrame;
            nextFrame = new List<Action>();
            foreach (var answer in answers) answer();
            foreach (var behaviour in Running().Where(x => !x.started).ToList())
            {
                if (behaviour.destroyed || behaviour.started || !behaviour.isActiveAndEnabled) continue;
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            Phase("FixedUpdate");
            Physics();
            Phase("Update");
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutines.Contains(coroutine)) continue;
                if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy) { coroutines.Remove(coroutine); continue; }
                bool more;
                try { more = coroutine.routine.MoveNext(); }
                catch (Exception e) { exceptions.Add(e); Debug.LogException(e); more = false; }
                if (!more) coroutines.Remove(coroutine);
            }
            foreach (var invocation in invokes.Where(x => x.due <= time + 1e-6).OrderBy(x => x.due).ToList())
            {
                if (!invokes.Contains(invocation)) continue;
                if (!invocation.owner) { invokes.Remove(invocation); continue; }
                if (invocation.repeat > 0) invocation.due += invocation.repeat;
                else invokes.Remove(invocation);
                var method = FindMethod(invocation.owner.GetType(), invocation.method, 0);
                if (method == null) Debug.LogError("Trying to Invoke method: " + invocation.owner.GetType().Name + "." + invocation.method + " couldn't be called.");
                else Send(invocation.owner, invocation.method);
            }
            tweens.RemoveAll(x => !x());
            Phase("LateUpdate");
            foreach (var entry in destroyQueue.Where(x => x.Value <= time + 1e-6).ToList())
            {
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
            if (pendingScene != null) LoadPendingScene();
        }

        internal static void DestroyNow(Object target)
        {
            if (!target) return;
            var gameObject = target as GameObject;
            if (gameObject == null)
            {
                var component = (Component)target;
                var behaviour = component as Behaviour;
                if (behaviour != null && behaviour.awoken && behaviour.isActiveAndEnabled) Send(behaviour, "OnDisable");
                if (behaviour != null && behaviour.awoken) Send(behaviour, "OnDestroy");
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            var all = Hierarchy(gameObject).ToList();
            foreach (var item in all)
                foreach (var behaviour in item.components.OfType<Behaviour>().Where(x => x.awoken && x.isActiveAndEnabled).ToList())
                    Send(behaviour, "OnDisable");
            foreach (var item in all)
                foreach (var behaviour in item.components.OfType<Behaviour>().Where(x => x.awoken).ToList())
                    Send(behaviour, "OnDestroy");
            foreach (var item in all)
            {
                item.destroyed = true;
                foreach (var component in item.components) component.destroyed = true;
                objects.Remove(item);
            }
            if (gameObject.transform.parent != null) gameObject.transform.parent.children.Remove(gameObject.transform);
        }

        private static void LoadPendingScene()
        {
            var wanted = pendingScene;
            pendingScene = null;
            var entry = scenes.FirstOrDefault(x => wanted is int ? x.Key == (int)wanted : x.Value.Key == (string)wanted);
            if (entry.Value.Value == null)
            {
                Debug.LogError("Scene '" + wanted + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var root in objects.Where(x => x.transform.parent == null && !x.keepOnLoad).ToList()) DestroyNow(root);
            activeScene = new Scene { buildIndex = entry.Key, name = entry.Value.Key };
            levelLoadTime = time;
            deferWake++;
            try { entry.Value.Value(); }
            finally { EndDeferredWake(); }
        }

        internal static GameObject Template(string path)
        {
            GameObject template;
            if (prefabs.TryGetValue(path, out template)) return template;
            Func<GameObject> builder;
            if (!prefabBuilders.TryGetValue(path, out builder)) return null;
            return prefabs[path] = BuildTemplate(builder);
        }

        internal static GameObject BuildTemplate(Func<GameObject> builder)
        {
            var was = buildingTemplate;
            buildingTemplate = true;
            try { return builder(); }
            finally { buildingTemplate = was; }
        }

        /// <summary>
        /// Instantiate: copies the hierarchy and its components; references into the original's
        /// hierarchy point at the copy's own objects, the rest stay.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            deferWake++;
            try
            {
                var copy = CloneObject(original, null, map, pairs);
                copy.name = original.name + "(Clone)";
                foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
                return copy;
            }
            finally { EndDeferredWake(); }
        }

        private static GameObject CloneObject(GameObject original, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(original.name);
            map[original] = copy;
            copy.tag = original.tag;
            copy.layer = original.layer;
            if (original.transform is RectTransform) copy.AddComponent<RectTransform>();
            map[original.transform] = copy.transform;
            pairs.Add(new KeyValuePair<Component, Component>(original.transform, copy.transform));
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (var component in original.components.Where(x => !(x is Transform)).ToList())
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.ownerObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
                pairs.Add(new KeyValuePair<Component, Component>(component, clone));
            }
            foreach (var child in original.transform.children) CloneObject(child.gameObject, copy.transform, map, pairs);
            if (!original.activeSelf) copy.SetActive(false);
            return copy;
        }

        private static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] found;
            if (fields.TryGetValue(type, out found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(f =>
                    !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.DeclaringType.Assembly == typeof(Engine).Assembly
                        || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))))));
            return fields[type] = list.ToArray();
        }

        /// <summary>
        /// As a saved scene gives them: the project's serialized strings, lists, arrays, events and
        /// serializable classes are empty rather than null.
        /// </summary>
        internal static void InitSerialized(object target, int depth)
        {
            foreach (var field in SerializedFields(target.GetType()).Where(x => x.DeclaringType.Assembly != typeof(Engine).Assembly && x.GetValue(target) == null))
            {
                var type = field.FieldType;
                if (type == typeof(string)) field.SetValue(target, "");
                else if (type.IsArray) field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (depth < 3 && type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                    && (type.IsDefined(typeof(SerializableAttribute), false) || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                    && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    var value = Activator.CreateInstance(type);
                    InitSerialized(value, depth + 1);
                    field.SetValue(target, value);
                }
            }
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            if (source is Transform)
            {
                var from = (Transform)source;
                var to = (Transform)target;
                to.localPosition = from.localPosition;
                to.localRotation = from.localRotation;
                to.localScale = from.localScale;
                if (from is RectTransform) ((RectTransform)to).rect = ((RectTransform)from).rect;
                return;
            }
            foreach (var field in SerializedFields(source.GetType())) field.SetValue(target, CloneValue(field.GetValue(source), map));
        }

        private static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string) return value;
            object mapped;
            if (map.TryGetValue(value, out mapped)) return mapped;
            if (value is Object) return value;
            var type = value.GetType();
            if (type.IsValueType) return value;
            // Delegate fields are copied, and targets inside the cloned hierarchy are moved to
            // their copies; Unity does not serialize plain delegates, so its copy keeps the
            // field's initial value.
            if (value is Delegate)
            {
                return Delegate.Combine(((Delegate)value).GetInvocationList().Select(d =>
                    d.Target != null && map.TryGetValue(d.Target, out mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d).ToArray());
            }
            if (value is Array)
            {
                var array = (Array)((Array)value).Clone();
                for (var i = 0; i < array.Length; i++) array.SetValue(CloneValue(array.GetValue(i), map), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CloneValue(item, map));
                return list;
            }
            // Non-serializable classes and dictionaries are shared with the original, unlike
            // Unity, where a field it cannot serialize keeps its initial value in the copy.
            if (!type.IsDefined(typeof(SerializableAttribute), false) || value is IDictionary) return value;
            var copy = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            map[value] = copy;
            CopyFields(value, copy, map);
            return copy;
        }

        private static void Physics()
        {
            var dt = 0.02f * timeScale;
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) body.Integrate(dt);
            var colliders = Object.FindObjectsOfType<Collider2D>().Where(x => x.enabled).ToList();
            var current = new HashSet<Tuple<Collider2D, Collider2D>>();
            // Pairs are tested whether or not either collider has a Rigidbody2D, unlike Unity,
            // which reports no contact between two colliders without one.
            for (var i = 0; i < colliders.Count; i++)
                for (var j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].gameObject != colliders[j].gameObject && colliders[i].Overlaps(colliders[j]))
                        current.Add(Tuple.Create(colliders[i], colliders[j]));
            foreach (var pair in current) Contact(pair, contacts.Contains(pair) ? "Stay2D" : "Enter2D");
            foreach (var pair in contacts.Where(x => !current.Contains(x)).ToList()) Contact(pair, "Exit2D");
            contacts = current;
        }

        private static void Contact(Tuple<Collider2D, Collider2D> pair, string kind)
        {
            var trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
            ContactMessage(pair.Item1, pair.Item2, trigger, kind);
            ContactMessage(pair.Item2, pair.Item1, trigger, kind);
        }

        private static void ContactMessage(Collider2D self, Collider2D other, bool trigger, string kind)
        {
            if (self.destroyed || other.destroyed) return;
            object argument = trigger ? (object)other : new Collision2D { gameObject = other.gameObject, collider = other, otherCollider = self, rigidbody = other.attachedRigidbody };
            // Messages go only to the collider's own object, unlike Unity, which also sends them
            // to the object of the attached Rigidbody2D when that is another object.
            foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>().Where(x => x.awoken).ToList())
                if (!behaviour.destroyed) Send(behaviour, (trigger ? "OnTrigger" : "OnCollision") + kind, argument);
        }

        /// <summary>Destroys everything, kept objects too, and clears the frame's state.</summary>
        internal static void Reset()
        {
            foreach (var root in objects.Where(x => x.transform.parent == null).ToList()) DestroyNow(root);
            objects.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            coroutines.Clear();
            tweens.Clear();
            nextFrame.Clear();
            exceptions.Clear();
            contacts.Clear();
            pendingWake.Clear();
            prefabs.Clear();
            time = levelLoadTime = 0;
            timeScale = 1;
            frameCount = 0;
            deferWake = 0;
            quitRequested = false;
            pendingScene = null;
            activeScene = new Scene { buildIndex = -1, name = "" };
        }
    }
}

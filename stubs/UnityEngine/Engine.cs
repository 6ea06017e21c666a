// Stand-in for Unity's player loop: the stand-in's own Engine class runs frames (input, Start,
// Update, coroutines, destroys), loads the game, copies objects for Instantiate, clears the scene
// and takes the touches and keys of the next frame. Input, Touch, KeyCode and Time are Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<GameObject> doomed = new List<GameObject>();

        /// <summary>Calls the game's [RuntimeInitializeOnLoadMethod] methods.</summary>
        public static void Load(Assembly game)
        {
            foreach (var type in game.GetTypes())
            {
                foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                    {
                        method.Invoke(null, null);
                    }
                }
            }
        }

        /// <summary>Empties the scene and puts time, input, the screen and PlayerPrefs back to a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
            {
                Remove(go);
            }
            routines.Clear();
            doomed.Clear();
            Input.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Screen.Reset();
            PlayerPrefs.Unload();
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            Input.BeginFrame();
            var behaviours = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (var behaviour in behaviours)
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (var routine in routines.ToArray())
            {
                if (routines.Contains(routine) && routine.frame < Time.frameCount && Time.time >= routine.resumeAt)
                {
                    Step(routine);
                }
            }
            foreach (var go in doomed.ToArray())
            {
                Remove(go);
            }
            doomed.Clear();
            Input.EndFrame();
        }

        public static void Press(int fingerId, Vector2 position) => Input.Press(fingerId, position);
        public static void Move(int fingerId, Vector2 position) => Input.Move(fingerId, position);
        public static void Lift(int fingerId) => Input.Lift(fingerId);
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        /// <summary>
        /// Only Awake is called when an object wakes or is activated. No lifecycle call in this
        /// stub reaches OnEnable or OnDisable, unlike Unity, which calls OnEnable after Awake and
        /// OnDisable on deactivation or destroy.
        /// </summary>
        internal static void Awake(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var component in go.components.ToArray())
            {
                Awake(component);
            }
            foreach (Transform child in go.transform)
            {
                Awake(child.gameObject);
            }
        }

        internal static void Awake(Component component)
        {
            if (!component.awoken)
            {
                component.awoken = true;
                Call(component, "Awake");
            }
        }

        /// <summary>Calls a lifecycle method, public or not; an exception is logged, as Unity does.</summary>
        private static void Call(Component component, string name)
        {
            for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                var method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(component, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                    return;
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
            // The returned Coroutine holds nothing of its routine, unlike Unity's, which
            // identifies the running coroutine.
            return new Coroutine();
        }

        private static void Step(Routine routine)
        {
            routine.frame = Time.frameCount;
            bool more;
            try
            {
                more = routine.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            // Only a WaitForSeconds delays the routine. Any other yield, including a Coroutine
            // from StartCoroutine, resumes it on the next frame, whereas Unity waits for a yielded
            // coroutine to finish before going on.
            routine.resumeAt = Time.time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        internal static void StopInactiveCoroutines() => routines.RemoveAll(routine => !routine.owner.gameObject.activeInHierarchy);

        internal static void Destroy(GameObject go) => doomed.Add(go);

        private static void Remove(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform)
            {
                Remove(child.gameObject);
            }
            foreach (var component in go.components)
            {
                if (component.awoken)
                {
                    Call(component, "OnDestroy");
                }
                component.destroyed = true;
            }
            go.destroyed = true;
            go.transform.SetParent(null, false);
            objects.Remove(go);
            routines.RemoveAll(routine => routine.owner.gameObject == go);
        }

        /// <summary>
        /// Copies the object with its children and components: public and [SerializeField] fields
        /// are copied, references into the copied hierarchy point at the copies. The copy goes into
        /// the scene at the root and wakes once it is whole.
        /// </summary>
        internal static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            var copy = Copy(source, null, copies);
            foreach (var pair in copies)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, copies);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.SetActive(source.activeSelf);
            return (T)copies[original];
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.active = parent != null && source.active;
            go.tag = source.tag;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            if (source.transform is RectTransform rect)
            {
                ((RectTransform)go.transform).sizeDelta = rect.sizeDelta;
            }
            copies[source] = go;
            copies[source.transform] = go.transform;
            foreach (var component in source.components)
            {
                if (!(component is Transform))
                {
                    var added = (Component)Activator.CreateInstance(component.GetType(), true);
                    go.Attach(added);
                    copies[component] = added;
                }
            }
            foreach (Transform child in source.transform)
            {
                Copy(child.gameObject, go.transform, copies);
            }
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only Object references, strings, value types and nulls are copied. Other
                    // values, such as arrays, lists or [Serializable] class instances, keep the
                    // copy's own field initializers, whereas Unity's Instantiate copies those
                    // serialized fields too.
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    var value = field.GetValue(from);
                    if (value is Object reference)
                    {
                        field.SetValue(to, copies.TryGetValue(reference, out var copy) ? copy : reference);
                    }
                    else if (value == null || value is string || value.GetType().IsValueType)
                    {
                        field.SetValue(to, value);
                    }
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>
    /// Only these keys exist, and they are numbered from 0, so their int values differ from Unity's
    /// KeyCode, where B is 98 and Escape is 27.
    /// </summary>
    public enum KeyCode
    {
        B,
        D,
        F,
        L,
        R,
        U,
        Escape
    }

    public static class Input
    {
        private static readonly SortedDictionary<int, Touch> fingers = new SortedDictionary<int, Touch>();
        private static Touch[] frameTouches = new Touch[0];
        private static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();

        public static int touchCount => frameTouches.Length;
        public static Touch[] touches => frameTouches;
        public static Touch GetTouch(int index) => frameTouches[index];
        public static Vector3 mousePosition => frameTouches.Length > 0 ? (Vector3)frameTouches[0].position : Vector3.zero;
        public static bool GetKeyDown(KeyCode key) => frameKeys.Contains(key);

        internal static void Press(int fingerId, Vector2 position) => fingers[fingerId] = new Touch { fingerId = fingerId, position = position, phase = TouchPhase.Began };

        internal static void Move(int fingerId, Vector2 position)
        {
            if (fingers.TryGetValue(fingerId, out var touch))
            {
                touch.deltaPosition += position - touch.position;
                touch.position = position;
                if (touch.phase != TouchPhase.Began)
                {
                    touch.phase = TouchPhase.Moved;
                }
                fingers[fingerId] = touch;
            }
        }

        internal static void Lift(int fingerId)
        {
            if (fingers.TryGetValue(fingerId, out var touch))
            {
                touch.phase = TouchPhase.Ended;
                fingers[fingerId] = touch;
            }
        }

        internal static void PressKey(KeyCode key) => pressed.Add(key);

        internal static void BeginFrame()
        {
            frameTouches = fingers.Values.ToArray();
            frameKeys = pressed;
            pressed = new HashSet<KeyCode>();
        }

        /// <summary>Lifted fingers go; the others stay down as Stationary.</summary>
        internal static void EndFrame()
        {
            foreach (var touch in fingers.Values.ToArray())
            {
                if (touch.phase == TouchPhase.Ended)
                {
                    fingers.Remove(touch.fingerId);
                }
                else
                {
                    fingers[touch.fingerId] = new Touch { fingerId = touch.fingerId, position = touch.position, phase = TouchPhase.Stationary };
                }
            }
            frameTouches = new Touch[0];
            frameKeys.Clear();
        }

        internal static void Clear()
        {
            fingers.Clear();
            pressed.Clear();
            EndFrame();
        }
    }
}

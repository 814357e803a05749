// Stand-in for the Unity engine, which is not on this machine: objects, components and the frame
// loop, with only the members that the game's scripts call. Nothing is rendered. Engine.Frame is the
// loop that the host runs: pending Starts, Update on every active behaviour, then coroutines and
// Invokes, with Time.deltaTime fixed at 1/60 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>Copies the GameObject and its components; the copies get Awake and Start.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            // The copy keeps the original's name and gets no children, unlike Unity, which adds
            // "(Clone)" to the name and clones the whole hierarchy.
            GameObject copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.transform.position = original.transform.position;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            // Components are cloned member by member, so fields that refer to other objects of the
            // original still refer to them, whereas Unity points references within the cloned
            // hierarchy at the copies.
            foreach (Component component in original.components)
            {
                if (!(component is Transform))
                    copy.Attach(component.Copy());
            }
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The rotation is ignored in this stub; Unity gives it to the copy.
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        bool active = true;

        /// <summary>Every GameObject gets a RectTransform, so UI objects and scene objects alike have one.</summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new RectTransform();
            Attach(transform);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) { active = value; }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                if (component is T found)
                    return found;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                Engine.Add(behaviour);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        internal Component Copy() { return (Component)MemberwiseClone(); }
    }

    /// <summary>Position only: a child's position is its parent's plus its localPosition.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            // A parent's rotation and scale do not move the child here, unlike Unity.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        /// <summary>Keeps the world position, as Unity's SetParent does by default.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent = newParent;
            position = world;
        }
    }

    public class RectTransform : Transform
    {
    }

    public class MonoBehaviour : Component
    {
        public bool enabled = true;

        public void StartCoroutine(IEnumerator routine) { Engine.Run(routine); }

        public void StartCoroutine(string methodName) { Engine.Run((IEnumerator)Engine.Call(this, methodName)); }

        public void Invoke(string methodName, float time) { Engine.Run(Delayed(methodName, time)); }

        IEnumerator Delayed(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Engine
    {
        class Routine
        {
            public IEnumerator steps;
            public double resumeAt;
        }

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();

        /// <summary>Seconds since the scene was built.</summary>
        public static double time;

        /// <summary>Drops the scene, so that a new one can be built.</summary>
        public static void Reset()
        {
            behaviours.Clear();
            starting.Clear();
            routines.Clear();
            time = 0;
        }

        public static void Frame()
        {
            time += Time.deltaTime;
            // Start runs here for inactive objects and disabled behaviours too, where Unity waits
            // until both are active.
            while (starting.Count > 0)
            {
                MonoBehaviour behaviour = starting[0];
                starting.RemoveAt(0);
                if (Call(behaviour, "Start") is IEnumerator steps)
                    Run(steps);
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    Call(behaviour, "Update");
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.resumeAt <= time + 1e-6 && !Step(routine))
                    routines.Remove(routine);
            }
            Input.EndFrame();
        }

        internal static void Add(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            starting.Add(behaviour);
            // Awake runs at once even on an inactive object, where Unity waits until the object is
            // active.
            Call(behaviour, "Awake");
        }

        /// <summary>Calls a message by name, private ones too, as Unity does.</summary>
        internal static object Call(object target, string methodName)
        {
            MethodInfo method = target.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return method == null ? null : method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>Runs to the first yield now, as StartCoroutine does, and the rest on later frames.</summary>
        internal static void Run(IEnumerator steps)
        {
            Routine routine = new Routine { steps = steps };
            if (Step(routine))
                routines.Add(routine);
        }

        static bool Step(Routine routine)
        {
            if (!routine.steps.MoveNext())
                return false;
            WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
            // Anything but WaitForSeconds, null and a loaded WWW among them, resumes on the next frame.
            routine.resumeAt = time + (wait == null ? 1e-4 : wait.seconds);
            return true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return 1f / 60f; } }
    }

    public enum KeyCode
    {
        M = 109
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

        /// <summary>The host's key press: down for the next frame only.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        internal static void EndFrame() { pressed.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>Editor drawing: nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
    }

    public class Texture2D : Object
    {
        public readonly int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true for good in this stub; in Unity it turns false once the system has
        /// stopped.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    /// <summary>Makes no sound here.</summary>
    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Likewise isPlaying stays true here, where Unity clears it once the clip has ended.
        /// </summary>
        public void Play() { isPlaying = true; }
    }
}

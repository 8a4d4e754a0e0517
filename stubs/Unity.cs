// Stands in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), which no
// registry serves: only the members that the scripts and the host call, behaving as Unity does for
// those calls. Engine.Step, which runs one frame, is the one member Unity itself does not have.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;
        internal virtual bool gone => destroyed;
        /// <summary>
        /// Marks the object gone at once, so it tests false from the next statement on. Unity
        /// delays destruction until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj) => obj.destroyed = true;
        public static implicit operator bool(Object obj) => (object)obj != null && !obj.gone;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool gone => destroyed || gameObject.gone;
    }

    public class MonoBehaviour : Component
    {
        internal static List<(MonoBehaviour behaviour, string method, float due, float rate)> invokes = new();
        internal bool awoken, started;
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((this, methodName, Time.time + time, repeatRate));
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new();
        internal readonly List<Component> components = new();
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal override bool gone => destroyed || (transform.parent != null && transform.parent.gameObject.gone);
        /// <summary>
        /// Only sets the flag, with no OnEnable or OnDisable calls as Unity would make. A behaviour
        /// first activated here gets its Awake on the next Step.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public static GameObject Find(string name) => all.FirstOrDefault(o => o.name == name && !o.gone && o.activeInHierarchy);
        public void SendMessage(string methodName) => SendMessage(methodName, null);

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
                received |= Engine.Call(behaviour, methodName, value);
            if (!received)
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new();
        private Vector3 localPosition;
        private Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                (Vector3 worldPosition, Quaternion worldRotation) = (position, rotation);
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                (position, rotation) = (worldPosition, worldRotation);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 up => rotation * Vector3.up;
        public Transform GetChild(int index) => children[index];
        public int GetChildCount() => children.Count;
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 up => new(0f, 1f, 0f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1f;
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// Prints up to two decimals without trailing zeros, such as (0, 3, -6), where Unity prints
        /// a fixed number of decimals.
        /// </summary>
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        private N.Quaternion value;
        private Quaternion(N.Quaternion value) => this.value = value;
        public static Quaternion identity => new(N.Quaternion.Identity);
        public static Quaternion Euler(float x, float y, float z) => new(N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180f, x * MathF.PI / 180f, z * MathF.PI / 180f));
        public static Quaternion Inverse(Quaternion rotation) => new(N.Quaternion.Inverse(rotation.value));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.value * b.value);

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            N.Vector3 turned = N.Vector3.Transform(new N.Vector3(point.x, point.y, point.z), rotation.value);
            return new(turned.X, turned.Y, turned.Z);
        }

        public override string ToString() => $"({value.X:0.##}, {value.Y:0.##}, {value.Z:0.##}, {value.W:0.##})";
    }

    public static class Time
    {
        public static float timeScale = 1f, deltaTime, time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        private static readonly System.Random random = new();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> ints = new();
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
        /// <summary>
        /// Values live only in memory for this process and only ints are kept, unlike Unity, which
        /// saves PlayerPrefs to disk.
        /// </summary>
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public class AudioListener : Component { }

    public class Sprite : Object { }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Needs no clip here, and isPlaying never turns back to false; in Unity it becomes false
        /// when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class WheelCollider : Component
    {
        public float motorTorque, suspensionDistance, radius = 0.5f;
        public float rpm => motorTorque; // plain physics: the wheel spins as fast as it is driven

        // The wheel's centre hangs down to full suspension unless the ground (the plane y = 0 here) holds it up.
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position - transform.up * Math.Clamp(transform.position.y - radius, 0f, suspensionDistance);
            quat = transform.rotation;
        }
    }

    public static class Engine
    {
        // One frame of the given length: Awake on new components, then Start, then Update on those of
        // active objects, the Invokes due on scaled game time, and last a pending scene load.
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var behaviour in Live().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (var behaviour in Live().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in Live().Where(b => b.started && !b.gone))
                Call(behaviour, "Update");
            foreach (var invoke in MonoBehaviour.invokes.Where(i => i.due <= Time.time).ToArray())
            {
                MonoBehaviour.invokes.Remove(invoke);
                if (invoke.behaviour.gone)
                    continue;
                if (invoke.rate > 0f)
                    MonoBehaviour.invokes.Add(invoke with { due = invoke.due + invoke.rate });
                Call(invoke.behaviour, invoke.method);
            }
            SceneManager.EndFrame();
        }

        private static MonoBehaviour[] Live() => GameObject.all.Where(o => !o.gone && o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();

        internal static bool Call(MonoBehaviour behaviour, string method, object value = null)
        {
            MethodInfo found = behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            Type wanted = found?.GetParameters().FirstOrDefault()?.ParameterType;
            if (value != null && wanted != null && !wanted.IsInstanceOfType(value))
                Debug.Log("Failed to call " + method + ": it takes a " + wanted.Name + ", not a " + value.GetType().Name);
            else
                found?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, wanted == null ? null : new[] { value }, null);
            return found != null;
        }

        internal static void Unload()
        {
            GameObject.all.ForEach(o => o.destroyed = true);
            GameObject.all.Clear();
            MonoBehaviour.invokes.Clear();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }

    public class Image : Component { public Sprite sprite; }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        private static Scene active;
        private static Scene? loading;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;
        /// <summary>
        /// A scene loaded by index gets no name in this stub, while Unity's Scene carries its name
        /// from the build settings.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => loading = new Scene { buildIndex = sceneBuildIndex };
        public static void LoadScene(string sceneName) => loading = new Scene { name = sceneName };

        // At the end of the frame: the scene's objects go, the loaded scene becomes the active one.
        internal static void EndFrame()
        {
            if (loading is not Scene scene)
                return;
            (loading, active) = (null, scene);
            Engine.Unload();
            // Raised after the old objects are gone and before any new object exists; Unity raises
            // it after the new scene's objects have had Awake.
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }
    }
}

// Stand-in for the Unity engine, which cannot run here: only what the scripts in src/ call, plus the
// engine's own part that they rest on (the frame loop in Engine, and SceneManager loading scenes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Numerics = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// Searches every object in the scene list, inactive ones included, unlike Unity, whose
        /// FindObjectOfType skips inactive objects by default.
        /// </summary>
        public static T FindObjectOfType<T>() => Engine.scene.SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool active => activeSelf;

        public GameObject()
        {
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        private readonly List<Transform> children = new();
        private Numerics.Quaternion rotation = Numerics.Quaternion.Identity;
        public Vector3 position;

        /// <summary>
        /// Only appends to the new parent's child list; unlike Unity, it does not detach the
        /// transform from a previous parent.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);
        public Transform GetChild(int index) => children[index];

        /// <summary>Rotation in degrees, applied about z, then x, then y, as the engine reads it.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                var m = Numerics.Matrix4x4.CreateFromQuaternion(rotation);
                return new Vector3(Degrees(MathF.Asin(Math.Clamp(-m.M32, -1f, 1f))), Degrees(MathF.Atan2(m.M31, m.M33)), Degrees(MathF.Atan2(m.M12, m.M22)));
            }
            set => rotation = Euler(value);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            rotation = relativeTo == Space.World ? Euler(eulers) * rotation : rotation * Euler(eulers);
        }

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            eulerAngles = new Vector3(Degrees(MathF.Atan2(-d.y, MathF.Sqrt(d.x * d.x + d.z * d.z))), Degrees(MathF.Atan2(d.x, d.z)), 0f);
        }

        private static Numerics.Quaternion Euler(Vector3 e) =>
            Numerics.Quaternion.CreateFromYawPitchRoll(e.y * MathF.PI / 180f, e.x * MathF.PI / 180f, e.z * MathF.PI / 180f);

        private static float Degrees(float radians) => (MathF.Round(radians * 180f / MathF.PI, 3) + 360f) % 360f;
    }

    public class RectTransform : Transform { public Vector2 sizeDelta; }

    public class MonoBehaviour : Component
    {
        /// <summary>Calls the named method of the script at once, private ones too.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            // Unlike Unity, which steps an IEnumerator method across frames as a coroutine, this
            // stub only invokes the named method through reflection and discards what it returns.
            Call(methodName);
            return new Coroutine();
        }

        internal void Call(string methodName) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

        public static void print(object message) => Debug.Log(message);
    }

    public class Coroutine { }
    public class Rigidbody : Component { public bool useGravity = true; }
    public class ParticleSystem : Component { }

    public class Sprite : Object { public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite(); }

    public enum TextureFormat { RGBA32 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture2D : Object
    {
        public int width, height;
        public TextureWrapMode wrapMode;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) => (this.width, this.height) = (width, height);
    }

    public struct Rect { public Rect(float x, float y, float width, float height) { } }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float distance = MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            return distance <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / distance);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception exception) => Log($"{exception.GetType().Name}: {exception.Message}");
    }

    /// <summary>The engine's frame loop over the loaded scene's objects; not an engine class.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new();
        private static readonly HashSet<MonoBehaviour> started = new();

        /// <summary>Calls Start once on each behaviour of an active object that has not started, then Update on each.</summary>
        public static void Frame()
        {
            foreach (string method in new[] { "Start", "Update" })
                foreach (MonoBehaviour behaviour in scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                    if (method == "Start" ? started.Add(behaviour) : started.Contains(behaviour))
                        try { behaviour.Call(method); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The build settings: the host registers what builds each scene.</summary>
        public static readonly Dictionary<string, Action> buildSettings = new();

        /// <summary>Drops the current scene and builds the named one, whose scripts start on the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!buildSettings.TryGetValue(sceneName, out Action build))
                throw new ArgumentException($"Scene '{sceneName}' is not in the build settings");
            // Unlike Unity, which finishes loading on the next frame, this stub clears and
            // rebuilds the scene within the call, so objects looked up afterwards are already the
            // new ones.
            Engine.scene.Clear();
            build();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component { public Sprite sprite; }
    public class Button : Component { public SpriteState spriteState; }
    public struct SpriteState { public Sprite pressedSprite; }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Component
    {
        private enum State { Stopped, Playing, Paused }
        private State state;
        public bool isPlaying => state == State.Playing;
        public bool isPaused => state == State.Paused;
        public void Play() => state = State.Playing;
        public void Pause() => state = State.Paused;
        public void Stop() => state = State.Stopped;
    }
}

namespace UnityEngine.Assertions { }

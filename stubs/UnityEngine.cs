// Stand-in for the Unity engine, not Unity itself: only the members the game's scripts call, and the
// host's part: the live objects, Start then Update on them every frame, and a frame's input, set by the host.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public static List<GameObject> scene = new List<GameObject>();
        public static T FindObjectOfType<T>() => scene.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        /// <summary>
        /// The rotation argument is ignored here, unlike Unity, which gives the copy that rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            GameObject copy = new GameObject();
            copy.components = original.components.Select(c => (Component) c.MemberwiseClone()).ToList();
            copy.components.ForEach(c => c.gameObject = copy);
            copy.transform.position = position;
            return copy;
        }
        /// <summary>
        /// Here the object leaves the scene at once, unlike Unity, which destroys it only after the
        /// current frame's updates.
        /// </summary>
        public static void Destroy(GameObject obj) => scene.Remove(obj);
        // A frame: Start on each new behaviour, then Update on each, in the order their objects were made.
        public static void frame() {
            List<MonoBehaviour> behaviours = scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started)) {
                b.started = true;
                b.call("Start");
            }
            foreach (MonoBehaviour b in behaviours) b.call("Update");
        }
    }
    public class GameObject : Object {
        public List<Component> components = new List<Component>();
        public Transform transform => GetComponent<Transform>();
        public GameObject(bool inScene = true) {
            AddComponent<Transform>();
            if (inScene) scene.Add(this);
        }
        public T AddComponent<T>() where T : Component, new() {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }
    public class Component : Object {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }
    public class Transform : Component {
        public Vector3 position;
    }
    public class MonoBehaviour : Component {
        internal bool started;
        /// <summary>
        /// Only non-public Start and Update are found, unlike Unity, which also calls public ones.
        /// </summary>
        internal void call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, null);
    }
    public class Camera : Component {
        public float orthographicSize;
    }
    public class SpriteRenderer : Component {
        public Color color = new Color(1, 1, 1, 1);
    }
    public class AudioSource : Component {
        public int plays;
        public void Play() => plays++;
    }
    public struct Vector2 {
        public float x, y;
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2 { x = a.x - b.x, y = a.y - b.y };
    }
    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }
    public struct Quaternion {
        public static Quaternion identity;
    }
    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }
    public static class Mathf {
        public static float Abs(float f) => System.Math.Abs(f);
    }
    public static class Random {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }
    public enum KeyCode { Escape, R, LeftControl, UpArrow, DownArrow, LeftArrow, RightArrow }
    public enum TouchPhase { Began, Stationary, Ended }
    public struct Touch {
        public TouchPhase phase;
        public Vector2 position;
    }
    // A frame's input, set by the host: a key in keys is pressed in that frame.
    public static class Input {
        public static List<KeyCode> keys = new List<KeyCode>();
        public static List<Touch> touches = new List<Touch>();
        public static bool touchSupported;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// This is true only in a frame where the host lists the key, unlike Unity, where GetKey
        /// stays true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }
    public static class Application {
        public static bool quitCalled;
        public static void Quit() => quitCalled = true;
    }
}

namespace UnityEngine.SceneManagement { }

namespace UnityEngine.UI {
    public class Text : Component {
        public string text;
    }
}

// Plain stand-in for the Unity engine, which cannot be had here, so that the game's scripts build
// and run. It holds only what src/, the example and the tests call. Members marked "Host hook" are
// not Unity's: the example uses them to do the engine's part (frames, scenes, assets, touches).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
        }
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * System.Math.Clamp(t, 0f, 1f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// The result lies in [min, max). Unity's float Random.Range can also return max itself.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    public class SerializeField : System.Attribute
    {
    }

    public static class Time
    {
        public static float time, deltaTime;
        internal static int frameCount;

        /// <summary>
        /// Host hook: runs one frame of dt seconds: Start where it is due, Update, then coroutines.
        /// </summary>
        public static void Step(float dt)
        {
            deltaTime = dt;
            time += dt;
            frameCount++;
            var live = GameObject.Live<MonoBehaviour>();
            foreach (var m in live.Where(m => m.Running && m.enabled && !m.started))
            {
                m.started = true;
                if (m.Call("Start") is IEnumerator routine)
                {
                    m.StartCoroutine(routine);
                }
            }
            foreach (var m in live.Where(m => m.Running && m.enabled))
            {
                m.Call("Update");
            }
            foreach (var m in live)
            {
                foreach (var r in m.routines.ToList().Where(r => m.Running && frameCount > r.frame && time >= r.wake))
                {
                    m.Resume(r);
                }
            }
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt in the working directory, so values last from one run to the next.
    /// </summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(file);
        }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static GameObject Instantiate(GameObject original) => Instantiate(original, original.transform.position, Quaternion.identity, null);

        /// <summary>
        /// Copies the object with its children and components; references that pointed inside the
        /// original point at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, map);
            copy.name = original.name + "(Clone)";
            copy.transform.parent = parent;
            copy.transform.position = position;
            var behaviours = map.Values.OfType<MonoBehaviour>().ToList();
            foreach (var m in behaviours)
            {
                for (var type = m.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(m) is Object inner && map.TryGetValue(inner, out var moved))
                        {
                            field.SetValue(m, moved);
                        }
                    }
                }
            }
            behaviours.ForEach(m => m.Activate(true));
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Skip(1))
            {
                var clone = c.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }

        /// <summary>
        /// Calls OnDisable and OnDestroy, children first; coroutines stop and Find no longer sees it.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            // Destroys at once, children first. Unity delays the actual destruction until the end
            // of the current frame.
            if (!obj)
            {
                return;
            }
            obj.transform.children.ToList().ForEach(c => Destroy(c.gameObject));
            foreach (var m in obj.components.OfType<MonoBehaviour>())
            {
                if (obj.activeInHierarchy)
                {
                    m.Activate(false);
                }
                if (m.awake)
                {
                    m.Call("OnDestroy");
                }
                m.routines.Clear();
            }
            obj.components.ForEach(c => c.destroyed = true);
            obj.destroyed = true;
            GameObject.all.Remove(obj);
            obj.transform.parent = null;
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public Transform transform;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        internal static List<T> Live<T>() => all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>
        /// Outside a scene build, a new behaviour gets Awake and OnEnable at once.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            (c as MonoBehaviour)?.Activate(true);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
            {
                Notify(value);
            }
        }

        void Notify(bool on)
        {
            components.OfType<MonoBehaviour>().ToList().ForEach(m => m.Activate(on));
            transform.children.Where(c => c.gameObject.activeSelf).ToList().ForEach(c => c.gameObject.Notify(on));
        }

        /// <summary>
        /// Finds an active object of that name, children included.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// Calls the method of that name, private ones too, on each behaviour of the object.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no behaviour can receive is silently dropped. Unity's default
            // SendMessage logs an error when there is no receiver.
            components.OfType<MonoBehaviour>().ToList().ForEach(m => m.Call(methodName, value));
        }

        internal void MakeAsset()
        {
            all.Remove(this);
            transform.children.ForEach(c => c.gameObject.MakeAsset());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    /// <summary>
    /// Position is the parent's position plus localPosition: there is no rotation or parent scale here.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // The object keeps its localPosition, so its world position moves with the new
                // parent. Setting Unity's transform.parent keeps the world position instead.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent ? parent.position + localPosition : localPosition;
            set => localPosition = parent ? value - parent.position : value;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Life-cycle methods are found by name, as Unity does.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal class Routine
        {
            internal IEnumerator body;
            internal float wake;
            internal int frame;
        }

        /// <summary>
        /// A plain field: setting it calls neither OnEnable nor OnDisable, which Unity does when
        /// enabled changes. It only gates Start, Update and the OnEnable and OnDisable calls made
        /// elsewhere.
        /// </summary>
        public bool enabled = true;
        internal bool awake, started;
        internal List<Routine> routines = new List<Routine>();
        internal bool Running => this && gameObject.activeInHierarchy;

        internal object Call(string method, object value = null)
        {
            var info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return info?.Invoke(this, info.GetParameters().Length == 0 ? null : new[] { value });
        }

        /// <summary>
        /// Runs to the first yield at once; null resumes next frame, WaitForSeconds after game time.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { body = routine };
            routines.Add(r);
            Resume(r);
        }

        internal void Resume(Routine r)
        {
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.frame = Time.frameCount;
            r.wake = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        /// <summary>
        /// Awake (once) and OnEnable for a live, active behaviour outside a scene build; OnDisable and
        /// stopped coroutines when it goes off.
        /// </summary>
        internal void Activate(bool on)
        {
            if (on)
            {
                if (SceneManager.building || !GameObject.all.Contains(gameObject) || !gameObject.activeInHierarchy)
                {
                    return;
                }
                if (!awake)
                {
                    awake = true;
                    Call("Awake");
                }
                if (enabled)
                {
                    Call("OnEnable");
                }
            }
            else if (awake)
            {
                if (enabled)
                {
                    Call("OnDisable");
                }
                routines.Clear();
            }
        }

        internal override Component Clone()
        {
            var m = (MonoBehaviour)base.Clone();
            m.awake = m.started = false;
            m.routines = new List<Routine>();
            return m;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class ParticleSystem : Component
    {
        public void Play() => System.Console.WriteLine("[particles] " + name);
    }

    /// <summary>
    /// There is no sound device: a clip played prints its name.
    /// </summary>
    public class AudioSource : Component
    {
        /// <summary>
        /// A null clip throws a NullReferenceException here, whereas Unity only logs an error.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => System.Console.WriteLine("[sound] " + clip.name);
    }

    /// <summary>
    /// A box of size times scale around the object's position, as seen from the camera.
    /// </summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;

        internal bool Contains(Vector3 point)
        {
            var c = transform.position;
            var s = transform.localScale;
            return System.Math.Abs(point.x - c.x) <= size.x * s.x / 2 && System.Math.Abs(point.y - c.y) <= size.y * s.y / 2;
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class Collider2D : Collider
    {
    }

    /// <summary>
    /// A ray from the camera, along +z.
    /// </summary>
    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        /// <summary>
        /// Hits the first active box that the ray passes through.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit
            {
                collider = GameObject.Live<BoxCollider>()
                    .Where(c => c.Contains(ray.origin) && c.transform.position.z >= ray.origin.z && c.transform.position.z - ray.origin.z <= maxDistance)
                    .OrderBy(c => c.transform.position.z).FirstOrDefault()
            };
            return hitInfo.collider;
        }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point) => GameObject.Live<Collider2D>().FirstOrDefault(c => c.Contains(point));
    }

    /// <summary>
    /// An orthographic camera whose screen points are world points.
    /// </summary>
    public class Camera
    {
        public static readonly Camera main = new Camera();
        public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = new Vector3(position.x, position.y, -10) };
        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x, position.y, 0);
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        /// <summary>
        /// Host hook: the host sets the touches of each frame.
        /// </summary>
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// Host hook: keeps an asset (a prefab) out of the scene, loadable by path where one is given.
        /// </summary>
        public static void AddAsset(Object asset, string path = null)
        {
            (asset as GameObject)?.MakeAsset();
            if (path != null)
            {
                assets[path] = asset;
            }
        }

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        static Scene active;
        internal static bool building;

        /// <summary>
        /// Host hook: registers the code that builds a scene, as Unity would load it from its file.
        /// </summary>
        public static void Register(string name, System.Action build)
        {
            scenes[name] = build;
        }

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Destroys what is not kept, builds the scene, then wakes its behaviours once all is set.
        /// </summary>
        public static void LoadScene(string name)
        {
            // Loads at once, within the call. Unity's LoadScene finishes loading in the next
            // frame. An unregistered name still destroys the current scene here, while Unity logs
            // an error and keeps the current scene.
            GameObject.all.Where(g => !g.transform.parent && !g.kept).ToList().ForEach(Object.Destroy);
            active = new Scene { name = name };
            building = true;
            if (scenes.TryGetValue(name, out var build))
            {
                build();
            }
            building = false;
            GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => !m.awake).ToList().ForEach(m => m.Activate(true));
        }
    }
}

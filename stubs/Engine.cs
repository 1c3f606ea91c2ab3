// Stand-in for the Unity engine, which is the host and is not rebuilt: values, time, input, saved
// values, 2D rays, the camera and screen, sound and the Android activity, as the scripts call them.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Mathf
    {
        public static float MoveTowards(float current, float target, float maxDelta) =>
            System.Math.Abs(target - current) <= maxDelta ? target : current + System.Math.Sign(target - current) * maxDelta;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    /// <summary>Mouse button 0 as the host holds it in a frame; a press or a release is a frame where that changes.</summary>
    public static class Input
    {
        public static bool held;
        internal static bool wasHeld;
        public static Vector3 mousePosition;
        public static bool GetMouseButtonDown(int button) => held && !wasHeld;
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonUp(int button) => !held && wasHeld;
    }

    /// <summary>Saved values, kept in memory.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static T Get<T>(string key, T missing) => values.TryGetValue(key, out object value) && value is T found ? found : missing;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => Get(key, 0);
        public static float GetFloat(string key) => Get(key, 0f);
        public static string GetString(string key) => Get(key, "");
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>The nearest box, centred on its object, of a live object that the ray meets.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (GameObject gameObject in GameObject.Live())
            {
                BoxCollider2D box = gameObject.GetComponent<BoxCollider2D>();
                if (box == null) continue;
                Vector3 centre = gameObject.transform.position;
                float near = 0, far = float.MaxValue;
                if (Slab(origin.x - centre.x, direction.x, box.size.x / 2, ref near, ref far)
                    && Slab(origin.y - centre.y, direction.y, box.size.y / 2, ref near, ref far) && near < nearest)
                {
                    nearest = near;
                    hit.collider = box;
                }
            }
            return hit;
        }

        // Narrows [near, far] to the part of the ray that lies within half of the centre on one axis.
        static bool Slab(float start, float step, float half, ref float near, ref float far)
        {
            if (step == 0) return System.Math.Abs(start) <= half;
            float a = (-half - start) / step, b = (half - start) / step;
            near = System.Math.Max(near, System.Math.Min(a, b));
            far = System.Math.Min(far, System.Math.Max(a, b));
            return near <= far;
        }
    }

    public static class Screen
    {
        public static int width, height;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize;
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")[0].GetComponent<Camera>();
    }

    /// <summary>Art is a blank placeholder with a name.</summary>
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>Writes the clip's name and volume on the console, in place of a speaker.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) =>
            System.Console.WriteLine("sound: " + clip.name + " " + volume);
    }

    /// <summary>Stand-in for the Android side: a field of the player class is an object whose calls are written on the console. Ads are not rebuilt.</summary>
    public class AndroidJavaObject : System.IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        public void Call(string methodName, params object[] args) => System.Console.WriteLine(className + "." + methodName + "()");
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(fieldName);
    }

    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class HideInInspectorAttribute : System.Attribute { }
}

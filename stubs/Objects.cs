// Stand-in for the Unity engine, which is the host and is not rebuilt: the objects, components and
// scene that the scripts use, and the player loop that the host runs once a frame.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>Copies the template with its children and components into the loaded scene.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Unlike Unity, which sets the clone's world position and rotation, this stub sets
            // only localPosition and ignores rotation; without a parent the two positions agree.
            GameObject copy = original.Copy(null);
            copy.name += "(Clone)";
            copy.transform.localPosition = position;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            GameObject gameObject = (GameObject)obj;
            // Unlike Unity, which destroys at the end of the frame and also accepts components,
            // this stub detaches the object at once and casts to GameObject, so passing a
            // component throws.
            gameObject.destroyed = true;
            gameObject.transform.SetParent(null);
        }
    }

    public class GameObject : Object
    {
        /// <summary>Every object of the loaded scene; templates sit under an inactive object, so they are not live.</summary>
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool destroyed;

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found) return found;
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity calls Awake on an active object's new component here; this stub calls nothing
            // until the frame's Start.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>Calls the method on each of the object's behaviours that has it.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
                (component as MonoBehaviour)?.Call(methodName);
        }

        public static GameObject Find(string name) => Live().Find(g => g.name == name);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Live().FindAll(g => g.tag == tag).ToArray();

        internal static List<GameObject> Live() => scene.FindAll(g => g.activeInHierarchy);

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.SetParent(parent);
            foreach (Component component in components)
            {
                if (component == transform) continue;
                // MemberwiseClone is shallow: unlike Unity's Instantiate, references to objects
                // inside the copied tree still point at the template's objects.
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal void Call(string method) => GetType()
            .GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // Only the parents' positions are added; Unity also applies rotation and scale.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent)
        {
            // Unlike Unity's SetParent, which keeps the world position by default, this keeps
            // localPosition.
            parent?.children.Remove(this);
            // A HorizontalLayoutGroup places each child next to the last, spacing apart (items have no width here).
            UI.HorizontalLayoutGroup layout = newParent?.GetComponent<UI.HorizontalLayoutGroup>();
            if (layout != null)
                localPosition = new Vector3(newParent.childCount == 0 ? 0 : newParent.GetChild(newParent.childCount - 1).localPosition.x + layout.spacing, 0, 0);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    /// <summary>The frame the host runs: Start once on each live behaviour before its first Update, then Update on each.</summary>
    public static class PlayerLoop
    {
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            List<MonoBehaviour> live;
            while ((live = Behaviours()).Exists(b => !b.started))
                foreach (MonoBehaviour behaviour in live)
                    if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
                    {
                        behaviour.started = true;
                        behaviour.Call("Start");
                    }
            foreach (MonoBehaviour behaviour in live)
                behaviour.Call("Update");
            Input.wasHeld = Input.held;
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in GameObject.Live())
                foreach (Component component in gameObject.components)
                    if (component is MonoBehaviour behaviour && behaviour.enabled) behaviours.Add(behaviour);
            return behaviours;
        }
    }
}

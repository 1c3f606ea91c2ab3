// Stand-in for the Unity engine, which is the host and is not rebuilt: the UI components, scene loading
// and pointer events that the scripts use.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    /// <summary>Transform.SetParent places each child next to the last.</summary>
    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public GameObject[] GetRootGameObjects() => GameObject.scene.FindAll(g => g.transform.parent == null && !g.destroyed).ToArray();
    }

    public static class SceneManager
    {
        /// <summary>What the host builds for each scene index.</summary>
        public static readonly Dictionary<int, System.Action> builders = new Dictionary<int, System.Action>();

        public static Scene GetActiveScene() => new Scene();

        /// <summary>The loaded scene's objects go and the scene is built again; PlayerPrefs stay.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            GameObject.scene.ForEach(g => g.destroyed = true);
            GameObject.scene.Clear();
            builders[sceneBuildIndex]();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData { }
}

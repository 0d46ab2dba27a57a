// Plain stand-in for the UnityEngine game engine's UI components (UnityEngine.UI) and the scene
// manager's namespace; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    /// <summary>Holds its value to 0..1, as a slider does.</summary>
    public class Slider : Component
    {
        float current;

        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, 0, 1);
        }
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public Image image;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only named by a using in DataController; nothing of it is called.</summary>
    internal static class SceneManager
    {
    }
}

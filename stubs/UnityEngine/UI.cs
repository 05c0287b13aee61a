// Plain stand-in for Unity's UI components (UnityEngine.UI) and the asset types the game loads.
// Nothing is drawn; Sprite, Texture2D, AssetBundle and AudioClip only keep their name or bytes.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture2D : Object { public byte[] bytes; }

    public class AssetBundle : Object { public byte[] bytes; }

    public class AudioClip : Object { public byte[] bytes; }

    public enum AudioType { WAV }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public Color color = Color.white;
    }

    public class Scrollbar : Component
    {
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.Events
{
    public class UnityEvent { }
}

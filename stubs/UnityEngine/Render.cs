// Stand-in for Unity's rendering side (Camera, SpriteRenderer, Animator, the immediate-mode GUI):
// nothing is drawn; what the scripts set is kept for the host to show.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.All().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>Orthographic: pixels from the bottom left of the screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            return new Vector3((p.x - c.x) / w * Screen.width / 2 + Screen.width / 2, (p.y - c.y) / h * Screen.height / 2 + Screen.height / 2, p.z - c.z);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Animator : Behaviour
    {
        /// <summary>The last state played or trigger set.</summary>
        public string state { get; private set; }
        public void SetTrigger(string name) => state = name;
        public void Play(string stateName) => state = stateName;
    }

    public class GUIContent
    {
        public readonly string text;
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public int fontSize = 14;
        /// <summary>Half the font size a character wide, the font size high.</summary>
        public Vector2 CalcSize(GUIContent content) => new Vector2((content.text ?? "").Length * fontSize / 2f, fontSize);
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static Color color = Color.white;
        public static void Label(Rect position, string text) => Engine.Draw("label", position, text);
        /// <summary>True when the host's tap this frame falls in the rect.</summary>
        public static bool Button(Rect position, string text)
        {
            Engine.Draw("button", position, text);
            return Engine.tap is Vector2 p && position.Contains(p);
        }
    }
}

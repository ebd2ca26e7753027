/*
 * Stand-in for the engine's uGUI (UnityEngine.UI), not the real one: the controls' state only. The
 * host does the drawing and the clicking.
 */
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
        public Text textComponent;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }

    public class Toggle : Selectable
    {
        public bool isOn;
        public Graphic graphic;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
    }

    public class GraphicRaycaster : Behaviour { }
}

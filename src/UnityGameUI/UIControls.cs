/*
 * Builds the trainer's uGUI controls in code: each control is a new GameObject under its parent,
 * with the components it needs to show and to take clicks. Colours are HTML strings, with or
 * without "#".
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityGameUI
{
    public static class UIControls
    {
        public static Texture2D createDefaultTexture(string color)
        {
            // A one-pixel texture of the given colour; createSpriteFrmTexture's 1x1 rect covers
            // exactly that pixel, with the pivot at its centre.
            Texture2D texture = new Texture2D(1, 1);
            texture.SetPixel(0, 0, HTMLString2Color(color));
            texture.Apply();
            return texture;
        }

        public static Sprite createSpriteFrmTexture(Texture2D texture)
        {
            return Sprite.Create(texture, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        }

        public static Color HTMLString2Color(string color)
        {
            Color result;
            // The "#" is added when missing, so "263238FF" and "#263238FF" parse alike.
            ColorUtility.TryParseHtmlString(color.StartsWith("#") ? color : "#" + color, out result);
            return result;
        }

        public static GameObject createUICanvas()
        {
            GameObject canvas = new GameObject("Canvas");
            // A screen-space overlay canvas draws on top of the scene, and its GraphicRaycaster is
            // what lets uGUI deliver clicks to the controls under it.
            canvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.AddComponent<GraphicRaycaster>();
            return canvas;
        }

        public static GameObject createUIObject(string name, GameObject parent)
        {
            GameObject uiObject = new GameObject(name);
            // With worldPositionStays false, localPosition is kept as set, so positions given to a
            // child are relative to its parent.
            uiObject.transform.SetParent(parent.transform, false);
            return uiObject;
        }

        /// <summary>
        /// Height comes before width here, both as strings parsed with float.Parse, while sizeDelta
        /// takes width first: MainWindow's ("450", "650") gives a 650x450 panel.
        /// </summary>
        public static GameObject createUIPanel(GameObject parent, string height, string width)
        {
            GameObject panel = createUIObject("Panel", parent);
            panel.AddComponent<Image>();
            panel.GetComponent<RectTransform>().sizeDelta = new Vector2(float.Parse(width), float.Parse(height));
            return panel;
        }

        public static GameObject createUIText(GameObject parent, Sprite bgSprite, string textColor)
        {
            // Text defaults: built-in Arial, 160x30, in the given colour, with no text yet.
            GameObject uiText = createUIObject("Text", parent);
            Text text = uiText.AddComponent<Text>();
            text.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            text.color = HTMLString2Color(textColor);
            uiText.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 30);
            return uiText;
        }

        public static GameObject createUIInputField(GameObject parent, Sprite bgSprite, string textColor)
        {
            GameObject uiInputField = createUIObject("InputField", parent);
            Image image = uiInputField.AddComponent<Image>();
            image.sprite = bgSprite;
            // The background image is the field's targetGraphic, which takes its state tints, and
            // a child Text created here shows the typed text.
            InputField inputField = uiInputField.AddComponent<InputField>();
            inputField.targetGraphic = image;
            inputField.textComponent = createUIText(uiInputField, null, textColor).GetComponent<Text>();
            return uiInputField;
        }

        public static GameObject createUIImage(GameObject parent, Sprite sprite)
        {
            GameObject uiImage = createUIObject("Image", parent);
            uiImage.AddComponent<Image>().sprite = sprite;
            return uiImage;
        }

        public static GameObject createUIToggle(GameObject parent, Sprite bgSprite, Sprite checkSprite)
        {
            GameObject uiToggle = createUIObject("Toggle", parent);
            Toggle toggle = uiToggle.AddComponent<Toggle>();
            // The checkmark is a child of the 20x20 background; the toggle shows and hides graphic
            // (the checkmark) with its state, and the label sits 90 to the right.
            GameObject background = createUIImage(uiToggle, bgSprite);
            background.GetComponent<RectTransform>().sizeDelta = new Vector2(20, 20);
            GameObject checkmark = createUIImage(background, checkSprite);
            checkmark.GetComponent<RectTransform>().sizeDelta = new Vector2(20, 20);
            toggle.targetGraphic = background.GetComponent<Image>();
            toggle.graphic = checkmark.GetComponent<Image>();
            createUIText(uiToggle, null, "#FFFFFFFF").GetComponent<RectTransform>().localPosition = new Vector3(90, 0, 0);
            return uiToggle;
        }

        public static GameObject createUIButton(GameObject parent, string bgColor, string text, UnityAction action, Vector3 localPosition = default(Vector3))
        {
            GameObject uiButton = createUIObject("Button", parent);
            Image image = uiButton.AddComponent<Image>();
            image.color = HTMLString2Color(bgColor);
            Button button = uiButton.AddComponent<Button>();
            button.targetGraphic = image;
            button.onClick.AddListener(action);
            // 80x30 at the given local position, which defaults to the parent's origin.
            uiButton.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 30);
            uiButton.GetComponent<RectTransform>().localPosition = localPosition;

            // The label is the button's first Text, which is how callers find a button by its
            // caption; it is black and centred.
            Text label = createUIText(uiButton, null, "#000000FF").GetComponent<Text>();
            label.text = text;
            label.alignment = TextAnchor.MiddleCenter;
            return uiButton;
        }
    }
}

// Stand-in for the Unity engine (not the real thing): events, the event system and the UI widgets, which hold their values.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// Nothing in the build raises an event (the host presses the panels' methods): it keeps no listeners.
    [Serializable]
    public class UnityEvent
    {
        public void AddListener(UnityAction call) { }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public int pixelDragThreshold = 10;
        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { currentSelectedGameObject = selected; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public Camera pressEventCamera { get; set; }
        public bool dragging { get; set; }
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public abstract class BaseInputModule : UIBehaviour { }

    public class StandaloneInputModule : BaseInputModule
    {
        public bool forceModuleActive;
    }

    public class TouchInputModule : BaseInputModule
    {
        public bool forceModuleActive;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour { }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public float minValue, maxValue = 1;
        float m_Value;

        /// Kept between minValue and maxValue.
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public int characterLimit;
        /// <summary>
        /// In this stub, setting contentType changes no other field; in Unity it also sets
        /// characterValidation, lineType, inputType and keyboardType.
        /// </summary>
        public ContentType contentType;
        public CharacterValidation characterValidation;
        public InputType inputType;
        public TouchScreenKeyboardType keyboardType;
        public LineType lineType;
        public OnValidateInput onValidateInput;
        public int caretPosition { get; set; }
        public int selectionAnchorPosition { get; set; }
        public int selectionFocusPosition { get; set; }
        string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (value == m_Text) return;
                m_Text = value;
                caretPosition = selectionAnchorPosition = selectionFocusPosition = Math.Min(caretPosition, m_Text.Length);
            }
        }

        /// <summary>
        /// Both calls do nothing here; in Unity they give the field keyboard focus and take it
        /// away.
        /// </summary>
        public void ActivateInputField() { }
        public void DeactivateInputField() { }

        /// Types characters the way a keyboard does: each goes through onValidateInput (or the character validation)
        /// and the character limit.
        public void HostType(string input)
        {
            foreach (char typed in input)
            {
                if (characterLimit > 0 && m_Text.Length >= characterLimit) break;
                char c = onValidateInput != null ? onValidateInput(m_Text, m_Text.Length, typed) : Validate(typed);
                if (c != '\0') text = m_Text + c;
                caretPosition = selectionAnchorPosition = selectionFocusPosition = m_Text.Length;
            }
        }

        char Validate(char c)
        {
            switch (characterValidation)
            {
                case CharacterValidation.Integer: return char.IsDigit(c) || (c == '-' && m_Text.Length == 0) ? c : '\0';
                case CharacterValidation.Decimal: return char.IsDigit(c) || (c == '-' && m_Text.Length == 0) || (c == '.' && !m_Text.Contains(".")) ? c : '\0';
                case CharacterValidation.Alphanumeric: return char.IsLetterOrDigit(c) ? c : '\0';
                // Name and EmailAddress validation let every character through in this stub; Unity
                // filters characters for those modes as well.
                default: return c;
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public float scrollSensitivity = 1;
        float m_Vertical = 1;

        public float verticalNormalizedPosition { get { return m_Vertical; } set { m_Vertical = Mathf.Clamp01(value); } }

        /// The stand-in scrolls nothing.
        public virtual void OnScroll(PointerEventData data) { }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    public class ContentSizeFitter : UIBehaviour { }

    public static class LayoutRebuilder
    {
        /// The stand-in lays nothing out.
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}

namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
}

namespace UnityStandardAssets.ImageEffects
{
    public class EdgeDetection : UnityEngine.MonoBehaviour { }
}

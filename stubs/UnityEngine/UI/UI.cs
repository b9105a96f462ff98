// Stand-in for UnityEngine.UI (no Unity here): the UI components' fields, and Button clicks that run onClick.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        private Color colorField = Color.white;

        public virtual Color color
        {
            get { return colorField; }
            set { colorField = value; }
        }
    }

    public class Text : Graphic
    {
        private string textField = "";

        public virtual string text
        {
            get { return textField; }
            set { textField = value; }
        }
    }

    public class Image : Graphic
    {
        private float fillAmountField = 1f;

        public Sprite sprite { get; set; }

        // Clamped to 0..1, as in Unity.
        public float fillAmount
        {
            get { return fillAmountField; }
            set { fillAmountField = Mathf.Clamp01(value); }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }

        public float horizontalNormalizedPosition { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent onClickField = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return onClickField; }
            set { onClickField = value; }
        }

        // Host/tests: a player's tap. Like Unity it does nothing (false) unless the button is active,
        // enabled and interactable and no CanvasGroup above it blocks interaction; otherwise runs onClick.
        public bool Click()
        {
            if (!isActiveAndEnabled || !interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && (!g.interactable || !g.blocksRaycasts))
                {
                    return false;
                }
            }
            onClick.Invoke();
            return true;
        }

        // A clone keeps the scene-wired listeners (the cloner points them at the copy) but not the ones
        // code added, as in Unity.
        internal override void OnEngineCloned(Component source)
        {
            onClickField.runtime.Clear();
        }
    }

    public class Slider : Selectable
    {
        // Unity's is UnityEvent<float>; the scene's wiring here calls a method without arguments.
        public class SliderEvent : UnityEvent
        {
        }

        private float valueField;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        // The range the scene sets; a value set is clamped to it.
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;

        // A new value runs onValueChanged, as in Unity (from code too).
        public virtual float value
        {
            get { return valueField; }
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (valueField == value)
                {
                    return;
                }
                valueField = value;
                onValueChanged.Invoke();
            }
        }
    }

    public class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 spacing { get; set; }
    }
}

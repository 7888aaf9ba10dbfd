// Stand-in for UnityEngine.UI (Graphic, Image, Text, Button, Slider, Toggle), not the real engine.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Filled }

        private float fill = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; } = Type.Simple;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }

        // Size of the sprite in pixels (a Canvas's 100 reference pixels per unit at 100 pixels per unit).
        public void SetNativeSize()
        {
            if (sprite == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// Only stored in this stub; Unity's controls stop responding to input when it is false.
        /// </summary>
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        /// <summary>
        /// Fires only when code invokes it; Unity's Button also invokes it on a click or submit.
        /// </summary>
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float current;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float value { get => current; set => Set(value); }

        // Clamps to Unity's default range 0..1; onValueChanged fires only when the value changes.
        private void Set(float v)
        {
            v = Mathf.Clamp01(v);
            if (current == v) return;
            current = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(on); }
        }
    }
}

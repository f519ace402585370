// Stands in for Unity's UI components: Text, Image, Button and Slider. Nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public Image image => GetComponent<Image>();
    }

    public class Slider : Behaviour
    {
        float _value = 1;

        /// <summary>Raised when the value changes; the scene points it at its handler.</summary>
        public event Action<float> onValueChanged;

        public float value
        {
            get => _value;
            set
            {
                if (_value == value)
                    return;
                _value = value;
                onValueChanged?.Invoke(value);
            }
        }
    }
}

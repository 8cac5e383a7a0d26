/*
 * Keeps one colour in two forms, HSV fields and an RGB Color, and mirrors it into three controls.
 * A drag on the saturation/value area or the hue slider changes the HSV fields, and ApplyHsv
 * rebuilds the RGB colour from them; typed RGB values go the other way and rebuild HSV from RGB.
 * Either path then pushes the whole state back into all three controls through UpdateControls and
 * raises OnChanged. Awake must wire the controls' callbacks before any input arrives.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TS.ColorPicker
{
    /// <summary>
    /// Colour picker panel: a saturation/value area, a hue slider and RGB inputs kept in step. Every
    /// change is reported through OnChanged; submitting reports the colour and cancelling reports
    /// nothing, and both close the panel.
    /// </summary>
    public class ColorPicker : MonoBehaviour
    {
        [SerializeField] private RectPicker _saturationValuePicker;
        [SerializeField] private ColorSlider _hueSlider;
        [SerializeField] private InputColorChannels _inputChannels;

        public UnityEvent<Color> OnChanged = new UnityEvent<Color>();
        public UnityEvent<Color> OnSubmit = new UnityEvent<Color>();
        public UnityEvent OnCancel = new UnityEvent();

        /// <summary>
        /// The editor's gizmo, set by the editor when it starts.
        /// </summary>
        public EditorGyzmoController gizmoController;

        private Color _color = Color.white;
        /// <summary>
        /// Hue is kept apart from the RGB colour because Color.RGBToHSV gives hue 0 for any grey;
        /// dragging to zero saturation or value keeps the chosen hue, since ApplyHsv never reads
        /// hue back from RGB.
        /// </summary>
        private float _hue, _saturation, _value;

        private void Awake()
        {
            _saturationValuePicker.ValueChanged = SaturationValuePicker_ValueChanged;
            _hueSlider.ValueChanged = HueSlider_ValueChanged;
            _inputChannels.ValueChanged = InputChannels_ValueChanged;
        }

        public void Open(Color color)
        {
            gameObject.SetActive(true);
            _color = color;
            // Opening only loads the colour into the controls; OnChanged is not raised.
            Color.RGBToHSV(color, out _hue, out _saturation, out _value);
            UpdateControls();
        }

        public void UI_Button_Submit()
        {
            OnSubmit.Invoke(_color);
            gameObject.SetActive(false);
        }

        public void UI_Button_Cancel()
        {
            OnCancel.Invoke();
            gameObject.SetActive(false);
        }

        private void SaturationValuePicker_ValueChanged(RectPicker sender, Vector2 position)
        {
            Vector2 normalized = sender.NormalizedValue;
            _saturation = normalized.x;
            _value = normalized.y;
            ApplyHsv();
        }

        private void HueSlider_ValueChanged(ColorSlider sender, float value)
        {
            _hue = value;
            ApplyHsv();
        }

        /// <summary>
        /// Typed channels recompute hue from RGB, so entering 128, 128, 128 gives hue 0, saturation
        /// 0 and value about 0.5.
        /// </summary>
        private void InputChannels_ValueChanged(InputColorChannels sender, Color color)
        {
            _color = color;
            Color.RGBToHSV(color, out _hue, out _saturation, out _value);
            UpdateControls();
            OnChanged.Invoke(_color);
        }

        private void ApplyHsv()
        {
            _color = Color.HSVToRGB(_hue, _saturation, _value);
            UpdateControls();
            OnChanged.Invoke(_color);
        }

        private void UpdateControls()
        {
            _saturationValuePicker.NormalizedValue = new Vector2(_saturation, _value);
            _hueSlider.Value = _hue;
            _inputChannels.SetValues(new[] { _color.r, _color.g, _color.b });
        }
    }
}

using TMPro;
using UnityEngine;

namespace TS.ColorPicker
{
    /// <summary>
    /// One colour channel typed as a whole number from 0 to 255; Value is the same channel from 0 to 1.
    /// </summary>
    public class InputChannel : MonoBehaviour
    {
        public delegate void OnValueChanged(InputChannel sender, float value, int value32);

        public OnValueChanged ValueChanged;

        [SerializeField] private TMP_InputField _input;

        private float _value;

        /// <summary>
        /// Setting it from code updates the field without raising ValueChanged.
        /// </summary>
        public float Value
        {
            get => _value;
            set
            {
                _value = Mathf.Clamp01(value);
                _input.SetTextWithoutNotify(Mathf.RoundToInt(_value * 255f).ToString());
            }
        }

        private void Awake()
        {
            _input.onEndEdit.AddListener(Input_EndEdit);
        }

        private void Input_EndEdit(string text)
        {
            int.TryParse(text, out int value32);
            value32 = Mathf.Clamp(value32, 0, 255);
            Value = value32 / 255f;
            ValueChanged?.Invoke(this, _value, value32);
        }
    }
}

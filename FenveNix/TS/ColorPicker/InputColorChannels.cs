/*
 * Groups channel inputs and turns any channel edit into one Color. The color is built from the
 * first three channels, and alpha is left at 1.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace TS.ColorPicker
{
    public class InputColorChannels : MonoBehaviour
    {
        public delegate void OnValueChanged(InputColorChannels sender, Color color);

        public OnValueChanged ValueChanged;

        [Header("References")] 
        [SerializeField] private InputChannel[] _inputs;

        private void Start()
        {
            foreach(var input in _inputs)
                input.ValueChanged = InputChannel_ValueChanged;
        }

        /// <summary>
        /// Writes values[i] to input i. A values array longer than the inputs throws, and a shorter
        /// one leaves later channels as they were.
        /// </summary>
        public void SetValues(float[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                _inputs[i].Value = values[i];
            }
        }

        /// <summary>
        /// Needs at least three inputs. The arguments are ignored and the color is rebuilt from
        /// current values.
        /// </summary>
        private void InputChannel_ValueChanged(InputChannel sender, float value, int value32) =>
            ValueChanged?.Invoke(this, new Color(_inputs[0].Value, _inputs[1].Value, _inputs[2].Value));
    }
}

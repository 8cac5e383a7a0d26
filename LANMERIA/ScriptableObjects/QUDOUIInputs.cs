/*
 * Holds the key bindings for UI navigation, accept and decline as an editable asset. Each Get
 * method asks whether its bound key went down this frame by forwarding that key to the input
 * handler set through SetInputHandler. Until a handler is set, and for any binding left at None,
 * the getters return false.
 */
using LANMERIA.InputHandler;
using UnityEngine;

namespace LANMERIA.ScriptableObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "TALDERENInput", menuName = "TALDEREN/UIInput", order = 0)]
    public class QUDOUIInputs : ScriptableObject
    {
        [field: SerializeField] public KeyCode ProceedNavigation { get; set; }
        [field: SerializeField] public KeyCode Up { get; set; }
        [field: SerializeField] public KeyCode Down { get; set; }
        [field: SerializeField] public KeyCode Right { get; set; }
        [field: SerializeField] public KeyCode Left { get; set; }
        [field: SerializeField] public KeyCode Accept { get; set; }
        [field: SerializeField] public KeyCode Decline { get; set; }

        /// <summary>
        /// Set through SetInputHandler; while it is unset, GetStringKeyDown reports no key presses
        /// at all.
        /// </summary>
        internal TALDERENInputHandler _inputHandler;

        internal void SetInputHandler(TALDERENInputHandler inputHandler) 
            => _inputHandler = inputHandler;
        
        public bool GetProceedNavigation()
            => GetStringKeyDown(ProceedNavigation);

        public bool GetUp() 
            => GetStringKeyDown(Up);

        public bool GetDown() 
            => GetStringKeyDown(Down);

        public bool GetRight() 
            => GetStringKeyDown(Right);

        public bool GetLeft()
            => GetStringKeyDown(Left);

        public bool GetAccept()
            => GetStringKeyDown(Accept);

        public bool GetDecline()
            => GetStringKeyDown(Decline);

        /// <summary>
        /// Check if key has been pressed in this frame
        /// </summary>
        /// <param name="key"> Key to check if it has been pressed </param>
        /// <returns> True if key has been pressed </returns>
        private bool GetStringKeyDown(KeyCode key)
        {
            // An unset handler counts as no input, and None marks an action with no key bound, so
            // neither reaches the handler.
            if (!_inputHandler || key == KeyCode.None)
            {
                return false;
            }

            return _inputHandler.GetKeyDown(key);
        }
    }
}

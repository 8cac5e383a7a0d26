/*
 * Base MonoBehaviour defining a common set of input queries for gyroscope, gravity, mouse, keys,
 * touch and controllers. Every method here is virtual and returns a neutral value: false, zero or
 * a zero vector. A subclass therefore overrides only what its input system supports, and anything
 * it leaves alone reads as no input.
 */
using UnityEngine;

namespace LANMERIA.InputHandler
{
    [System.Serializable]
    /// <summary>
    /// Virtual class implementing generic inputs, this is overriden by either the LegacyInputHandler or the NewInputHandler depending on 
    /// the project settings defined configuration
    /// </summary>
    public class TALDERENInputHandler : MonoBehaviour
    {
        public virtual void CheckInputSystem() { }
        /// <summary>
        /// Returns false here, so the base reports the non-legacy system unless a subclass
        /// overrides it.
        /// </summary>
        public virtual bool IsLegacyInputSystem()
        {
            return false;
        }

        #region GYRO

        public virtual void SetGyroscopeStatus(bool newStatus)
        {
        }

        /// <summary>
        /// Status getters default to false, so code that reads them sees the sensors as off unless
        /// they are overridden.
        /// </summary>
        public virtual bool GetGyroscopeStatus()
        {
            return false;
        }

        public virtual Vector3 GetGyroscopeData()
        {
            return Vector3.zero;
        }

        #endregion

        #region GRAVITY

        public virtual void SetGravityStatus(bool newStatus)
        {
        }

        public virtual bool GetGravityStatus()
        {
            return false;
        }

        public virtual Vector3 GetGravityData()
        {
            return Vector3.zero;
        }

        #endregion

        #region MOUSE

        public virtual bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public virtual bool GetMouseButtonUp(int button)
        {
            return false;
        }

        public virtual bool GetMouseButton(int button)
        {
            return false;
        }

        /// <summary>
        /// Key queries sit in the mouse region but share the same default of false.
        /// </summary>
        public virtual bool GetKey(KeyCode keycode)
        {
            return false;
        }

        public virtual bool GetKeyDown(KeyCode keyCode)
        {
            return false;
        }

        #endregion

        #region Touch and Controller

        public virtual bool TouchSupported()
        {
            return false;
        }

        public virtual bool GamepadPresent()
        {
            return false;
        }

        public virtual int TouchCount()
        {
            return 0;
        }

        public virtual Vector2 GetTouchPosition(int touchId)
        {
            // Vector3.zero converts implicitly to Vector2, so these methods return (0, 0).
            return Vector3.zero;
        }

        public virtual Vector2 GetMousePosition()
        {
            return Vector3.zero;
        }


        /// <summary>
        /// Returns NONE as the neutral touch phase, which matches TouchCount returning zero.
        /// </summary>
        public virtual TALDERENTouchPhase GetTouchPhase(int touchID)
        {
            return TALDERENTouchPhase.NONE;
        }

        public virtual bool GetControllerIsPressed(string buttonName)
        {
            return false;
        }

        /// <summary>
        /// Reports zero controllers by default, consistent with GamepadPresent and
        /// AnyGamepadPressed returning false.
        /// </summary>
        public virtual int GetControllerCount()
        {
            return 0;
        }

        public virtual bool AnyGamepadPressed()
        {
            return false;
        }

        public virtual bool AnyKeyPressed()
        {
            return false;
        }

        #endregion
    }
}

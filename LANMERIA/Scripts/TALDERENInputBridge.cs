/*
 * Implements the input handler interface by reading the legacy UnityEngine.Input API for mouse,
 * keys, touches, gyroscope, accelerometer and joysticks, while Awake also enables new Input System
 * touch support and any gyroscope or gravity sensor found. CheckInputSystem copies the axis names
 * from the scene's StandaloneInputModule so that AnyGamepadPressed polls the same axes as the UI.
 * AnyGamepadPressed keeps a latch between calls so that a held key or stick reports true only
 * once.
 */
using LANMERIA.InputHandler;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.EnhancedTouch;
using Gyroscope = UnityEngine.InputSystem.Gyroscope;
using TouchPhase = UnityEngine.TouchPhase;

namespace LANMERIA.Scripts
{
    public class TALDERENInputBridge : TALDERENInputHandler
    {
        /// <summary>
        /// Defaults used until CheckInputSystem finds a StandaloneInputModule; if none is found,
        /// whatever names were set last stay in use.
        /// </summary>
        private string _horizontalAxis = "Horizontal";
        private string _verticalAxis = "Vertical";

        /// <summary>
        /// Set after AnyGamepadPressed reports a press and cleared only when nothing is held, so
        /// one press yields one true.
        /// </summary>
        private bool _confirmedThisFrame;
        private bool _hasInputModule;

        // Start/Awake

        private void Awake()
        {
            if (!EnhancedTouchSupport.enabled)
                EnhancedTouchSupport.Enable();

            // Each sensor is enabled only when the device exists, since current is null on
            // hardware without it.
            if (Gyroscope.current != null)
                InputSystem.EnableDevice(Gyroscope.current);

            if (GravitySensor.current != null)
                InputSystem.EnableDevice(GravitySensor.current);
        }

        // Main Functions

        public override void CheckInputSystem()
        {
            // Needs an event system, an active module and that module being a
            // StandaloneInputModule; any missing link leaves the flag false and the axis names
            // unchanged.
            _hasInputModule = EventSystem.current &&
                              EventSystem.current.currentInputModule &&
                              EventSystem.current.currentInputModule is StandaloneInputModule;

            if (_hasInputModule)
            {
                StandaloneInputModule tempUIInputModule = EventSystem.current.currentInputModule as
                    StandaloneInputModule;

                if (tempUIInputModule)
                {
                    _horizontalAxis = tempUIInputModule.horizontalAxis;
                    _verticalAxis = tempUIInputModule.verticalAxis;
                    return;
                }

                _hasInputModule = false;
            }
        }

        public override bool IsLegacyInputSystem()
        {
            return true;
        }

        public override void SetGyroscopeStatus(bool newStatus)
        {
            Input.gyro.enabled = newStatus;
        }

        public override bool GetGyroscopeStatus()
        {
            return Input.gyro.enabled;
        }

        public override Vector3 GetGyroscopeData()
        {
            // userAcceleration is the acceleration the user applies, without gravity; a disabled
            // gyro gives zero.
            return GetGyroscopeStatus() ? Input.gyro.userAcceleration : Vector3.zero;
        }

        public override void SetGravityStatus(bool newStatus)
        {
            // Not available in legacy input system (can be done with some kind of translation to use angular acceleration and then convert it to gravity)
        }

        public override bool GetGravityStatus()
        {
            // Not available in legacy input system (can be done with some kind of translation to use angular acceleration and then convert it to gravity)
            return false;
        }

        public override Vector3 GetGravityData()
        {
            // Returns the raw accelerometer reading, which includes gravity, whatever
            // GetGravityStatus reports.
            return Input.acceleration;
        }

        public override bool GetMouseButtonDown(int button)
        {
            return Input.GetMouseButtonDown(button);
        }

        public override bool GetMouseButtonUp(int button)
        {
            return Input.GetMouseButtonUp(button);
        }

        public override bool GetMouseButton(int button)
        {
            return Input.GetMouseButton(button);
        }

        public override bool GetKey(KeyCode keyCode)
        {
            return Input.GetKey(keyCode);
        }

        public override bool GetKeyDown(KeyCode keyCode)
        {
            return Input.GetKeyDown(keyCode);
        }

        public override Vector2 GetMousePosition()
        {
            return Input.mousePosition;
        }

        /// <summary>
        /// Maps only Space, Tab, A, B and F10 to new Input System keys; any other key code gives
        /// null.
        /// </summary>
        private KeyControl GetKeyControl(KeyCode keyCode)
        {
            switch (keyCode)
            {
                case KeyCode.Space:
                    return Keyboard.current.spaceKey;
                case KeyCode.Tab:
                    return Keyboard.current.tabKey;
                case KeyCode.A:
                    return Keyboard.current.aKey;
                case KeyCode.B:
                    return Keyboard.current.bKey;
                case KeyCode.F10:
                    return Keyboard.current.f10Key;
            }

            return null;
        }

        public override bool TouchSupported()
        {
            return Input.touchSupported;
        }

        public override int TouchCount()
        {
            return Input.touchCount;
        }

        public override Vector2 GetTouchPosition(int touchID)
        {
            // touchID is an index into this frame's touch list, from 0 to TouchCount() minus 1,
            // not a finger id.
            return Input.GetTouch(touchID).position;
        }

        public override TALDERENTouchPhase GetTouchPhase(int touchID)
        {
            switch (Input.GetTouch(touchID).phase)
            {
                case TouchPhase.Began:
                    return TALDERENTouchPhase.BEGAN;

                case TouchPhase.Canceled:
                    return TALDERENTouchPhase.CANCELED;

                case TouchPhase.Ended:
                    return TALDERENTouchPhase.ENDED;

                case TouchPhase.Moved:
                    return TALDERENTouchPhase.MOVED;

                case TouchPhase.Stationary:
                    return TALDERENTouchPhase.STATIONARY;
            }

            // All five Unity touch phases are mapped above, so NONE is only for values outside
            // them.
            return TALDERENTouchPhase.NONE;
        }

        public override bool GetControllerIsPressed(string buttonName)
        {
            // Input.GetKey with a string takes an input key name such as "joystick button 0"; a
            // name Unity does not know throws.
            return Input.GetKey(buttonName);
        }

        public override int GetControllerCount()
        {
            // Counts every entry in the array Unity returns for joystick names.
            return Input.GetJoystickNames().Length;
        }

        // HELPER FUNCTIONS

        public override bool AnyGamepadPressed()
        {
            // anyKeyDown is true only on the frame a key or button goes down, while the axes below
            // stay true as long as they are held.
            bool condition = Input.anyKeyDown;
            try
            {
                //Tries to fix error from when Horizontal axis doesn't exist
                condition |= Mathf.Abs(Input.GetAxisRaw(_horizontalAxis)) >= 0.8f;
            }
            catch
            {
            }

            try
            {
                // GetAxisRaw throws for an axis not defined in the Input Manager; the empty catch
                // treats a missing axis as not pressed. A value of -0.9 counts as pressed, 0.5
                // does not.
                condition |= Mathf.Abs(Input.GetAxisRaw(_verticalAxis)) >= 0.8f;
            }
            catch
            {
            }

            // Trace: a stick held at 1.0 gives true on the first call, setting the latch, then
            // false on each later call while held; once the stick falls below 0.8 and no key is
            // down, the latch clears and the next push is reported again.
            if (condition && !_confirmedThisFrame)
            {
                _confirmedThisFrame = true;
                return true;
            }
            else if (!condition)
                _confirmedThisFrame = false;
            else
                return false;

            return false;
        }

        public override bool AnyKeyPressed()
        {
            // No latch here, so this follows anyKeyDown on every call.
            return Input.anyKeyDown;
        }
    }
}

// Stand-in for Unity's Input System package (UnityEngine.InputSystem; a Unity-only package): the devices the code asks for; keys read the stand-in's Input, which the host feeds.
namespace UnityEngine.InputSystem
{
    public abstract partial class InputDevice
    {
        public bool enabled { get; internal set; }
    }

    public partial class Gyroscope : InputDevice
    {
        public static Gyroscope current => null;
    }

    public partial class GravitySensor : InputDevice
    {
        public static GravitySensor current => null;
    }

    public static partial class InputSystem
    {
        public static void EnableDevice(InputDevice device) => device.enabled = true;
    }

    public partial class Keyboard : InputDevice
    {
        public static Keyboard current { get; } = new Keyboard();
        public Controls.KeyControl spaceKey { get; } = new Controls.KeyControl(KeyCode.Space);
        public Controls.KeyControl tabKey { get; } = new Controls.KeyControl(KeyCode.Tab);
        public Controls.KeyControl aKey { get; } = new Controls.KeyControl(KeyCode.A);
        public Controls.KeyControl bKey { get; } = new Controls.KeyControl(KeyCode.B);
        public Controls.KeyControl f10Key { get; } = new Controls.KeyControl(KeyCode.F10);
    }
}

namespace UnityEngine.InputSystem.Controls
{
    // The key a control stands for; the code only hands controls around.
    public partial class KeyControl
    {
        internal readonly KeyCode key;
        internal KeyControl(KeyCode key) { this.key = key; }
    }
}

namespace UnityEngine.InputSystem.EnhancedTouch
{
    public static partial class EnhancedTouchSupport
    {
        public static bool enabled { get; private set; }
        public static void Enable() => enabled = true;
    }
}

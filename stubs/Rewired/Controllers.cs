// Stand-in for Rewired's controller types (Rewired input plugin): one keyboard and one joystick
// exist; which one was used last is set by the host or a test (Player.ControllerHelper).
using System;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom
    }

    public delegate void PlayerActiveControllerChangedDelegate(Player player, Controller controller);

    public abstract class Controller
    {
        protected Controller(ControllerType type, int id)
        {
            this.type = type;
            this.id = id;
        }

        public ControllerType type { get; }

        public int id { get; }

        // Settable in the stand-in so a test can act as a given pad model.
        public Guid hardwareTypeGuid { get; set; }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard, 0)
        {
        }
    }

    public sealed class Joystick : Controller
    {
        internal Joystick(int id) : base(ControllerType.Joystick, id)
        {
        }
    }
}

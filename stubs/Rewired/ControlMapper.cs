// Stand-in for Rewired.UI.ControlMapper.ControlMapper (Rewired's rebinding screen): open or
// closed only; nothing is shown and no binding changes. Closing raises the onScreenClosed UnityEvent
// that the scene wires.
using UnityEngine;
using UnityEngine.Events;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        private bool open;

        [SerializeField] private UnityEvent onScreenClosed = new UnityEvent();

        public bool isOpen => open;

        public void Open()
        {
            open = true;
        }

        // Raises the closed event when it was open. save is ignored: there are no bindings to save.
        public void Close(bool save)
        {
            if (!open)
            {
                return;
            }
            open = false;
            onScreenClosed.Invoke();
        }
    }
}

// Stand-in for Rewired.UI.ControlMapper.ControlMapper (Rewired's rebinding screen): open or
// closed only; nothing is shown and no binding changes. Closing raises ScreenClosedEvent and the
// onScreenClosed UnityEvent that the scene wires.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        private bool open;

        [SerializeField] private UnityEvent onScreenClosed = new UnityEvent();

        public event Action ScreenClosedEvent;

        public bool isOpen => open;

        public void Open()
        {
            open = true;
        }

        // Raises the closed events when it was open. save is ignored: there are no bindings to save.
        public void Close(bool save)
        {
            if (!open)
            {
                return;
            }
            open = false;
            ScreenClosedEvent?.Invoke();
            onScreenClosed.Invoke();
        }
    }
}

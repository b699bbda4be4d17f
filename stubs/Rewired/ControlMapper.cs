// Stand-in for Rewired.UI.ControlMapper.ControlMapper (Rewired's rebinding screen): open or
// closed only; nothing is shown and no binding changes.
using System;
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        private bool open;

        public event Action ScreenClosedEvent;

        public bool isOpen => open;

        public void Open()
        {
            open = true;
        }

        // Raises ScreenClosedEvent when it was open. save is ignored: there are no bindings to save.
        public void Close(bool save)
        {
            if (!open)
            {
                return;
            }
            open = false;
            ScreenClosedEvent?.Invoke();
        }
    }
}

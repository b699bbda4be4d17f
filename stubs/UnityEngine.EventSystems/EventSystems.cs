// Stand-in for UnityEngine.EventSystems (Unity UI): BaseEventData, the select/deselect handler
// interfaces, UIBehaviour and EventSystem (the current selection; no pointer or navigation input).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    // Base of the UI components; the core calls these messages by name.
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        // Enabled event systems, latest last; the selection is shared, so Selectable.Select
        // works with no EventSystem in the scene.
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        internal static GameObject selection;

        static EventSystem()
        {
            PlayerLoop.onReset += () =>
            {
                systems.Clear();
                selection = null;
            };
        }

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[systems.Count - 1] : null; }
        }

        public GameObject currentSelectedGameObject => selection;

        protected override void OnEnable()
        {
            base.OnEnable();
            systems.Remove(this);
            systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            Select(selected);
        }

        // Deselects the old object and selects the new one, as Unity's ExecuteEvents would.
        internal static void Select(GameObject selected)
        {
            if (selection == selected)
            {
                return;
            }
            GameObject old = selection;
            selection = selected;
            BaseEventData eventData = new BaseEventData(current);
            if (old != null)
            {
                foreach (IDeselectHandler handler in old.GetComponents<IDeselectHandler>())
                {
                    if (ShouldSend(handler))
                    {
                        handler.OnDeselect(eventData);
                    }
                }
            }
            if (selected != null)
            {
                foreach (ISelectHandler handler in selected.GetComponents<ISelectHandler>())
                {
                    if (ShouldSend(handler))
                    {
                        handler.OnSelect(eventData);
                    }
                }
            }
        }

        // Like Unity, only active and enabled behaviours receive events.
        private static bool ShouldSend(object handler)
        {
            if (handler is Behaviour behaviour)
            {
                return behaviour.isActiveAndEnabled;
            }
            return true;
        }
    }
}

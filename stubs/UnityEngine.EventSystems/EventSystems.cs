// Stand-in for UnityEngine.EventSystems (Unity UI): BaseEventData, the select/deselect handler
// interfaces, UIBehaviour and EventSystem (the current selection, and the input module's part: UIConfirm
// clicks the selected button, UIVertical moves the selection among the selectables beside it, UIHorizontal
// moves a selected slider; a selected dropdown opens on UIConfirm, UIVertical moves in its list, UIConfirm
// takes the option and UICancel closes it; no pointer).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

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

        private void Update()
        {
            Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
            Selectable selected = selection != null && selection.activeInHierarchy ? selection.GetComponent<Selectable>() : null;
            if (selected == null || !selected.interactable) return;
            if (input.GetButtonDown("UIConfirm") && selected is Button button) button.Press();
            int move = input.GetButtonDown("UIVertical") ? -1 : input.GetNegativeButtonDown("UIVertical") ? 1 : 0;
            if (selected is TMPro.TMP_Dropdown dropdown)
            {
                if (!dropdown.IsExpanded)
                {
                    if (input.GetButtonDown("UIConfirm")) dropdown.Show();
                }
                else
                {
                    // The open list keeps the input: it moves among the options, not among the selectables.
                    if (input.GetButtonDown("UIConfirm")) dropdown.TakeHighlighted();
                    else if (input.GetButtonDown("UICancel")) dropdown.Hide();
                    else dropdown.highlighted = Mathf.Clamp(dropdown.highlighted + move, 0, dropdown.options.Count - 1);
                    return;
                }
            }
            if (move != 0)
            {
                Selectable[] row = selected.transform.parent.GetComponentsInChildren<Selectable>()
                    .Where(x => x.transform.parent == selected.transform.parent && x.interactable).ToArray();
                int next = System.Array.IndexOf(row, selected) + move;
                if (next >= 0 && next < row.Length) row[next].Select();
            }
            int slide = input.GetButtonDown("UIHorizontal") ? 1 : input.GetNegativeButtonDown("UIHorizontal") ? -1 : 0;
            if (slide != 0 && selected is Slider slider) slider.value += slide * (slider.maxValue - slider.minValue) / 10f;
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

// Stand-in for UnityEngine.UI Selectable / Button / Toggle / ToggleGroup / Slider: hold their state and raise
// their events (a click on a Button invokes onClick; setting Toggle.isOn to a new value raises onValueChanged).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private bool _interactable = true;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        /// <summary>Reacts to a click only while active, enabled and interactable, as the event system would deliver it.</summary>
        internal bool CanBeClicked()
        {
            return enabled && gameObject.activeInHierarchy && _interactable;
        }

        /// <summary>Makes this the selected element; nothing shows a selection here.</summary>
        public virtual void Select()
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // A copy (Instantiate) keeps only the listeners wired to objects inside the copy, as a prefab's are.
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (CanBeClicked())
            {
                _onClick.Invoke();
            }
        }

        public void OnSubmit(BaseEventData eventData)
        {
            if (CanBeClicked())
            {
                _onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;
        [NonSerialized]
        private ToggleEvent _onValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                _isOn = value;
                _onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (CanBeClicked())
            {
                isOn = !_isOn;
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }
}

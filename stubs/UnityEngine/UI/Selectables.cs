// Stand-in for UnityEngine.UI selectables (Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar; the Unity engine is not available here):
// a click (IPointerClickHandler) or submit runs them, and setting their values raises their events as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // No layout is computed, so navigation goes only where it was set.
    public partial struct Navigation
    {
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
    }

    public partial class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        /// <summary>
        /// Only stored here, while in Unity setting it to false also clears the EventSystem's
        /// selection if this object is the selected one.
        /// </summary>
        public bool interactable { get; set; } = true;
        /// <summary>
        /// Only stored here, while Unity tints this graphic as the selection state changes.
        /// </summary>
        public Graphic targetGraphic { get; set; }
        public Navigation navigation { get; set; }

        public Selectable FindSelectableOnUp() => navigation.selectOnUp;
        public Selectable FindSelectableOnDown() => navigation.selectOnDown;
        public Selectable FindSelectableOnLeft() => navigation.selectOnLeft;
        public Selectable FindSelectableOnRight() => navigation.selectOnRight;

        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            foreach (CanvasGroup g in GetComponentsInParent<CanvasGroup>())
            {
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public partial class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public partial class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public partial class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public partial class ToggleEvent : UnityEvent<bool> { }

        private bool isOnValue;
        private ToggleGroup groupValue;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get => groupValue;
            set
            {
                groupValue?.UnregisterToggle(this);
                groupValue = value;
                if (groupValue != null && IsActive()) groupValue.RegisterToggle(this);
                if (groupValue != null && isOnValue && IsActive()) groupValue.NotifyToggleOn(this);
            }
        }

        public bool isOn { get => isOnValue; set => Set(value, true); }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        private void Set(bool value, bool notify)
        {
            if (isOnValue == value) return;
            isOnValue = value;
            if (groupValue != null && groupValue.isActiveAndEnabled && IsActive() && (isOnValue || !groupValue.AnyTogglesOn() && !groupValue.allowSwitchOff))
            {
                isOnValue = true;
                groupValue.NotifyToggleOn(this, notify);
            }
            if (notify) onValueChanged.Invoke(isOnValue);
        }

        protected virtual void OnEnable()
        {
            if (groupValue != null) groupValue.RegisterToggle(this);
        }

        protected virtual void OnDisable() => groupValue?.UnregisterToggle(this);

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public partial class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }

        public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) => toggles.Remove(toggle);

        /// <summary>
        /// No check that the toggle belongs to this group, whereas Unity throws an
        /// ArgumentException for one that does not.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle t in toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            }
        }

        public bool AnyTogglesOn() => toggles.Any(t => t.isOn);
    }

    public partial class Slider : Selectable
    {
        [Serializable] public partial class SliderEvent : UnityEvent<float> { }

        private float valueValue, minValueValue, maxValueValue = 1f;
        private bool wholeNumbersValue;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get => minValueValue; set { minValueValue = value; Set(valueValue, true); } }
        public float maxValue { get => maxValueValue; set { maxValueValue = value; Set(valueValue, true); } }
        public bool wholeNumbers { get => wholeNumbersValue; set { wholeNumbersValue = value; Set(valueValue, true); } }
        public virtual float value { get => wholeNumbersValue ? Mathf.Round(valueValue) : valueValue; set => Set(value, true); }

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        protected virtual void Set(float input, bool sendCallback)
        {
            // Clamps between the smaller and the larger limit, while Unity clamps with minValue
            // and maxValue as set, so with min 1 and max 0 an input of 2 gives 1 here and 0 in
            // Unity.
            float v = Mathf.Clamp(input, Mathf.Min(minValueValue, maxValueValue), Mathf.Max(minValueValue, maxValueValue));
            if (wholeNumbersValue) v = Mathf.Round(v);
            if (valueValue == v) return;
            valueValue = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public partial class Scrollbar : Selectable
    {
        [Serializable] public partial class ScrollEvent : UnityEvent<float> { }

        private float valueValue;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        public float value { get => valueValue; set => Set(value, true); }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        private void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp01(input);
            if (valueValue == v) return;
            valueValue = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }
}

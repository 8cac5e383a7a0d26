// Stand-in for TextMesh Pro's dropdown (TMPro.TMP_Dropdown; a Unity-only package): its options, and a value whose change raises onValueChanged as Unity does.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public partial class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public partial class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }

        [Serializable] public partial class DropdownEvent : UnityEvent<int> { }

        private List<OptionData> optionsValue = new List<OptionData>();
        private int valueValue;
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public List<OptionData> options { get => optionsValue; set { optionsValue = value; RefreshShownValue(); } }

        public int value { get => valueValue; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);

        private void Set(int input, bool sendCallback)
        {
            if (Application.isPlaying && (input == valueValue || options.Count == 0)) return;
            valueValue = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            Hide();
            if (sendCallback) onValueChanged.Invoke(valueValue);
        }

        private GameObject list;
        public RectTransform template { get; set; }
        public TMP_Text captionText { get; set; }
        public bool IsExpanded => list != null;

        public void RefreshShownValue()
        {
            // Only the caption text is updated. TMP_Dropdown also sets its caption image from the
            // chosen option's image.
            if (captionText != null) captionText.text = valueValue < options.Count ? options[valueValue].text ?? "" : "";
        }

        // Opens the list of options: a copy of the template beside it. The host then picks an option by setting value.
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || list != null || template == null) return;
            // The copy gets no item per option and no blocker. TMP_Dropdown's Show fills its list
            // with an entry for each option and adds a blocker that closes the list on a click
            // outside it.
            list = CreateDropdownList(template.gameObject);
            list.SetActive(true);
        }

        public void Hide()
        {
            if (list == null) return;
            DestroyDropdownList(list);
            list = null;
        }

        protected virtual GameObject CreateDropdownList(GameObject template) => Instantiate(template, template.transform.parent, false);
        protected virtual void DestroyDropdownList(GameObject dropdownList) => Destroy(dropdownList);

        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();

        public void AddOptions(List<OptionData> options) { optionsValue.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (string s in options) optionsValue.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> options) { foreach (Sprite s in options) optionsValue.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { optionsValue.Clear(); valueValue = 0; RefreshShownValue(); }
    }
}

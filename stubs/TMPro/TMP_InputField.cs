// Stand-in for TextMesh Pro's input field (TMPro.TMP_InputField; a Unity-only package): setting the text raises onValueChanged; selecting
// the field raises onSelect, leaving it after it was selected raises onEndEdit and onDeselect, as Unity does.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public partial class TMP_InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        [Serializable] public partial class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public partial class SubmitEvent : UnityEvent<string> { }
        [Serializable] public partial class SelectionEvent : UnityEvent<string> { }

        private string textValue = "";
        private bool focused;
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SelectionEvent onSelect { get; set; } = new SelectionEvent();
        public SelectionEvent onDeselect { get; set; } = new SelectionEvent();
        public ContentType contentType { get; set; }
        public Graphic placeholder { get; set; }

        public string text { get => textValue; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);
        public void ForceLabelUpdate() { }

        protected void SetText(string value, bool sendCallback)
        {
            value ??= "";
            if (textValue == value) return;
            // The text is kept as given, whatever contentType says. TMP_InputField drops the
            // characters its content type rejects, such as letters in an IntegerNumber field.
            textValue = value;
            if (sendCallback) onValueChanged.Invoke(textValue);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            focused = true;
            onSelect.Invoke(textValue);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            if (focused) onEndEdit.Invoke(textValue);
            focused = false;
            onDeselect.Invoke(textValue);
        }
    }
}

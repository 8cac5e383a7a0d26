// Stand-in for UnityEngine.EventSystems (Unity UI's event system; the Unity engine is not available here): the current event system, its selection, event data and the handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public partial class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public partial class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        private GameObject selected;

        public static EventSystem current
        {
            get => systems.Count > 0 ? systems[systems.Count - 1] : null;
            set { systems.Remove(value); if (value != null) systems.Add(value); }
        }

        public GameObject currentSelectedGameObject => selected;
        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();

        /// <summary>The UI object the host has put the pointer on (none: the pointer is over the 3D view, or the host clicks a control by its object).</summary>
        public static GameObject pointerOverUI { get; set; }
        public bool IsPointerOverGameObject() => pointerOverUI != null && pointerOverUI.activeInHierarchy;
        /// <summary>
        /// Results always come back empty here, whereas Unity fills the list with hits from every
        /// active raycaster, sorted.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();

        public void SetSelectedGameObject(GameObject selectedObject) => SetSelectedGameObject(selectedObject, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selectedObject, BaseEventData pointer)
        {
            if (selected == selectedObject) return;
            GameObject old = selected;
            selected = selectedObject;
            // Handlers here are called on every component with the interface, even disabled ones,
            // and a throwing handler stops the rest. Unity's ExecuteEvents skips behaviours that
            // are not active and enabled, and logs a handler's exception and carries on.
            if (old) foreach (IDeselectHandler h in old.GetComponents<IDeselectHandler>()) h.OnDeselect(pointer);
            if (selectedObject) foreach (ISelectHandler h in selectedObject.GetComponents<ISelectHandler>()) h.OnSelect(pointer);
        }

        protected virtual void OnEnable() => current = this;
        protected virtual void OnDisable() => systems.Remove(this);
    }

    public abstract partial class BaseInputModule : UIBehaviour { }
    public abstract partial class PointerInputModule : BaseInputModule { }

    public partial class StandaloneInputModule : PointerInputModule
    {
        public string horizontalAxis { get; set; } = "Horizontal";
        public string verticalAxis { get; set; } = "Vertical";
    }

    public partial struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public abstract partial class AbstractEventData { }

    public partial class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public partial class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        /// <summary>
        /// Always null here. In Unity it is the camera of the raycaster that took the press, which
        /// is null only for screen-space overlay canvases.
        /// </summary>
        public Camera pressEventCamera => null;
    }
}

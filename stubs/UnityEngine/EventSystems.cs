// Stand-in for the Unity engine's UnityEngine.EventSystems: the pointer event data and handler
// interfaces; a host or test calls the handlers as a touch would.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Event data and handler interfaces are plain values with no dispatching; current looks up an
    /// EventSystem through FindObjectOfType on each read.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
        /// <summary>
        /// Unlike Unity, this field is not linked to the EventSystem's selection.
        /// </summary>
        public GameObject selectedObject;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position, delta, pressPosition;
        public int pointerId, clickCount;
        public bool dragging;
        public GameObject pointerPress, pointerEnter, pointerDrag;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

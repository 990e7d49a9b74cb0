// Stand-in for the Unity engine (not Unity's code): UnityEngine.EventSystems handler interfaces, event data and UIBehaviour.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    // Base of the UI components: a MonoBehaviour whose lifecycle methods can be overridden.
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => this != null && enabled && gameObject.activeInHierarchy;
    }

    // No input module here: Host.Tap/Drag deliver the events. Only the `current` slot is kept.
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
    }

    public class PointerEventData
    {
        public enum InputButton { Left = 0 }

        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
    }
}

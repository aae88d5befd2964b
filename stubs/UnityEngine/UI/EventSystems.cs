// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour (the base of UI components), the
// EventSystem component, pointer event data and the pointer handler interfaces.
namespace UnityEngine.EventSystems
{
    /// <summary>The base of UI components: message methods that subclasses override.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>Unity's Awake message.</summary>
        protected virtual void Awake()
        {
        }

        /// <summary>Unity's Start message.</summary>
        protected virtual void Start()
        {
        }

        /// <summary>Unity's OnEnable message.</summary>
        protected virtual void OnEnable()
        {
        }

        /// <summary>Unity's OnDisable message.</summary>
        protected virtual void OnDisable()
        {
        }

        /// <summary>Unity's OnDestroy message.</summary>
        protected virtual void OnDestroy()
        {
        }

        /// <summary>True when the component is enabled and its object is active in the hierarchy.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>The scene's event system; here pointer events come from PointerHost.</summary>
    public class EventSystem : UIBehaviour
    {
    }

    /// <summary>The data passed with a pointer event, in screen pixels.</summary>
    public class PointerEventData
    {
        /// <summary>The pointer's current position.</summary>
        public Vector2 position;

        /// <summary>Where the pointer went down.</summary>
        public Vector2 pressPosition;
    }

    /// <summary>The base of all event handler interfaces.</summary>
    public interface IEventSystemHandler
    {
    }

    /// <summary>Receives pointer down.</summary>
    public interface IPointerDownHandler : IEventSystemHandler
    {
        /// <summary>The pointer went down on this object.</summary>
        void OnPointerDown(PointerEventData eventData);
    }

    /// <summary>Receives pointer up.</summary>
    public interface IPointerUpHandler : IEventSystemHandler
    {
        /// <summary>The pointer that went down on this object was released.</summary>
        void OnPointerUp(PointerEventData eventData);
    }

    /// <summary>Receives clicks.</summary>
    public interface IPointerClickHandler : IEventSystemHandler
    {
        /// <summary>The pointer went down and up on this object.</summary>
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>Receives pointer exit.</summary>
    public interface IPointerExitHandler : IEventSystemHandler
    {
        /// <summary>The pointer left this object.</summary>
        void OnPointerExit(PointerEventData eventData);
    }

    /// <summary>Receives drag moves.</summary>
    public interface IDragHandler : IEventSystemHandler
    {
        /// <summary>The dragging pointer moved.</summary>
        void OnDrag(PointerEventData eventData);
    }
}

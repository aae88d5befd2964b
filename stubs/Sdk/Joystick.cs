// Stand-in for the zFrame.UI on-screen joystick: while a pointer holds it, it reports every frame
// the push (the drag from where the pointer went down, over 100 pixels, at most length 1);
// on release it reports zero once.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace zFrame.UI
{
    /// <summary>The on-screen joystick.</summary>
    public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        /// <summary>Pixels of drag that make a full push.</summary>
        private const float MaxRadius = 100f;

        /// <summary>The push, each frame while held and zero on release.</summary>
        public UnityEvent<Vector2> OnValueChanged = new UnityEvent<Vector2>();

        private bool held;
        private Vector2 push;

        /// <summary>The pointer went down: the joystick is held, not yet pushed.</summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            held = true;
            push = Vector2.zero;
        }

        /// <summary>The pointer moved: the push follows it.</summary>
        public void OnDrag(PointerEventData eventData)
        {
            Vector2 offset = (eventData.position - eventData.pressPosition) / MaxRadius;
            push = offset.magnitude > 1f ? offset / offset.magnitude : offset;
        }

        /// <summary>The pointer let go: the push is reported as zero.</summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            held = false;
            push = Vector2.zero;
            OnValueChanged.Invoke(Vector2.zero);
        }

        private void Update()
        {
            if (held)
            {
                OnValueChanged.Invoke(push);
            }
        }
    }
}

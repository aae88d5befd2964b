// Stand-in for Unity's EventSystem and input module: the host's tap, type and drag commands send
// pointer events to an object as touch input would. Each event goes to the first object, from the
// target up through its parents, that has an enabled handler for it, and to every such handler
// there; a handler's exception is logged.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>Sends the pointer events of the host's tap, type and drag commands.</summary>
    public static class PointerHost
    {
        /// <summary>Seconds the pointer takes to reach the end of a drag.</summary>
        private const float DragMoveSeconds = 0.1f;

        /// <summary>
        /// A tap on go: pointer down, up, click (Button.onClick, a Toggle's flip) and exit.
        /// </summary>
        public static void Tap(GameObject go)
        {
            PointerEventData data = NewPointer(go);
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
        }

        /// <summary>Enters text in the InputField on go.</summary>
        public static void Type(GameObject go, string text)
        {
            InputField field = go.GetComponent<InputField>() ?? throw new ArgumentException($"{go.name} has no InputField");
            if (!field.IsActive() || !field.interactable)
            {
                return;
            }
            field.text = text;
        }

        /// <summary>
        /// Holds a pointer on go and moves it by delta (reached after 0.1 s), running the frames of
        /// seconds with EngineHost.Step(), then lets go; touch 0 follows the pointer meanwhile.
        /// </summary>
        public static void Drag(GameObject go, Vector2 delta, float seconds)
        {
            PointerEventData data = NewPointer(go);
            Vector2 start = data.position;
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            int frames = (int)Math.Round(seconds * 60);
            float moveFrames = Math.Max(1, Math.Min(frames, (int)Math.Round(DragMoveSeconds * 60)));
            for (int i = 1; i <= frames; i++)
            {
                float k = Math.Min(1f, i / moveFrames);
                Vector2 position = new Vector2(start.x + delta.x * k, start.y + delta.y * k);
                Vector2 step = new Vector2(position.x - data.position.x, position.y - data.position.y);
                data.position = position;
                bool moved = step.x != 0 || step.y != 0;
                if (moved)
                {
                    Send<IDragHandler>(go, h => h.OnDrag(data));
                }
                Input.SetTouch(new Touch { position = position, deltaPosition = step, phase = moved ? TouchPhase.Moved : TouchPhase.Stationary });
                EngineHost.Step();
            }
            Input.ClearTouches();
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
        }

        private static PointerEventData NewPointer(GameObject go)
        {
            Vector3 p = go.transform.position;
            PointerEventData data = new PointerEventData();
            data.position = new Vector2(p.x, p.y);
            data.pressPosition = data.position;
            return data;
        }

        private static void Send<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<T> handlers = new List<T>();
                foreach (Component c in t.gameObject.components)
                {
                    if (c is T handler && c is Behaviour b && b.isActiveAndEnabled)
                    {
                        handlers.Add(handler);
                    }
                }
                if (handlers.Count == 0)
                {
                    continue;
                }
                foreach (T handler in handlers)
                {
                    try
                    {
                        call(handler);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                return;
            }
        }
    }
}

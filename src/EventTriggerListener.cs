/*
 * Gives a button a pressed-colour effect on its child Text and Image. SetButtonTextEffect records
 * their resting colours and routes its own OnDown and OnUp into the onDown and onUp delegates,
 * which OnPointerDown and OnPointerUp invoke with this GameObject. OnDown tweens each child to the
 * Button's pressedColor times the stored colour over 0.1 s, and OnUp tweens it back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EventTriggerListener : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onDown;
    public VoidDelegate onUp;
    private Color color;
    private Color imageColor;

    /// <summary>
    /// Returns the first listener on go, adding one only if none exists, so repeated calls reuse
    /// one component.
    /// </summary>
    static public EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    /// <summary>
    /// Call this while the Text and Image show their resting colours, because OnUp restores exactly the colours
    /// captured here.
    /// </summary>
    public void SetButtonTextEffect()
    {
        Transform textChild = gameObject.transform.Find("Text");
        if(textChild != null)
        {
            Text text = textChild.GetComponent<Text>();
            if (text != null)
            {
                color = text.color;
            }
        }
        Transform imageChild = gameObject.transform.Find("Image");
        if (imageChild != null)
        {
            Image image = imageChild.GetComponent<Image>();
            if (image != null)
            {
                imageColor = image.color;
            }
        }
        // Get(gameObject) normally returns this component, so the delegates point at its own
        // handlers and stored colours.
        Get(gameObject).onDown = OnDown;
        Get(gameObject).onUp = OnUp;
    }

    /// <summary>
    /// Unhooks both handlers; a child pressed at that moment keeps its pressed colour.
    /// </summary>
    public void SetButtonTextEffectFalse()
    {
        Get(gameObject).onDown = null;
        Get(gameObject).onUp = null;
    }

    private void OnDown(GameObject go)
    {
        Transform textChild = go.transform.Find("Text");
        if (textChild != null)
        {
            Text text = textChild.GetComponent<Text>();
            if (text != null)
            {
                // Colours multiply per channel, e.g. a pressedColor of (0.8, 0.8, 0.8, 1) turns
                // white text into (0.8, 0.8, 0.8, 1); go needs a Button, or reading colors throws.
                Color colorStart = go.GetComponent<Button>().colors.pressedColor * color;
                text.DOColor(colorStart, 0.1f);
            }
        }
        textChild = go.transform.Find("Image");
        if (textChild != null)
        {
            Image image = textChild.GetComponent<Image>();
            if (image != null)
            {
                // Multiplies the stored resting colour of the image.
                Color colorStart = go.GetComponent<Button>().colors.pressedColor * imageColor;
                image.DOColor(colorStart, 0.1f);
            }
        }
    }

    private void OnUp(GameObject go)
    {
        Transform textChild = go.transform.Find("Text");
        if (textChild != null)
        {
            Text text = textChild.GetComponent<Text>();
            if (text != null)
            {
                text.DOColor(color, 0.1f);
            }
        }
        textChild = go.transform.Find("Image");
        if (textChild != null)
        {
            Image image = textChild.GetComponent<Image>();
            if (image != null)
            {
                // On release, the image tweens back to its stored resting colour.
                image.DOColor(imageColor, 0.1f);
            }
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        // Does nothing until a handler is assigned.
        if (onDown != null)
        {
            this.onDown(gameObject);
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            this.onUp(gameObject);
        }
    }
}

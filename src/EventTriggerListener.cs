using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Forwards pointer down and up on this object to optional delegates. It can also tint the child
/// "Text" and "Image" while pressed.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onDown;
    public VoidDelegate onUp;
    private Color color;

    static public EventTriggerListener Get(GameObject go)
    {
        // Reuses an existing listener so there is never more than one per object.
        return go.GetComponent<EventTriggerListener>() ?? go.AddComponent<EventTriggerListener>();
    }

    /// <summary>
    /// Call this while the Text shows its resting colour, because OnUp restores exactly the colour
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
        // Assigning replaces any earlier handlers rather than adding to them.
        Get(gameObject).onDown = OnDown;
        Get(gameObject).onUp = OnUp;
    }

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
                // Needs a Button on go. The pressed colour multiplies the stored resting colour
                // over 0.1 s.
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
                // Multiplies the image's colour at the moment of the press.
                Color colorStart = go.GetComponent<Button>().colors.pressedColor * image.color;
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
                // On release, the image tweens to the button's pressed colour itself, not to a
                // stored colour.
                Color colorEnd = go.GetComponent<Button>().colors.pressedColor;
                image.DOColor(colorEnd, 0.1f);
            }
        }
    }

    /// <summary>
    /// Virtual so subclasses can override it. Nothing fires when no delegate is set.
    /// </summary>
    public virtual void OnPointerDown(PointerEventData eventData)
    {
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

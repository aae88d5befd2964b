/*
 * Shows a short message passed as the first Show argument and fades it out, closing itself through
 * UIManager once the text is transparent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 弹Note
/// </summary>
public class TipPanel : UIPanelBehaviour
{
    private Image background;
    private Text text;

    private float textAlpha;
    private float backgroundAlpha;

    protected override void OnAwake()
    {
        background = t.Find("Background").GetComponent<Image>();
        text = t.Find("Text").GetComponent<Text>();
    }

    protected override void OnShow(params object[] args)
    {
        string str = args[0] as string;
        text.text = str;
        text.color = new Color(1, 1, 1, 1);
        background.color = new Color(0f, 0f, 0f, 128f / 255);

        textAlpha = 255;
        backgroundAlpha = 128;
    }

    protected override void OnUpdate()
    {
        // Fades per frame, not per second: text alpha drops 2.5 and background alpha 1.25 each
        // frame, so the text vanishes after 102 frames.
        textAlpha -= 10f * 15 / 60;
        text.color = new Color(1, 1, 1, textAlpha / 255);
        backgroundAlpha -= 5f * 15 / 60;
        background.color = new Color(0f, 0f, 0f, backgroundAlpha / 255);

        if (textAlpha <= 0f)
        {
            UIManager.ClosePanel<TipPanel>();
        }
    }
}

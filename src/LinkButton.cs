/*
 * Draws an underline under a Text by cloning it as a child stretched over the original and filling
 * the clone with enough underscores to match the original's preferred width.
 */
using UnityEngine;
using UnityEngine.UI;

public class LinkButton : MonoBehaviour
{
    /// <summary>
    /// 下划线
    /// </summary>
    public Text underline;

    /// <summary>
    /// 创建下划线
    /// </summary>
    public void CreateLink(Text text)
    {
        if (text == null)
        {
            return;
        }

        // Cloning keeps the font, size and style, so the underscore width is measured the same way
        // as the text it sits under.
        underline = Instantiate(text);
        underline.name = "Underline";
        underline.transform.SetParent(text.transform);
        RectTransform rectTransform = underline.rectTransform;
        // Zero offsets with anchors from 0 to 1 stretch the clone to exactly cover its parent
        // text.
        rectTransform.anchoredPosition3D = Vector3.zero;
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.localScale = Vector3.one;
        underline.text = "_";
        float underlineWidth = underline.preferredWidth;
        Debug.Log(underlineWidth);
        float textWidth = text.preferredWidth;
        Debug.Log(textWidth);
        // Example: text width 124 and underscore width 10 give Round(12.4) = 12. The loop starts
        // at 1 because the text already holds one underscore, and a count of 1 or less leaves just
        // that one.
        int count = (int)Mathf.Round(textWidth / underlineWidth);
        Debug.Log(count);
        for (int i = 1; i < count; i++)
        {
            underline.text += "_";
        }

        // A Button copied along with the text is disabled so that the underline does not handle
        // clicks itself.
        Button button = underline.GetComponent<Button>();
        if (button != null)
        {
            button.enabled = false;
        }
    }
}

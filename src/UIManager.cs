/*
 * Opens and closes UI panels under a single scene object, one instance per panel type. ShowPanel
 * finds a child named after the type or instantiates the prefab of that name from Resources. It
 * attaches the panel component, moves the panel to the front and starts its Show coroutine on the
 * manager. ClosePanel only deactivates the panel, which keeps it for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI管理器
/// </summary>
public class UIManager : MonoBehaviour
{
    private Image mask;         //遮罩
    /// <summary>
    /// 单例
    /// </summary>
    public static UIManager Current { get; private set; }

    private void Awake()
    {
        // Set in Awake and cleared in OnDestroy; while it is null, ShowPanel and ClosePanel return
        // without doing anything.
        Current = this;
    }

    /// <summary>
    /// 显示面板
    /// </summary>
    public static T ShowPanel<T>(params object[] args) where T : UIPanelBehaviour
    {
        if (!Current)
        {
            return null;
        }

        T script = GetPanel<T>();
        if (!script)
        {
            return null;
        }

        // The last sibling draws on top of the other panels.
        script.transform.SetAsLastSibling();
        Current.OnShowPanel(script, args);
        return script;
    }

    private static T GetPanel<T>() where T : MonoBehaviour
    {
        string panelName = typeof(T).Name;
        Transform t = Current.transform.Find(panelName);
        if (!t)
        {
            GameObject go = Resources.Load("Prefabs/UI/" + panelName) as GameObject;
            go = Instantiate(go);
            if (!go)
            {
                Debug.LogError("CreateUI failed: " + panelName);
                return null;
            }

            t = go.transform;
            go.name = typeof(T).Name;
            go.SetActive(true);
            go.transform.SetParent(Current.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localPosition = Vector3.zero;
            RectTransform rt = go.GetComponent<RectTransform>();
            rt.sizeDelta = Vector2.zero;
            rt.anchoredPosition = Vector2.zero;
            // The component is added while the object is active, so its Awake, with the OnAwake
            // and OnRegEvent hooks, runs here before Show.
            go.AddComponent<T>();
        }
        else
        {
            t.gameObject.SetActive(true);
        }

        return t.GetComponent<T>();
    }

    private void OnShowPanel(UIPanelBehaviour script, params object[] args)
    {
        StartCoroutine(script.Show(args));
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    public static void ClosePanel<T>() where T : UIPanelBehaviour
    {
        if (!Current)
        {
            return;
        }

        GetPanel<T>().gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        Current = null;
    }
}

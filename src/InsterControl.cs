/*
 * Calls SDK.Instance.Inters each time this component's object becomes enabled.
 */
using UnityEngine;

public class InsterControl : MonoBehaviour
{
    private void OnEnable()
    {
        SDK.Instance.Inters();
    }

}

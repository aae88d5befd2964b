/*
 * Base for components receiving the raw type 8 message text.
 */
using UnityEngine;
public abstract class QueryGameDataListener : MonoBehaviour
{
    public abstract void onResourceResult(string msg);
}

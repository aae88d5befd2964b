/*
 * Base for components notified about SDK initialization and login outcomes.
 */
using UnityEngine;
public abstract class LoginListener : MonoBehaviour
{
    public abstract void InitSDKSuccessful();
    public abstract void InitSDKFail();
    public abstract void LoginSuccess();
    public abstract void LoginFail();
}

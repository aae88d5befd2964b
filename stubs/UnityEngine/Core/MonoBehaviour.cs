// Stand-in for Unity's UnityEngine.MonoBehaviour: the base of the game's scripts, with coroutines
// (run at once to the first yield, then advanced each frame) and Invoke/InvokeRepeating by method
// name (never run at once; at most once a frame; paused while Time.timeScale is 0).
using System.Collections;

namespace UnityEngine
{
    /// <summary>The base class of scripts.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Starts a coroutine: the body runs at once to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.isScene || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            EngineHost.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        /// <summary>Calls the method named methodName after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new EngineHost.InvokeCall(this, methodName, time, -1f));
        }

        /// <summary>Calls the method named methodName after time seconds, then every repeatRate seconds.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.invokes.Add(new EngineHost.InvokeCall(this, methodName, time, repeatRate));
        }

        /// <summary>Cancels the pending invokes of methodName on this behaviour.</summary>
        public void CancelInvoke(string methodName)
        {
            EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
        }

        /// <summary>Logs message, as Debug.Log.</summary>
        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}

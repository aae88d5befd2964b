/*
 * Routes Unity's lifecycle messages into overridable hooks for UI panels. Awake caches the
 * transform in t and then calls OnAwake and OnRegEvent in that order. OnDestroy calls
 * OnUnregEvent, so event handlers stay subscribed while a panel is only deactivated. UIManager
 * runs Show as a coroutine, which enables any Animator at 1.6 times speed before calling OnShow
 * with the caller's arguments.
 */
using UnityEngine;
using System.Collections;
public abstract class UIPanelBehaviour : MonoBehaviour
{
    protected Transform t;

    private Animator animator;

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnUpdate()
    {
    }

    protected virtual void OnFixedUpdate()
    {
    }

    protected virtual IEnumerator OnStart()
    {
        yield break;
    }

    protected virtual void OnBeginEnable()
    {
    }

    protected virtual void OnBeginDisable()
    {
    }

    protected virtual void OnBeginDestroy()
    {
    }

    protected virtual void OnShow(params object[] args)
    {
    }

    protected virtual void OnClose()
    {
    }

    protected virtual void OnRegEvent()
    {
    }

    protected virtual void OnUnregEvent()
    {
    }

    private void Awake()
    {
        animator = GetComponent<Animator>();

        // t must be set before OnAwake, since subclasses find their children through it.
        t = transform;
        OnAwake();
        OnRegEvent();
    }

    private void OnEnable()
    {
        OnBeginEnable();
    }

    private void OnDisable()
    {
        OnBeginDisable();
    }

    private void OnDestroy()
    {
        OnUnregEvent();
        OnBeginDestroy();
    }

    private void Update()
    {
        OnUpdate();
    }

    private void FixedUpdate()
    {
        OnFixedUpdate();
    }

    private IEnumerator Start()
    {
        yield return StartCoroutine(OnStart());
    }

    public IEnumerator Show(params object[] args)
    {
        if (animator != null)
        {
            animator.speed = 1.6f;
            animator.enabled = true;
        }
        OnShow(args);
        yield break;
    }

    private void OnCloseAnimator()
    {
        if (animator != null)
        {
            animator.enabled = false;
        }
    }

    public IEnumerator Close(bool bPlaySound, bool bDelay = true)
    {
        yield break;
    }
}

/*
 * Pooled coin that spins in place until a Gold-layer object is clicked; PlayerSystem's collect
 * event then lifts the coin and flies it to where the gold image appears on screen, and the coin
 * flags Restore when the flight ends.
 */
using Com.ObjectPool.Pool;
using DG.Tweening;
using UnityEngine;

public class Gold : MonoBehaviour, IAutoRestoreChecker
{
    public float angle;
    private bool isCollect;

    private void Awake()
    {
        // Subscribed once for the object's whole life, not per Init. Every uncollected coin subscribed
        // at that moment reacts to one collect event.
        PlayerSystem.EventCollectGold += PlayerSystem_EventCollectGold;
    }

    private void PlayerSystem_EventCollectGold()
    {
        // isCollect makes a coin react only once per Init and ignore later events while it is
        // already flying.
        if (isCollect)
        {
            return;
        }
        isCollect = true;
        transform.DOLocalRotate(PlayerSystem.UICamera.transform.localEulerAngles, 0.5f);

        // Scheduled for one second after collection, when the two half-second moves below end.
        Invoke("SetGoldScale", 1);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOMoveY(2, 0.5f));

        // The target is 6 units along the main-camera ray through the screen point where the UI
        // camera shows GoldImage, so the coin ends in front of the main camera, over the image.
        Vector3 point = PlayerSystem.UICamera.WorldToScreenPoint(PlayerSystem.GoldImage.position);
        Ray ray = Camera.main.ScreenPointToRay(point);
        sequence.Append(transform.DOMove(ray.GetPoint(6), 0.5f).OnComplete(() => { CheckRestore(); }));
        sequence.SetLoops(1);
    }

    void SetGoldScale()
    {
        transform.DOScale(Vector3.one * 0.3f, 1f);
    }

    public void Init()
    {
        angle = 0.0f;
        isCollect = false;
        Restore = false;
    }

    void Update()
    {
        angle += Time.deltaTime * 10;

        if (!isCollect)
        {
            transform.localEulerAngles = new Vector3(0, angle, 0);
        }

        // Every active coin runs this check, so one click on a Gold-layer collider calls
        // OnCollectGold once per active coin.
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                GameObject go = hit.transform.gameObject;
                if (go.layer == Define.Layer.Gold)
                {
                    PlayerSystem.OnCollectGold();
                }
            }
        }
    }

    public void CheckRestore()
    {
        Restore = true;
    }

    public bool Restore { get; private set; }

    private void OnDestroy()
    {
        PlayerSystem.EventCollectGold -= PlayerSystem_EventCollectGold;
    }
}

/*
 * Shakes and jolts this camera in response to the static PlayerSystem events. A shake event sets a
 * countdown, and while it is positive Update offsets the local position randomly around the
 * position saved in OnEnable. A pull event zeroes the rotation and, after 0.025 s, runs a chain of
 * tiny DOTween rotations and moves. While that chain runs, isPlayCamera stops Update from
 * resetting the position.
 */
using DG.Tweening;
using ServerBase.Config;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ControllCamera : MonoBehaviour
{
    public Transform camTransform;
    /// <summary>
    /// shake magnitude
    /// </summary>
    private float shakeAmount = 0.5f;
    /// <summary>
    /// how much will my magnitude tone down by the microsecond
    /// </summary>
    private float decreaseFactor = 1f;
    /// <summary>
    /// shake power
    /// </summary>
    private float shake;
    /// <summary>
    /// original position of the camera
    /// </summary>
    private Vector3 originalPos;
    /// <summary>
    /// 是否播放镜头动画
    /// </summary>
    bool isPlayCamera;

    void Awake()
    {
        camTransform = transform;
        PlayerSystem.EventShakeCamera += PlayerSystem_EventShakeCamera;
        PlayerSystem.EventPullCamera += PlayerSystem_EventPullCamera;
    }

    void PlayerSystem_EventShakeCamera()
    {
        // Update subtracts deltaTime times decreaseFactor (1), so this value gives about half a
        // second of shaking.
        this.shake = 0.5f;
    }

    void PlayerSystem_EventPullCamera()
    {
        isPlayCamera = true;
        transform.localEulerAngles = Vector3.zero;
        // Invoke finds the method by its string name, so renaming PushCamera would silently stop
        // the jolt.
        Invoke("PushCamera", 0.025f);
    }

    void OnEnable()
    {
        // The rest position is saved again on every enable, and Update returns the camera to it.
        originalPos = camTransform.localPosition;
    }

    void Update()
    {
        if (shake > 0)
        {
            // Random.insideUnitSphere scaled by 0.5 moves the camera up to 0.5 units from its rest
            // position on any axis, with a new offset each frame.
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
            shake -= Time.deltaTime * decreaseFactor;
        }
        else if (isPlayCamera == false)
        {
            // Also reached when a shake ends, so the camera snaps back to originalPos on the first
            // frame after the countdown drops to zero or below.
            shake = 0f;
            camTransform.localPosition = originalPos;
        }
    }

    public void PushCamera()
    {
        // Each tween starts in the previous one's OnComplete, so the nine steps run in order for
        // 0.06 s in total. The chain ends at local position (0.05, -0.05, 0), and Update puts the
        // camera back at originalPos once isPlayCamera is false and no shake is running.
        transform.DOLocalRotate(new Vector3(0, 0, -0.1f), 0.005f).OnComplete(delegate () {
            transform.DOLocalRotate(new Vector3(0, 0, 0.1f), 0.01f).OnComplete(delegate () {
                transform.DOLocalRotate(new Vector3(0, 0, 0f), 0.005f).OnComplete(delegate () {
                    transform.DOLocalMove(new Vector3(-0.05f, -0.05f, 0f), 0.005f).OnComplete(delegate () {
                        transform.DOLocalMove(new Vector3(0.05f, 0.05f, 0f), 0.01f).OnComplete(delegate () {
                            transform.DOLocalRotate(new Vector3(0, 0, 0f), 0.005f).OnComplete(delegate () {
                                transform.DOLocalMove(new Vector3(-0.05f, 0.05f, 0f), 0.005f).OnComplete(delegate () {
                                    transform.DOLocalMove(new Vector3(0.05f, -0.05f, 0f), 0.01f).OnComplete(delegate () {
                                        transform.DOLocalRotate(new Vector3(0, 0, 0f), 0.005f).OnComplete(delegate () {
                                            isPlayCamera = false;
                                        });
                                    });
                                });
                            });
                        });
                    });
                });
            });
        });
    }

    void OnDestroy()
    {
        // The events are static, so they keep this instance's handlers until they are removed
        // here; otherwise a destroyed camera would still be called.
        PlayerSystem.EventShakeCamera -= PlayerSystem_EventShakeCamera;
        PlayerSystem.EventPullCamera -= PlayerSystem_EventPullCamera;
    }
}

/*
 * A MonoBehaviour whose only member, private OnIdle, has an empty body.
 */
using DG.Tweening;
using ServerBase.Config;
using UnityEngine;

public class SkinPlayer : MonoBehaviour
{
    private void OnIdle()
    {
    }
}

/*
 * Base for components that receive rewarded-video result codes as strings.
 */
using UnityEngine;

public abstract class ADListener : MonoBehaviour
{
    public abstract void RewardVideo(string code);

}

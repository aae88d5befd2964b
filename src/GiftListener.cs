/*
 * Base for components receiving redeem results: prop count, prop type, message.
 */
using UnityEngine;

public abstract class GiftListener : MonoBehaviour
{
    public abstract void onRedeemResult(int propNumber, string propType, string msg);

}

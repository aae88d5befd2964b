/*
 * Base for components receiving payment result code, product id and order id.
 */
using UnityEngine;

public abstract class PayListener : MonoBehaviour
{
    public abstract void PayResult(int code, string productId, string orderId);

}

/*
 * A UnityEvent carrying a string and an int, raised by the purchase popup with a product id and
 * quantity.
 */
using UnityEngine.Events;

public class PurchaseItemEvent : UnityEvent<string, int>
{
}

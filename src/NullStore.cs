/*
 * Store that performs no purchases: each call only logs a warning, and the username and
 * environment setters do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class NullStore : IStore
{
	public override void PurchaseProduct(string productId, int quantity)
	{
		Debug.LogWarningFormat("NullStore - PurchaseProduct {0} x {1}", productId, quantity);
	}

	public override void AddProduct(string productId, bool isConsumable)
	{
		Debug.LogWarningFormat("NullStore - AddProduct {0} x {1}", productId, isConsumable);
	}

	public override void Initialize()
	{
		Debug.LogWarning("NullStore - Initialize");
	}

    public override void SetUsername(string username)
    {
    }

    public override void SetEnvironment(string environment)
    {
    }

	public override void AddProductRuntime(string productId, bool isConsumable, Action onSuccess, Action<InitializationFailureReason> onFail)
	{
		// Neither onSuccess nor onFail is ever called here.
		Debug.LogWarning("NullStore - AddProductRuntime");
	}
}

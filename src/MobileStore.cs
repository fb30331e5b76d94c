/*
 * Shared Unity IAP store: products are added to a configuration builder, and Initialize hands the
 * builder and this listener to UnityPurchasing. OnInitialized then stores the controller that
 * purchases need. When a purchase completes, ProcessPurchase starts the subclass's RedeemProduct
 * coroutine on the given MonoBehaviour, which posts the receipt with the username and environment
 * held here. Call SetUsername before any purchase, or the account name goes out empty.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System;

public abstract class MobileStore : IStore, IStoreListener
{
    protected ConfigurationBuilder configBuilder_;
    protected IStoreController controller;
    protected IExtensionProvider extensions;
    protected string redeemURL_;
    protected MonoBehaviour context_;
	protected string username_ = string.Empty;
    protected string environment_ = string.Empty;

    public MobileStore(MonoBehaviour context, string redeemURL, string environment)
    {
        this.context_ = context;
        this.environment_ = environment;
        this.redeemURL_ = redeemURL;

        // Each store has one builder, filled by AddProduct until Initialize passes it to
        // UnityPurchasing.
        this.configBuilder_ = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
    }

    public override void AddProduct(string productId, bool isConsumable)
    {
        Debug.LogFormat("Adding Product {0}, Consumable: {1}", productId, isConsumable);
        // The product id doubles as the store-specific id.
        configBuilder_.AddProduct(productId, isConsumable ? ProductType.Consumable : ProductType.NonConsumable);
    }

    public override void AddProductRuntime(string productId, bool isConsumable, Action onSuccess, Action<InitializationFailureReason> onFail)
    {
        HashSet<ProductDefinition> setOfProductsToBuy = new HashSet<ProductDefinition>();
        setOfProductsToBuy.Add(new ProductDefinition(productId, productId, isConsumable ? ProductType.Consumable : ProductType.NonConsumable));
		// Needs the controller, so it works only after OnInitialized; earlier it throws
		// NullReferenceException because controller is still null.
		controller.FetchAdditionalProducts(setOfProductsToBuy, onSuccess, onFail);
    }

    public override void Initialize()
    {
        // Initialization is asynchronous, and Unity IAP later calls OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, this.configBuilder_);
    }

    protected abstract IEnumerator RedeemProduct(Product product);

    public override void SetUsername(string username)
    {
        username_ = username;
    }

    public override void SetEnvironment(string environment)
    {
        environment_ = environment;
    }

	private bool IsInitialized()
	{
		return this.controller != null && this.extensions != null;
	}

	public override void PurchaseProduct(string productId, int quantity)
	{
		// Before OnInitialized has run, or after initialization failed, purchases are refused with
		// a log message.
		if (this.IsInitialized())
		{
			// An id that was never added gives a null product here and lands in the failure
			// branch.
			Product product = this.controller.products.WithID(productId);
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				this.controller.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("PurchaseProduct: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("PurchaseProduct FAIL. Not initialized.");
		}
	}

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("MobileStore Initialized");
        this.controller = controller;
        this.extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogErrorFormat("MobileStore Initialization Failed: {0}", error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Returning Complete right away tells Unity IAP the purchase is finished before the redeem
        // request is even sent, so the redeem outcome never changes the purchase state.
        context_.StartCoroutine(this.RedeemProduct(e.purchasedProduct));
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        if (i != null)
        {
            Debug.LogErrorFormat("Purchase of {0} Failed: {1}", i.metadata.localizedTitle, p.ToString());
        }
    }
}

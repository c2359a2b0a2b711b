/*
 * Wraps the Android in-app purchase manager: Init registers every product id, subscribes to its
 * static callbacks and loads the store with the public key. A successful setup asks for product
 * details and raises OnBillingConnected. Billing counts as enabled only once those details arrive,
 * and until then Purchase and Consume do nothing. Purchase, consume and load results are re-raised
 * as this class's events with the product SKU.
 */
using UnityEngine;
using System.Collections.Generic;

public class BillingController : MonoBehaviour {
    
    //EVENTS

    public delegate void billingConnected();
    public event billingConnected OnBillingConnected;



    public delegate void billingConnectFailed();
    public event billingConnectFailed OnBillingConnectFailed;
	

	public bool BillingEnabled {
		get { return billingEnabled; }
	}

	private bool billingEnabled;


	public delegate void productPurchased (string id);
    public event productPurchased OnProductPurchased;

    public delegate void productPurchaseFailed (string id);
    public event productPurchaseFailed OnProductPurchaseFailed;

    public delegate void productConsumed (string id);
    public event productConsumed OnProductConsumed;

    public delegate void productConsumeFailed (string id);
    public event productConsumeFailed OnProductConsumeFailed;

    public delegate void purchasesLoaded();
    public event purchasesLoaded OnPurchasesLoaded;

    public delegate void productsLoaded();
    public event productsLoaded OnProductsLoaded;

    public delegate void inventoryRetrieve();
    public event inventoryRetrieve OnInventoryRetrieve;


    private AndroidInAppPurchaseManager apm;



    /// <summary>
    /// Both lookups read the inventory of the manager assigned in Init and return what it returns;
    /// BillingManager treats a null purchase as not owned.
    /// </summary>
    public GoogleProductTemplate GetProduct (string id) {
    	return apm.inventory.GetProductDetails( id );
    }

    public GooglePurchaseTemplate GetPurchase (string id) {
    	return apm.inventory.GetPurchaseDetails( id );
    }

    public void Init (string publicKey, List<string> consumableProducts, List<string> nonConsumableProducts) {
		apm = AndroidInAppPurchaseManager.instance;

		// Consumable and non-consumable ids are registered the same way; the difference only shows
		// in which ones BillingManager consumes.
		foreach ( string id in consumableProducts ) {
			apm.addProduct( id );
		}

		foreach ( string id in nonConsumableProducts ) {
			apm.addProduct( id );
		}
		
		// These are static actions, so each Init call adds one more handler, and every callback
		// would then arrive once per call.
		AndroidInAppPurchaseManager.ActionProductPurchased           += OnAndroidProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed            += OnAndroidProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished       += OnAndroidBillingSetupFinished;
		AndroidInAppPurchaseManager.ActionRetrieveProductFinished    += OnAndroidRetrieveProductsFinished;
		AndroidInAppPurchaseManager.ActionPurchasesLoaded            += OnAndroidPurchasesLoaded;
		AndroidInAppPurchaseManager.ActionProductsLoaded             += OnAndroidProductsLoaded;

		apm.loadStore( publicKey );

	}

	
	void OnAndroidBillingSetupFinished ( BillingResult result ) {
		if ( result.isSuccess ) {
			apm.retrieveProductDetails();
			if ( OnBillingConnected != null ) OnBillingConnected();
		} else if ( OnBillingConnectFailed != null ) {
				OnBillingConnectFailed();
		}
	}
	
	/// <summary>
	/// A failed retrieval leaves billing disabled even though OnBillingConnected has already been
	/// raised.
	/// </summary>
	void OnAndroidRetrieveProductsFinished ( BillingResult result ) {
		if ( result.isSuccess ) {
			billingEnabled = true;
		}
	}
	
	/// <summary>
	/// Both outcomes report the SKU of the purchase attached to the result.
	/// </summary>
	void OnAndroidProductConsumed ( BillingResult result ) {
		if ( result.isSuccess ) {
			if ( OnProductConsumed != null ) OnProductConsumed( result.purchase.SKU );
		} else if ( OnProductConsumeFailed != null ) {
			OnProductConsumeFailed( result.purchase.SKU );
		}
	}

	void OnAndroidProductPurchased ( BillingResult result ) {
		if ( result.isSuccess ) {
			if ( OnProductPurchased != null ) OnProductPurchased( result.purchase.SKU );
		} else if ( OnProductPurchaseFailed != null ) {
				OnProductPurchaseFailed( result.purchase.SKU );
			}
	}
	
	void OnAndroidPurchasesLoaded () {
		if ( OnPurchasesLoaded != null ) OnPurchasesLoaded();
	}
	
	void OnAndroidProductsLoaded () {
		if ( OnProductsLoaded != null ) OnProductsLoaded();
	}


	public void Purchase (string id) {
		if ( billingEnabled ) {
			apm.purchase( id );
		}
	}

	public void Consume (string id) {
		if ( billingEnabled ) {
			apm.consume( id );
		}
	}
}

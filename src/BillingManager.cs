/*
 * Keeps one persistent billing manager that configures a BillingController from its inspector
 * lists and turns its events into game effects. Awake subscribes to every controller event before
 * calling Init, so no callback raised from Init onward is missed. Loaded purchases are checked for
 * owned consumables and for the remove_ads product; new purchases grant gold or remove ads.
 * Purchase and Consume are gated here by a successful connection and again in the controller by
 * retrieved product details.
 */
using UnityEngine;
using System.Collections.Generic;

public class BillingManager : MonoBehaviour {
	private static BillingManager instance;
	public static BillingManager Instance {
		get {
			if ( instance == null ) {
				instance = FindObjectOfType<BillingManager>();
			}
			return instance;
		}
	}

	public string publicKey;
	public BillingController billingController;
	public List<string> ConsumableProducts;
	public List<string> NonConsumableProducts;

	public bool BillingEnabled {
		get { return billingEnabled; }
	}

	private bool billingEnabled;
	
	//EVENTS
	
	public delegate void adsRemoved ();
	public event adsRemoved OnAdsRemoved;
	
	public delegate void purchasesLoaded();
	public event purchasesLoaded OnPurchasesLoaded;
	
	public delegate void productsLoaded();
	public event productsLoaded OnProductsLoaded;
	

	void Awake () {
		// A duplicate removes only this component, not its GameObject.
		if ( instance == null || instance == this ) {
			instance = this;
			DontDestroyOnLoad( gameObject );
			billingController.OnBillingConnected       += new BillingController.billingConnected(billingController_OnBillingConnected);
			billingController.OnBillingConnectFailed   += new BillingController.billingConnectFailed(billingController_OnBillingConnectFailed);
			billingController.OnProductPurchased      += new BillingController.productPurchased(billingController_OnProductPurchased);
			billingController.OnProductPurchaseFailed  += new BillingController.productPurchaseFailed(billingController_OnProductPurchaseFailed);
			billingController.OnProductConsumed        += new BillingController.productConsumed(billingController_OnProductConsumed);
			billingController.OnProductConsumeFailed   += new BillingController.productConsumeFailed(billingController_OnProductConsumeFailed);
			billingController.OnProductsLoaded         += new BillingController.productsLoaded(billingController_OnProductsLoaded);
			billingController.OnPurchasesLoaded        += new BillingController.purchasesLoaded(billingController_OnPurchasesLoaded);
			billingController.Init( publicKey, ConsumableProducts, NonConsumableProducts );
		} else {
			this.enabled = false;
			Destroy( this );
		}
	}

	/// <summary>
	/// Any consumable that still has a purchase record is consumed so it can be bought again. An
	/// owned remove_ads raises OnAdsRemoved and disables ads on every load.
	/// </summary>
	void billingController_OnPurchasesLoaded ()	{
		for ( int i = 0; i < ConsumableProducts.Count; i++ ) {
			GooglePurchaseTemplate p = billingController.GetPurchase( ConsumableProducts[i] );
			if ( p != null ) {
				billingController.Consume( ConsumableProducts[i] );
			}
		}

		if ( billingController.GetPurchase( "remove_ads" ) != null ) {
			if ( OnAdsRemoved != null ) OnAdsRemoved();
			RemoveAds();
		}

		if ( OnPurchasesLoaded != null ) OnPurchasesLoaded();
	}

	void billingController_OnProductsLoaded () {
		if ( OnProductsLoaded != null ) OnProductsLoaded();
	}

	void billingController_OnProductConsumeFailed (string id) {
		
	}
	
	void billingController_OnProductConsumed (string id) {
		
	}
	
	void billingController_OnProductPurchaseFailed (string id) {
		
	}
	
	/// <summary>
	/// Gold packs add their amount and are then consumed; for example, gold_500 gives 500 gold.
	/// remove_ads is left unconsumed, so later purchase loads still find it, and any other id does
	/// nothing here.
	/// </summary>
	void billingController_OnProductPurchased (string id)	{
		
		switch ( id ) {
		case "remove_ads":
			if ( OnAdsRemoved != null ) OnAdsRemoved();
			RemoveAds();
			break;
		case "gold_100":
			Player.MakeGold( 100 );
			billingController.Consume( id );
			break;
		case "gold_200":
			Player.MakeGold( 200 );
			billingController.Consume( id );
			break;
		case "gold_500":
			Player.MakeGold( 500 );
			billingController.Consume( id );
			break;
		case "gold_1000":
			Player.MakeGold( 1000 );
			billingController.Consume( id );
			break;
		}
		
	}

	void billingController_OnBillingConnectFailed ()	{
		billingEnabled = false;
	}

	/// <summary>
	/// Set on setup success alone, before product details are retrieved.
	/// </summary>
	void billingController_OnBillingConnected ()	{
		billingEnabled = true;
	}

	/// <summary>
	/// Turns off both the ads flag and the AdMob controller, which also destroys any banner being
	/// shown.
	/// </summary>
	private void RemoveAds () {
		if ( AdsManager.Instance != null ) {
			AdsManager.Instance.DisableAds();
		}
	}

	public GoogleProductTemplate GetProduct (string id) {
		return billingController.GetProduct( id );
	}

	public void Purchase (string id) {
		if ( billingEnabled ) {
			billingController.Purchase( id );
		}
	}

	public void Consume (string id) {
		if ( billingEnabled ) {
			billingController.Consume( id );
		}
	}
}

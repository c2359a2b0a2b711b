/*
 * Shows the store price of one product on a label and starts its purchase on click. The price is
 * looked up both when the object is enabled and when the billing manager reports products loaded,
 * so it appears whichever happens first.
 */
using UnityEngine;

public class GoldPurchase : MonoBehaviour {

    public string productId;
    public UILabel priceLabel;

    private GoogleProductTemplate product;

    void Awake()
    {
        BillingManager.Instance.OnProductsLoaded += BillingManager_OnProductsLoaded;
    }

    void BillingManager_OnProductsLoaded()
    {
        CheckProduct();
    }

	// Use this for initialization
	void OnEnable () {
        CheckProduct();
	}

    void CheckProduct()
    {
        product = BillingManager.Instance.GetProduct(productId);
        // The label keeps its previous text until the product is known.
        if(product != null)
        {
            priceLabel.text = product.price;
        }
    }

    public void OnPurchaseButton_Click()
    {
        SoundPlayer.Instance.PlayClick();

        BillingManager.Instance.Purchase(productId);
    }
}

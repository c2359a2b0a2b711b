// Stand-in for the Android billing plug-in (Google Play in-app purchases): a plain stand-in with no
// store. It connects and reports products and purchases loaded, each reply on a later frame as the
// device's messages do; it knows no price and answers every purchase unpaid. Only a test's own call
// (SetPrice, Pay, Own) gives a price, pays a purchase or owns a product: the game and the host never do.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleProductTemplate
{
    public string SKU;
    public string price;
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class BillingResult
{
    public bool isSuccess;
    public string message;
    public GooglePurchaseTemplate purchase;
}

public class AndroidInventory
{
    internal readonly Dictionary<string, GoogleProductTemplate> products = new Dictionary<string, GoogleProductTemplate>();
    internal readonly Dictionary<string, GooglePurchaseTemplate> purchases = new Dictionary<string, GooglePurchaseTemplate>();

    public GoogleProductTemplate GetProductDetails(string id)
    {
        GoogleProductTemplate p;
        return products.TryGetValue(id, out p) ? p : null;
    }

    public GooglePurchaseTemplate GetPurchaseDetails(string id)
    {
        GooglePurchaseTemplate p;
        return purchases.TryGetValue(id, out p) ? p : null;
    }
}

public class AndroidInAppPurchaseManager : MonoBehaviour
{
    public static Action<BillingResult> ActionProductPurchased = delegate { };
    public static Action<BillingResult> ActionProductConsumed = delegate { };
    public static Action<BillingResult> ActionBillingSetupFinished = delegate { };
    public static Action<BillingResult> ActionRetrieveProductFinished = delegate { };
    public static Action ActionPurchasesLoaded = delegate { };
    public static Action ActionProductsLoaded = delegate { };

    static AndroidInAppPurchaseManager manager;
    static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
    static readonly HashSet<string> paid = new HashSet<string>();
    static readonly HashSet<string> owned = new HashSet<string>();
    readonly List<string> skus = new List<string>();
    readonly List<Action> replies = new List<Action>();
    public AndroidInventory inventory = new AndroidInventory();

    public static AndroidInAppPurchaseManager instance
    {
        get
        {
            if (manager == null)
            {
                var go = new GameObject("AndroidInAppPurchaseManager");
                DontDestroyOnLoad(go);
                manager = go.AddComponent<AndroidInAppPurchaseManager>();
            }
            return manager;
        }
    }

    /// <summary>For tests only: the store's price of a product.</summary>
    public static void SetPrice(string sku, string price)
    {
        prices[sku] = price;
    }

    /// <summary>For tests only: the user pays for the next purchase of this product.</summary>
    public static void Pay(string sku)
    {
        paid.Add(sku);
    }

    /// <summary>For tests only: the product was bought earlier and is owned.</summary>
    public static void Own(string sku)
    {
        owned.Add(sku);
    }

    static BillingResult Result(bool success, string sku, string message)
    {
        Debug.Log("Billing: " + (sku == null ? "" : sku + " ") + message);
        return new BillingResult { isSuccess = success, message = message, purchase = new GooglePurchaseTemplate { SKU = sku } };
    }

    public void addProduct(string sku)
    {
        skus.Add(sku);
    }

    public void loadStore(string publicKey)
    {
        replies.Add(() => ActionBillingSetupFinished(Result(true, null, "store connected")));
    }

    public void retrieveProductDetails()
    {
        replies.Add(() =>
        {
            foreach (string sku in skus)
            {
                if (prices.ContainsKey(sku))
                    inventory.products[sku] = new GoogleProductTemplate { SKU = sku, price = prices[sku] };
                if (owned.Contains(sku))
                    inventory.purchases[sku] = new GooglePurchaseTemplate { SKU = sku };
            }
            ActionRetrieveProductFinished(Result(true, null, "products and purchases loaded"));
            ActionProductsLoaded();
            ActionPurchasesLoaded();
        });
    }

    public void purchase(string sku)
    {
        replies.Add(() =>
        {
            bool success = paid.Remove(sku);
            if (success)
            {
                owned.Add(sku);
                inventory.purchases[sku] = new GooglePurchaseTemplate { SKU = sku };
            }
            ActionProductPurchased(Result(success, sku, success ? "purchased" : "purchase failed: not paid"));
        });
    }

    public void consume(string sku)
    {
        replies.Add(() =>
        {
            bool success = owned.Remove(sku);
            inventory.purchases.Remove(sku);
            ActionProductConsumed(Result(success, sku, success ? "consumed" : "consume failed: not owned"));
        });
    }

    void Update()
    {
        Action[] now = replies.ToArray();
        replies.Clear();
        foreach (Action a in now)
            a();
    }
}


/*
 * Runs the shop menu as a state machine. Setting the private state property records the previous
 * state, switches the matching widgets, and raises OnStateChanged. Buttons move between the shop
 * list, an item's detail widget, and the gold-purchase and remove-ads panels, and Back steps one
 * level out. Those two panels act as overlays: entering them leaves prevState pointing at the
 * screen beneath, so leaving returns there.
 */
using UnityEngine;

public class Shop : NMenu
{
    public enum ShopState
    {
        Hidden,
        Shop,
        ItemData,
        GoldPurchase,
        RemoveAds
    }

    public delegate void StateChanged(ShopState state);
    public event StateChanged OnStateChanged;

    private static Shop instance;
    public static Shop Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(Shop)) as Shop;
            return instance;
        }
    }

    /// <summary>
    /// prevState is the screen that Back returns to from the GoldPurchase and RemoveAds overlays.
    /// </summary>
    private ShopState st, prevState;
    private ShopState state
    {
        get
        {
            return st;
        }
        set
        {
            // While an overlay is showing, prevState is not overwritten. Going Shop, then
            // GoldPurchase, then RemoveAds, Back still returns to Shop.
            if (st != ShopState.GoldPurchase && st != ShopState.RemoveAds)
                prevState = st;
            st = value;
            switch (st)
            {
                case ShopState.Hidden:
                    HideControls();
                    break;

                case ShopState.Shop:
                    ShowShop();
                    break;

                case ShopState.ItemData:
                    ShowItemData();
                    break;

                case ShopState.GoldPurchase:
                    ShowGoldPurchase();
                    break;

                case ShopState.RemoveAds:
                    ShowRemoveAds();
                    break;
            }

            // Listeners get the new state after the widgets have switched.
            if (OnStateChanged != null)
                OnStateChanged(st);
        }
    }

    public ShopState State
    {
        get
        {
            return state;
        }
    }

    public GameObject ShopWidget;
    public GameObject goldPurchaseWidget;
    public GameObject removeAdsWidget;
    public GameObject leftSideWidget;

    private GameObject currentShopDataWidget;

    protected override void Awake()
    {
        base.Awake();
        if (instance == null || instance == this)
            instance = this;
        else
            Destroy(this);
    }

    protected override void Back()
    {
        base.Back();
        // In Hidden, Back leaves the state unchanged.
        switch (state)
        {
            case ShopState.Shop:
                state = ShopState.Hidden;
                break;

            case ShopState.ItemData:
                state = ShopState.Shop;
                break;

            case ShopState.GoldPurchase:
                state = prevState;
                break;

            case ShopState.RemoveAds:
                state = prevState;
                break;
        }
    }

    public void Show()
    {
        state = ShopState.Shop;
    }

    public void Hide()
    {
        state = ShopState.Hidden;
    }

    private void HideControls()
    {
        // st is already the new value here. So the item widget is closed in every state except
        // ItemData, and the shop widget is closed only in Hidden.
        if (state != ShopState.ItemData && currentShopDataWidget != null)
            SetActive(currentShopDataWidget, false);

        if (state == ShopState.Hidden)
        {
            if (leftSideWidget)
                SetActive(leftSideWidget, false);
            SetActive(ShopWidget, false);
        }

        if (state != ShopState.GoldPurchase)
            SetActive(goldPurchaseWidget, false);

        if (state != ShopState.RemoveAds)
            SetActive(removeAdsWidget, false);
    }

    private void ShowShop()
    {
        HideControls();

        // Returning to the list always closes the open item widget.
        if (currentShopDataWidget != null)
            SetActive(currentShopDataWidget, false);

        if (leftSideWidget)
            SetActive(leftSideWidget, true);
        SetActive(ShopWidget, true);
    }

    private void ShowItemData()
    {
        HideControls();

        if (currentShopDataWidget != null)
            SetActive(currentShopDataWidget, true);
    }

    private void ShowGoldPurchase()
    {
        HideControls();

        SetActive(goldPurchaseWidget, true);
    }

    private void ShowRemoveAds()
    {
        HideControls();

        SetActive(removeAdsWidget, true);
    }

    public void OnShopItemButton_Click(GameObject shopItemDataWidget)
    {
        // The widget must be stored before the state change, because ShowItemData activates
        // whatever is stored.
        currentShopDataWidget = shopItemDataWidget;
        state = ShopState.ItemData;
    }

    public void OnGetMoreGoldButton_Click()
    {
        state = ShopState.GoldPurchase;
        SoundPlayer.Instance.PlayClick();
    }

    public void OnRemoveAdsButton_Click()
    {
        state = ShopState.RemoveAds;
        SoundPlayer.Instance.PlayClick();
    }

    public void OnOkButton_Click()
    {
        Back();
        SoundPlayer.Instance.PlayClick();
    }

    public void OnBackButton_Click()
    {
        Back();
        SoundPlayer.Instance.PlayClick();
    }
}

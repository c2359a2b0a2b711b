/*
 * Drives an item's detail panel. Available items show the unlock button, and purchased or selected
 * ones show the select button. Locked items hide the whole panel. The panel rechecks on enable, on
 * gold changes and on item status changes. Unlocking buys the item if gold suffices, selects it if
 * it is a tank, and returns the Shop to its list.
 */
using UnityEngine;

public class ShopItemData : MonoBehaviour
{
    public ShopItem shopItem;

    public GameObject unlockButton;
    public GameObject selectButton;
    public UILabel priceLabel;
    public bool isTank;

    private void Start()
    {
        CheckStatus();
        Player.OnGoldChanged += Player_OnGoldChanged;
        shopItem.OnStatusChanged += shopItem_OnStatusChanged;
        priceLabel.text = shopItem.price.ToString();
    }

    private void shopItem_OnStatusChanged(ShopItem.Status status)
    {
        CheckStatus();
    }

    private void Player_OnGoldChanged()
    {
        CheckStatus();
    }

    private void OnEnable()
    {
        CheckStatus();
    }

    private void CheckStatus()
    {
        HideAllControls();
        switch (shopItem.ItemStatus)
        {
            case ShopItem.Status.Available:
                ShowAvailable();
                break;

            case ShopItem.Status.Purchased:
                ShowPurchased();
                break;

            case ShopItem.Status.Locked:
                ShowLocked();
                break;
        }

        if (isTank && Player.SelectedTankId == shopItem.id)
        {
            ShowSelected();
        }
    }

    private void ShowAvailable()
    {
        HideAllControls();
        SetActive(unlockButton, true);
        // With a price of 100, 99 gold shows the button at 0.75 alpha and 100 gold at full alpha.
        // The click handler below checks the same limit.
        if (Player.Gold >= shopItem.price)
        {
            unlockButton.GetComponent<UIWidget>().alpha = 1f;
        }
        else
        {
            unlockButton.GetComponent<UIWidget>().alpha = 0.75f;
        }
    }

    private void ShowPurchased()
    {
        HideAllControls();
        SetActive(selectButton, true);
    }

    /// <summary>
    /// A selected tank shows the same select button as a purchased item.
    /// </summary>
    private void ShowSelected()
    {
        HideAllControls();
        SetActive(selectButton, true);
    }

    private void ShowLocked()
    {
        HideAllControls();
        SetActive(gameObject, false);
    }

    private void HideAllControls()
    {
        SetActive(unlockButton, false);
        SetActive(selectButton, false);
    }

    private void SetActive(GameObject control, bool active)
    {
        if (control.activeInHierarchy != active)
        {
            control.SetActive(active);
        }
    }

    private void OnDestroy()
    {
        Player.OnGoldChanged -= Player_OnGoldChanged;
    }

    public void OnUnlockButton_Click()
    {
        // With too little gold, a click does nothing, not even the click sound.
        if (Player.Gold >= shopItem.price)
        {
            shopItem.Purchase();
            if (isTank)
            {
                Player.SetSelectedTank(shopItem.id);
            }
            Shop.Instance.Show();
            SoundPlayer.Instance.PlayClick();
        }
    }

    public void OnSelectButton_Click()
    {
        if (isTank)
        {
            Player.SetSelectedTank(shopItem.id);
        }
        Shop.Instance.Show();
        SoundPlayer.Instance.PlayClick();
    }
}

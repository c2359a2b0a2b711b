/*
 * Shows a shop list entry's state from its ShopItem. Purchased items show the unlocked label,
 * available ones show the price, and locked ones hide the whole button. For tanks, the one the
 * player has selected shows only the selected label. The entry rechecks on enable, on the item's
 * status change and on tank selection, and passes clicks to the Shop only while the list itself is
 * open.
 */
using UnityEngine;

public class ShopItemButton : MonoBehaviour
{
    public GameObject selectedLabel;
    public GameObject unlockedLabel;
    public GameObject priceWidget;
    public UILabel priceLabel;

    public GameObject shopItemDataWidget;
    public ShopItem shopItem;
    public bool isTank;

    private void Awake()
    {
        shopItem.OnStatusChanged += shopItem_OnStatusChanged;
        if (isTank)
        {
            Player.OnSelectedTankChanged += Player_OnSelectedTankChanged;
        }

        priceLabel.text = shopItem.price.ToString();
        CheckStatus();
    }

    private void OnEnable()
    {
        CheckStatus();
    }

    private void shopItem_OnStatusChanged(ShopItem.Status status)
    {
        CheckStatus();
    }

    private void Player_OnSelectedTankChanged()
    {
        CheckStatus();
    }

    private void CheckStatus()
    {
        DisableAll();
        switch (shopItem.ItemStatus)
        {
            case ShopItem.Status.Purchased:
                SetActive(unlockedLabel, true);
                break;

            case ShopItem.Status.Available:
                SetActive(priceWidget, true);
                break;

            case ShopItem.Status.Locked:
                SetActive(gameObject, false);
                break;
        }

        // Selection overrides the status labels, so a purchased tank that is selected shows only
        // the selected label.
        if (isTank && Player.SelectedTankId == shopItem.id)
        {
            DisableAll();
            SetActive(selectedLabel, true);
        }
    }

    /// <summary>
    /// Calls SetActive only when the object's active state in the hierarchy differs from the one
    /// wanted.
    /// </summary>
    private void SetActive(GameObject control, bool active)
    {
        if (control.activeInHierarchy != active)
        {
            control.SetActive(active);
        }
    }

    private void DisableAll()
    {
        SetActive(selectedLabel, false);
        SetActive(unlockedLabel, false);
        SetActive(priceWidget, false);
    }

    private void OnDestroy()
    {
        Player.OnSelectedTankChanged -= Player_OnSelectedTankChanged;
    }

    public void OnShopItemButton_Click()
    {
        // Clicks made while an item or purchase panel is open are ignored.
        if (Shop.Instance.State == Shop.ShopState.Shop)
        {
            Shop.Instance.OnShopItemButton_Click(shopItemDataWidget);
            SoundPlayer.Instance.PlayClick();
        }
    }
}

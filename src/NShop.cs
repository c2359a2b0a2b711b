/*
 * Tank shop menu. On Awake it builds a dictionary of shop items from parallel arrays of tank
 * prefabs and detail widgets, reading each item's unlocked flag from saved preferences. The item
 * list is shown first; choosing a tank destroys the previous preview, spawns the new one and shows
 * its widget. Unlocking spends gold, saves the flag and sends an analytics event when analytics is
 * present. Back returns from details to the list, or from the list loads the first scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class NShop : NMenu {

    /// <summary>
    /// One purchasable tank, keyed by its prefab name.
    /// </summary>
    class ShopItem
    {
        public string id;
        public int price;
        public bool unlocked;
        public GameObject widget;
        public GameObject prefab;
    }

    public static NShop Instance;
    private string current_id = string.Empty;

    Dictionary<string, ShopItem> items;

    public GameObject[] tanksPrefabs;

    public GameObject[] tankDataWidgets;
    public GameObject itemsListWidget;
    public GameObject leftSideWidget;

    GameObject tank;

	// Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        if (Instance == null || Instance == this)
        {
            // Marks the currently selected tank as unlocked in saved preferences.
            PlayerPrefsPlus.SetBool(Player.SelectedTankId, true);
            Instance = this;
            items = new Dictionary<string, ShopItem>();
            CheckItems();
        }
        else
            Destroy(this);
    }

    protected override void Start()
    {
        base.Start();
        ShowItemsList();
    }

    public bool Unlock(string id, int price)
    {
        if (Player.SpendGold(price))
        {

            if (Analytics.Instance)
            {
                Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
                Analytics.gua.addEventCategory("Unlocked: " + id);
                Analytics.gua.addEventValue(1);
                Analytics.gua.sendHit();
            }

            PlayerPrefsPlus.SetBool(id, true);
            // The dictionary indexer throws for an id not added in CheckItems.
            items[id].unlocked = true;

            return true;
        }

        return false;
    }

    public bool GetItemStatus(string id)
    {
        // Throws for an id not added in CheckItems.
        return items[id].unlocked;
    }

    void CheckItems()
    {
        for (int i = 0; i < tanksPrefabs.Length; i++)
        {
            ShopItem item = new ShopItem();
            item.id = tanksPrefabs[i].name;
            item.prefab = tanksPrefabs[i];
            // tankDataWidgets must be at least as long as tanksPrefabs, and prefab names must be
            // unique or Add throws.
            item.widget = tankDataWidgets[i];
            item.unlocked = PlayerPrefsPlus.GetBool(item.id);
            items.Add(item.id, item);
        }
    }

    void ShowItemsList()
    {
        DisableAllControls();
        SetActive(itemsListWidget, true);
    }

    void ShowTankData()
    {
        DisableAllControls();

        // An unknown id leaves every widget hidden and shows nothing.
        if(items.ContainsKey(current_id))
        {
            if (tank != null)
            {
                Destroy(tank);
            }
            tank = (GameObject) Instantiate(items[current_id].prefab, Vector3.zero, Quaternion.identity);
            // The preview gets a TankRenderer, and each CombineChildren component on it is
            // disabled and then destroyed so it does no work on the preview.
            tank.AddComponent<TankRenderer>();
            CombineChildren[] combs = tank.GetComponentsInChildren<CombineChildren>();
            foreach (CombineChildren comb in combs)
            {
                comb.enabled = false;
                Destroy(comb);
            }
            SetActive(items[current_id].widget, true);
        }
    }

    public void SetCurrentTankData(string id)
    {
        current_id = id;
        ShowTankData();
    }

    void DisableAllControls()
    {
        foreach (GameObject widget in tankDataWidgets)
        {
            SetActive(widget, false);
        }

        SetActive(itemsListWidget, false);
    }

    protected override void Back()
    {
        base.Back();

        // A visible item list means the user is at the top level, so Back leaves the shop and
        // loads scene 0.
        if (itemsListWidget.activeInHierarchy)
        {
            DisableAllControls();
            SetActive(leftSideWidget, false);
            LoadingScreens.Instance.Show(true);
            Application.LoadLevel(0);
        }
        else
        {
            ShowItemsList();
        }
    }

    public void OnBackButton_Click()
    {
        SoundPlayer.Instance.PlayClick();

        Back();
    }
}

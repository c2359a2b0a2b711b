/*
 * Builds the main menu scene and the pieces other scenes reuse. Services creates the ads, player,
 * billing and analytics objects, Loading adds two hidden loading screens, and Shop builds the shop
 * grid and overlays from the items table and Products. Price reads the same table, so the garage
 * and the shop get the same prices. The menu scene wires NMainMenu to a mode chooser, paged
 * campaign and survival level lists, a daily bonus panel and a settings screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>
/// The "Menu" scene and the services that every scene holds; the shop is shared with the levels.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// Billing takes the first four entries as consumables and "remove_ads" as non-consumable, and
    /// Shop puts "remove_ads" in the remove-ads overlay and the rest in the gold overlay, so order
    /// and spelling both matter.
    /// </summary>
    public static readonly string[] Products = { "gold_100", "gold_200", "gold_500", "gold_1000", "remove_ads" };

    /// <summary>Shop items: id, price, required campaign level, tank or power-up.</summary>
    static readonly object[][] items =
    {
        new object[] { "BattleTank", 0, 0, true }, new object[] { "ScoutTank", 300, 5, true },
        new object[] { "HeavyTank", 600, 10, true }, new object[] { "Devastator", 1000, 20, true },
        new object[] { "PU_Health", 50, 0, false }, new object[] { "PU_Speed", 50, 0, false },
        new object[] { "PU_Fire", 60, 0, false }, new object[] { "PU_Reflection", 80, 3, false },
        new object[] { "PU_BouncyBullets", 60, 0, false }, new object[] { "PU_HeavyBullets", 70, 2, false },
        new object[] { "PU_ClusterBullets", 90, 4, false }, new object[] { "PU_SniperBullets", 70, 0, false },
        new object[] { "remove_ads", 2000, 0, false },
    };

    public static int Price(string id)
    {
        // The second column is cast to int, so Price("ScoutTank") is 300; an id missing from the
        // table makes First throw InvalidOperationException.
        return (int)items.First(i => (string)i[0] == id)[1];
    }

    /// <summary>
    /// Player, ads, billing and analytics; a second copy in a later scene removes itself. The ads
    /// wake before the Player, which turns them off for a player who removed them.
    /// </summary>
    public static void Services()
    {
        GameObject ads = Obj("AdsManager");
        AdsController controller = ads.Add<AdsController>();
        // The AdsManager is given the AdsController added just before it on the same object.
        ads.Add<AdsManager>(a => { a.adsController = controller; a.interstitialTime = 60; });
        Obj("Player").Add<Player>(p => { p.currentVersion = "0.3.0"; p.tanks = Prefabs.Tanks; });
        GameObject billing = Obj("BillingManager");
        BillingController bc = billing.Add<BillingController>();
        billing.Add<BillingManager>(b =>
        {
            b.billingController = bc;
            b.publicKey = "BILLING_PUBLIC_KEY";
            // Take(4) follows the order of Products, so reordering that array changes which
            // products count as consumable.
            b.ConsumableProducts = Products.Take(4).ToList();
            b.NonConsumableProducts = new List<string> { "remove_ads" };
        });
        Obj("Analytics").Add<Analytics>();
    }

    public static LoadingScreens Loading(GameObject ui)
    {
        // Screens "Loading1" and "Loading2" are created inactive as children of ui rather than of
        // the LoadingScreens object, each with a "[Loading]" label.
        return Obj("LoadingScreens", ui).Add<LoadingScreens>(l => l.loadingScreens = Many(2, i =>
        {
            GameObject screen = Obj("Loading" + (i + 1), ui, false);
            Label<LocalizedUILabel>("LoadingLabel", screen, "[Loading]");
            return screen;
        }));
    }

    /// <summary>
    /// The shop: its grid of items with their details screens, gold, the gold and remove-ads
    /// overlays, Play and Back; playTarget and backTargets are the menu that owns it.
    /// </summary>
    public static Shop Shop(GameObject ui, MonoBehaviour playTarget, params MonoBehaviour[] backTargets)
    {
        GameObject go = Obj("Shop", ui);
        Shop shop = go.Add<Shop>();
        // The grid, side panel and both overlays start inactive as siblings under ui; only the
        // Shop object itself is active.
        GameObject grid = Obj("ShopGrid", ui, false);
        GameObject side = Obj("ShopSide", ui, false);
        GameObject gold = Obj("GetMoreGoldOverlay", ui, false);
        GameObject noAds = Obj("RemoveAdsOverlay", ui, false);
        shop.ShopWidget = grid;
        shop.leftSideWidget = side;
        shop.goldPurchaseWidget = gold;
        shop.removeAdsWidget = noAds;
        Obj("Gold", side).Add<CurrencyUpdate>(c => c.goldLabel = Label("GoldLabel", side, ""));
        Button("GetMoreGold", side, "GetMoreGold", shop, "OnGetMoreGoldButton_Click");
        Button("RemoveAds", side, "RemoveAds", shop, "OnRemoveAdsButton_Click");
        Button("Play", side, "Play", playTarget, "OnPlayButton_Click");
        GameObject back = Button("Back", side, "Back", shop, "OnBackButton_Click");
        // Each back target adds another UIButton to the same Back object, so one click reaches the
        // shop and then every target. The menu scene passes its menu once, while levels pass none.
        foreach (MonoBehaviour target in backTargets)
            On(back, target, "OnBackButton_Click");
        foreach (object[] item in items)
        {
            string id = (string)item[0];
            bool isTank = (bool)item[3];
            GameObject data = Obj(id + "Data", ui, false);
            GameObject button = Obj(id, grid);
            // Tank items get a GameObjectItem pointing at the tank prefab with the same name, and
            // an item flagged as a tank without such a prefab makes First throw. Power-ups and
            // remove_ads get a plain ShopItem.
            ShopItem shopItem = isTank ? button.Add<GameObjectItem>(g => g.prefab = Prefabs.Tanks.First(t => t.name == id)) : button.Add<ShopItem>();
            shopItem.id = id;
            shopItem.price = (int)item[1];
            shopItem.reqLevel = (int)item[2];
            button.Add<UIWidget>();
            button.Add<ShopItemButton>(b =>
            {
                b.shopItem = shopItem;
                b.isTank = isTank;
                b.shopItemDataWidget = data;
                b.selectedLabel = Label<LocalizedUILabel>("SelectedLabel", button, "[Selected]").gameObject;
                b.unlockedLabel = Label<LocalizedUILabel>("OwnedLabel", button, "[Owned]").gameObject;
                b.priceWidget = Obj("Price", button);
                b.priceLabel = Label("PriceLabel", b.priceWidget, "");
            });
            // The grid entry's click goes to its own ShopItemButton, which holds the item's hidden
            // data widget built just above.
            On(button, button.GetComponent<ShopItemButton>(), "OnShopItemButton_Click");
            data.Add<ShopItemData>(d =>
            {
                d.shopItem = shopItem;
                d.isTank = isTank;
                d.priceLabel = Label("DataPriceLabel", data, "");
                d.unlockButton = Button("Unlock", data, "Unlock", d, "OnUnlockButton_Click");
                d.selectButton = Button("Select", data, "Select", d, "OnSelectButton_Click");
            });
        }
        foreach (string product in Products)
        {
            // Each product gets a GoldPurchase object holding its id and price label, with an
            // unlabelled "Buy_" button, in the overlay its id selects.
            GameObject overlay = product == "remove_ads" ? noAds : gold;
            GameObject p = Obj(product, overlay);
            GoldPurchase purchase = p.Add<GoldPurchase>(g => { g.productId = product; g.priceLabel = Label(product + "Price", p, ""); });
            Button("Buy_" + product, p, null, purchase, "OnPurchaseButton_Click");
        }
        // Both overlays have a button named "OK", so a lookup by name finds whichever is active
        // first.
        Button("OK", gold, "OK", shop, "OnOkButton_Click");
        Button("OK", noAds, "OK", shop, "OnOkButton_Click");
        return shop;
    }

    static GameObject Icon(string name, GameObject parent, bool active = true)
    {
        GameObject icon = Obj(name, parent, active);
        icon.Add<UISprite>();
        return icon;
    }

    /// <summary>
    /// Level buttons go on pages of ten: (count + 9) / 10 rounds up, giving 5 pages for 50 levels
    /// and 1 for 10. Level i lands on page (i - 1) / 10, so level 11 goes on "Page2". The lambda
    /// passed to Add runs at once, so each LevelButton stores the current i. Each button also gets
    /// three child objects named "Star".
    /// </summary>
    static GameObject LevelList(GameObject ui, NMainMenu menu, string name, LevelStats.LevelType type, int count)
    {
        GameObject widget = Obj(name, ui, false);
        LevelSelect select = widget.Add<LevelSelect>(s => { s.world = 1; s.levelType = type; });
        select.levels = Many((count + 9) / 10, g => Obj("Page" + (g + 1), widget));
        for (int i = 1; i <= count; i++)
        {
            GameObject b = Obj("Level" + i, select.levels[(i - 1) / 10]);
            LevelButton lb = b.Add<LevelButton>(l => { l.level = i; l.levelSelect = select; l.stars = Many(3, s => Obj("Star", b)); });
            b.Add<UIWidget>();
            On(b, lb, "LevelButton_Click");
        }
        // Both page buttons are stored through the UIWidget that Button adds.
        select.nextButton = Button("NextPage", widget, "Next", select, "OnNextButton_Click").GetComponent<UIWidget>();
        select.previousButton = Button("PreviousPage", widget, "Previous", select, "OnPreviousButton_Click").GetComponent<UIWidget>();
        Button("Back", widget, "Back", menu, "OnBackButton_Click");
        return widget;
    }

    public static void Build()
    {
        Prefabs.Create();
        Services();
        GameObject ui = Obj("UI");
        NMainMenu menu = Obj("MainMenu", ui).Add<NMainMenu>();
        // The main menu is both the Play target and the single extra back target.
        Shop(ui, menu, menu);
        GameObject types = Obj("LevelsType", ui, false);
        Label<LocalizedUILabel>("Title", types, "[ChooseMode]");
        Button("Campaign", types, "Campaign", menu, "OnCampaignButton_Click");
        Button("Survival", types, "Survival", menu, "OnSurvivalButton_Click");
        menu.levelsTypeWidget = types;
        menu.settingsButton = Button("Settings", types, "Settings", menu, "OnSettingsButton_Click");
        menu.campaignWidget = LevelList(ui, menu, "CampaignLevels", LevelStats.LevelType.Campaign, 50);
        menu.survivalWidget = LevelList(ui, menu, "SurvivalLevels", LevelStats.LevelType.Survival, 10);
        GameObject bonus = Obj("DailyBonus", ui, false);
        Label<LocalizedUILabel>("BonusTitle", bonus, "[DailyBonus]");
        menu.dailyBonusWidget = bonus;
        menu.dailyBonusGoldLabel = Label("BonusGold", bonus, "");
        Button("Claim", bonus, "Claim", menu, "OnDailyBonusButton_Click");
        GameObject settingsWidget = Obj("SettingsScreen", ui, false);
        Obj("Settings", ui).Add<Settings>(s =>
        {
            s.settingsWidget = settingsWidget;
            s.soundEnabled = Icon("SoundOn", settingsWidget);
            // Only the "off" icons start inactive, so sound and music first show as enabled.
            s.soundDisabled = Icon("SoundOff", settingsWidget, false);
            s.musicEnabled = Icon("MusicOn", settingsWidget);
            s.musicDisabled = Icon("MusicOff", settingsWidget, false);
            Label<LocalizedUILabel>("SoundLabel", settingsWidget, "[Sound]");
            Label<LocalizedUILabel>("MusicLabel", settingsWidget, "[Music]");
            s.soundSlider = Obj("SoundSlider", settingsWidget).Add<UISlider>(u => { u.target = s; u.method = "OnSoundSlider_ValueChange"; });
            s.musicSlider = Obj("MusicSlider", settingsWidget).Add<UISlider>(u => { u.target = s; u.method = "OnMusicSlider_ValueChange"; });
            Button("Back", settingsWidget, "Back", menu, "OnBackButton_Click");
        });
        Loading(ui);
    }
}

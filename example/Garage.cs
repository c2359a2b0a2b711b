/*
 * Builds the garage scene: the shared prefabs and services, the loading screens, and an NShop
 * wired to a hidden tank list and a side panel with title, gold and Back. For each tank model it
 * adds a list button that passes the model's name to SetCurrentTankData, and a hidden data widget
 * with a price label and an Unlock button. The widgets fill tankDataWidgets in the same order as
 * Prefabs.Models, and each model's name doubles as the item id that MenuScene.Price looks up.
 */
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>
/// The "Garage" scene: NShop with the tank list, each tank's data widget with its unlock button, and
/// the preview models of the tanks.
/// </summary>
public static class GarageScene
{
    public static void Build()
    {
        Prefabs.Create();
        MenuScene.Services();
        GameObject ui = Obj("UI");
        MenuScene.Loading(ui);
        GameObject list = Obj("TankList", ui, false);
        GameObject side = Obj("GarageSide", ui);
        NShop shop = Obj("Garage", ui).Add<NShop>(n =>
        {
            n.tanksPrefabs = Prefabs.Models;
            n.itemsListWidget = list;
            n.leftSideWidget = side;
        });
        Label<LocalizedUILabel>("GarageTitle", side, "[Garage]");
        Obj("Gold", side).Add<CurrencyUpdate>(c => c.goldLabel = Label("GoldLabel", side, ""));
        Button("Back", side, "Back", shop, "OnBackButton_Click");
        shop.tankDataWidgets = Prefabs.Models.Select(model =>
        {
            string id = model.name;
            Button(id, list, null, shop, "SetCurrentTankData", id);
            GameObject data = Obj(id + "Data", ui, false);
            Label("PriceLabel", data, MenuScene.Price(id).ToString());
            Button("Unlock", data, "Unlock", shop, "Unlock", id, MenuScene.Price(id));
            return data;
        }).ToArray();
    }
}

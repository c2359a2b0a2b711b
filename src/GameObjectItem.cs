/*
 * A shop item that also references a prefab.
 */
using UnityEngine;

public class GameObjectItem:ShopItem
{
    public GameObject prefab;
}

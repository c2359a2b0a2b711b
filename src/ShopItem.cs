/*
 * A buyable entry whose status is derived from Player's saved flags and gold. Start grants free
 * items, Purchase spends gold and records ownership, and each check recomputes the status, whose
 * setter notifies listeners. Since power-up ownership depends on the selected tank, items recheck
 * themselves when Player switches tanks.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
    public enum Status
    {
        Purchased,
        Available,
        Locked
    }

    Status itemStatus;
    public delegate void statusChanged(Status status);
    public event statusChanged OnStatusChanged;

    /// <summary>
    /// The setter raises OnStatusChanged on every assignment, even when the value is unchanged.
    /// </summary>
    public Status ItemStatus
    {
        set
        {
            itemStatus = value;
            if (OnStatusChanged!=null)
            {
                OnStatusChanged(itemStatus);
            }
        }

        get
        {
            return itemStatus;
        }
    }

    public string id;
    public int price;

    public int reqLevel;

    /// <summary>
    /// Player's event is static, so OnDestroy must remove this handler to keep destroyed items from
    /// being called.
    /// </summary>
    void Awake()
    {
        Player.OnSelectedTankChanged += Player_OnSelectedTankChanged;
    }

    void Start()
    {
        bool status = Player.GetItemStatusFromId(id);

        // A free item not yet owned is bought for 0 gold, which succeeds, saves its flag and skips
        // analytics.
        if (price == 0 && !status)
        {
            Purchase();
        }
        else
        {
            CheckStatus();
        }
    }

    void Player_OnSelectedTankChanged()
    {
        CheckStatus();
    }


    void CheckStatus()
    {
        bool status = Player.GetItemStatusFromId(id);

        if (status)
        {
            ItemStatus = Status.Purchased;
        }
        else if (reqLevel > 0)
        {
            // With a level requirement, the item is Available only when the stats lookup for that
            // level returns a positive value.
            if (LevelStats.GetLevelStats(1, reqLevel, LevelStats.LevelType.Campaign) > 0)
            {
                ItemStatus = Status.Available;
            }
            else
            {
                ItemStatus = Status.Locked;
            }
        }
        else
        {
            ItemStatus = Status.Available;
        }
    }

    public void Purchase()
    {
        // When gold is short nothing is saved, and the check below leaves the status as it was.
        if (Player.SpendGold(price))
        {
            if (price > 0)
            {
                SendEvent(id);
            }
            PlayerPrefsPlus.SetBool(id, true);
        }

        CheckStatus();
    }

    void OnDestroy()
    {
        Player.OnSelectedTankChanged -= Player_OnSelectedTankChanged;
    }


    void SendEvent(string eventAction)
    {
        if (Analytics.Instance)
        {
            Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
            Analytics.gua.addEventCategory("Purchase");
            Analytics.gua.addEventAction(eventAction);
            Analytics.gua.addScreenName(Application.loadedLevelName);
            Analytics.gua.addEventLabel(Player.SelectedTankId);
            Analytics.gua.addEventValue(price);

            Analytics.gua.sendHit();
        }
    }
}

/*
 * Keeps the player's persistent progress in static state (gold, the selected tank and owned
 * items), all saved through PlayerPrefsPlus. One Player object survives scene loads. Its Awake
 * loads and migrates saved values and fills the tank list, and the static getters and purchase
 * checks depend on that having run. Gold changes and tank selection raise static events for
 * listeners to refresh from. Upgrade checks combine a bought flag with the upgrade built into the
 * currently selected tank.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class Player:MonoBehaviour
{
    public delegate void GoldChanged();
    /// <summary>
    /// Raised after every accepted gold change and once at the end of Awake, so listeners can
    /// reread Gold.
    /// </summary>
    public static event GoldChanged OnGoldChanged;

    public delegate void SelectedTankChanged();
    public static event SelectedTankChanged OnSelectedTankChanged;

    static Player instance;

    /// <summary>
    /// The getter falls back to searching the scene when no instance has registered yet, and yields
    /// null if there is none.
    /// </summary>
    public static Player Instance
    {
        set
        {
            instance = value;
        }

        get
        {
            if (instance==null)
            {
                instance = FindObjectOfType<Player>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Static, so the balance outlives any Player object and is shared by every caller. It is
    /// written to the Gold key on each change.
    /// </summary>
    static int gold;

    public static int Gold
    {
        get
        {
            return gold;
        }
    }

    /// <summary>
    /// Negative amounts are rejected with an error and change nothing. Zero still saves and raises
    /// OnGoldChanged.
    /// </summary>
    public static void MakeGold(int value)
    {
        if (value>=0)
        {
            gold += value;
            PlayerPrefsPlus.SetInt("Gold", gold);
            if (OnGoldChanged != null)
            {
                OnGoldChanged();
            }
        }
        else
        {
            Debug.LogError("Value can't be negative");
        }
    }

    /// <summary>
    /// Returns false without changes when the amount is negative or above the balance. Spending
    /// exactly the balance leaves 0, and a price of 0 succeeds, which ShopItem relies on to grant
    /// free items.
    /// </summary>
    public static bool SpendGold(int value)
    {
        if (value<0)
        {
            Debug.LogError("Value can't be negative");
            return false;
        }
        else if (gold-value<0)
        {
            Debug.LogError("Value can't be more than gold");
            return false;
        }
        else
        {
            gold -= value;
            PlayerPrefsPlus.SetInt("Gold", gold);
            if (OnGoldChanged != null)
            {
                OnGoldChanged();
            }
            return true;
        }
        
    }

    static GameObject selectedTankPrefab;

    public static GameObject SelectedTankPrefab
    {
        get
        {
            return selectedTankPrefab;
        }
    }

    static string selectedTankId;

    public static string SelectedTankId
    {
        get
        {
            return selectedTankId;
        }
    }

    public string currentVersion;

    /// <summary>
    /// Static copy of tanks that SetSelectedTank searches by prefab name.
    /// </summary>
    static GameObject[] tankPrefabs;
    public GameObject[] tanks;

    //for purchases
    static List<string> selectedItems = new List<string>();

    public static bool remove_ads
    {
        get
        {
            return PlayerPrefsPlus.GetBool("remove_ads");
        }
    }

    /// <summary>
    /// True if the upgrade was bought or the selected tank has it built in. selectedTankPrefab must
    /// already be set by Awake or SetSelectedTank; the other PU_ properties follow the same rule.
    /// </summary>
    public static bool PU_Health
    {
        get
        {
            return PlayerPrefsPlus.GetBool("PU_Health") || selectedTankPrefab.GetComponent<TankPlayer>().PU_Health;
        }
    }

    public static bool PU_Speed
    {
        get
        {
            return PlayerPrefsPlus.GetBool("PU_Speed") || selectedTankPrefab.GetComponent<TankPlayer>().PU_Speed;
        }
    }

    public static bool PU_Fire
    {
        get
        {
            return PlayerPrefsPlus.GetBool("PU_Fire") || selectedTankPrefab.GetComponent<TankPlayer>().PU_Fire;
        }
    }

    public static bool PU_Reflection
    {
        get
        {
            return PlayerPrefsPlus.GetBool("PU_Reflection") || selectedTankPrefab.GetComponent<TankPlayer>().PU_Reflection;
        }
    }

    public static bool PU_BouncyBullets
    {
        get
        {
            return PlayerPrefsPlus.GetBool("PU_BouncyBullets") || selectedTankPrefab.GetComponent<TankPlayer>().PU_BouncyBullets;
        }
    }

    public static bool PU_HeavyBullets
    {
        get
        {
            return PlayerPrefsPlus.GetBool("PU_HeavyBullets") || selectedTankPrefab.GetComponent<TankPlayer>().PU_HeavyBullets;
        }
    }

    public static bool PU_ClusterBullets
    {
        get
        {
            return PlayerPrefsPlus.GetBool("PU_ClusterBullets") || selectedTankPrefab.GetComponent<TankPlayer>().PU_ClusterBullets;
        }
    }

    public static bool PU_SniperBullets 
    {
        get
        {
            return PlayerPrefsPlus.GetBool("PU_SniperBullets") || selectedTankPrefab.GetComponent<TankPlayer>().PU_SniperBullets;
        } 
    }

    /// <summary>
    /// Defaults to 0 when nothing is saved.
    /// </summary>
    public static int HandlingType
    {
        get
        {
            return PlayerPrefsPlus.GetInt("HandlingType",0);
        }
    }

    /// <summary>
    /// Clears bought flags only for upgrades the selected tank lacks. Flags for its built-in
    /// upgrades are left alone, and the getters report those upgrades as true either way.
    /// </summary>
    public static void RemovePU()
    {
        TankPlayer tp = selectedTankPrefab.GetComponent<TankPlayer>();

        //remove upgrades, if it's default tank upgrades
        if (!tp.PU_Health)
        {
            PlayerPrefsPlus.SetBool("PU_Health", false);
        }

        if (!tp.PU_Speed)
        {
            PlayerPrefsPlus.SetBool("PU_Speed", false);
        }

        if (!tp.PU_Fire)
        {
            PlayerPrefsPlus.SetBool("PU_Fire", false);
        }

        if (!tp.PU_Reflection)
        {
            PlayerPrefsPlus.SetBool("PU_Reflection", false);
        }

        if (!tp.PU_BouncyBullets)
        {
            PlayerPrefsPlus.SetBool("PU_BouncyBullets", false);
        }

        if (!tp.PU_HeavyBullets)
        {
            PlayerPrefsPlus.SetBool("PU_HeavyBullets", false);
        }

        if (!tp.PU_ClusterBullets)
        {
            PlayerPrefsPlus.SetBool("PU_ClusterBullets", false);
        }

        if (!tp.PU_SniperBullets)
        {
            PlayerPrefsPlus.SetBool("PU_SniperBullets", false);
        }
    }

    void Awake()
    {
        // The first Player, or this same one again, becomes the persistent instance; any later
        // duplicate destroys its whole GameObject.
        if (instance == null || instance == this)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            if (remove_ads)
            {
                AdsManager.Instance.DisableAds();
            }

            // Read before migration so the older tank_N ids can still be recognised below.
            string selectedTank = PlayerPrefsPlus.GetString("SelectedTank", tanks[0].name);
            gold = PlayerPrefsPlus.GetInt("Gold", 100);

            string prevVersion = PlayerPrefsPlus.GetString("Version", string.Empty);
            // Only saves stamped with version 0.2.7 are converted: old tank ownership keys become
            // named keys, an old selected id is renamed, and gold above 1000 is cut to 1000. Any
            // other stored version, including none at all, passes through untouched.
            switch (prevVersion)
            {
                case "0.2.7":
                
                    bool ownTank1 = PlayerPrefsPlus.GetBool("tank_1", false);
                    bool ownTank2 = PlayerPrefsPlus.GetBool("tank_2", false);
                    bool ownTank3 = PlayerPrefsPlus.GetBool("tank_3", false);
                    bool ownTank4 = PlayerPrefsPlus.GetBool("tank_4", false);

                    if (ownTank1)
                    {
                        PlayerPrefsPlus.SetBool("BattleTank", true);
                    }

                    if (ownTank2)
                    {
                        PlayerPrefsPlus.SetBool("ScoutTank", true);
                    }

                    if (ownTank3)
                    {
                        PlayerPrefsPlus.SetBool("HeavyTank", true);
                    }

                    if (ownTank4)
                    {
                        PlayerPrefsPlus.SetBool("Devastator", true);
                    }

                    if (selectedTank == "tank_1")
                    {
                        PlayerPrefsPlus.SetString("SelectedTank", "BattleTank");
                    }

                    if (selectedTank == "tank_2")
                    {
                        PlayerPrefsPlus.SetString("SelectedTank", "ScoutTank");
                    }

                    if (selectedTank == "tank_3")
                    {
                        PlayerPrefsPlus.SetString("SelectedTank", "HeavyTank");
                    }

                    if (selectedTank == "tank_4")
                    {
                        PlayerPrefsPlus.SetString("SelectedTank", "Devastator");
                    }

                    if (gold>1000)
                    {
                        gold = 1000;
                    }
                    PlayerPrefsPlus.SetInt("Gold", gold);
                    break;
                default:
                    break;
            }

            // Stamping the current version right after migration keeps the conversion from running
            // again on the next launch.
            PlayerPrefsPlus.SetString("Version", currentVersion);

            // The static fields survive scene loads, so the tank list and selection are built only
            // when one of them is still missing.
            if (selectedTankId == null || selectedTankPrefab == null || tankPrefabs == null)
            {
                tankPrefabs = new GameObject[tanks.Length];
                for (int i = 0; i < tanks.Length; i++)
                {
                    tankPrefabs[i] = tanks[i];
                }

                // Read again because the migration above may have just renamed the stored
                // selection; the first tank is the default.
                string selectedTankName = PlayerPrefsPlus.GetString("SelectedTank", tanks[0].name);
                SetSelectedTank(selectedTankName);
            }

            if (OnGoldChanged != null)
            {
                OnGoldChanged();
            }

        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Computes the streak for the next claim from the stored last-claim date, without saving
    /// anything. If the last claim was yesterday, lastDate plus one day equals today and the stored
    /// streak grows by one. If it was two or more days ago, the streak restarts at 1. If it was
    /// today, or the stored date is later, the result is 0. With nothing stored, the defaults give
    /// a date far in the past, so the first claim is 1.
    /// </summary>
    public static int dailyBonus
    {
        get
        {
            int bonus = PlayerPrefsPlus.GetInt("Bonus", 1);
            int lastDay = PlayerPrefsPlus.GetInt("Day", 1);
            int lastMonth = PlayerPrefsPlus.GetInt("Month", 1);
            int lastYear = PlayerPrefsPlus.GetInt("Year", 1);

            DateTime lastDate = new DateTime(lastYear, lastMonth, lastDay);
            lastDate = lastDate.AddDays(1);

            int comparison = DateTime.Compare(lastDate, DateTime.Now.Date);

            if (comparison<0)
            {
                bonus = 1;
            }
            else if (comparison == 0)
            {
                bonus++;
            }
            else
            {
                bonus = 0;
            }

            return bonus;
        }
    }

    /// <summary>
    /// Saves the uncapped streak and today's date, then pays 20 gold per streak day, capped at 5
    /// days. A streak of 3 gives 60 and a streak of 7 gives 100. A repeat claim on the same day
    /// gives 0 gold but still raises OnGoldChanged.
    /// </summary>
    public static void GetDailyBonus()
    {
        int bonus = dailyBonus;

        PlayerPrefsPlus.SetInt("Bonus", bonus);

        System.DateTime now = System.DateTime.Now;
        PlayerPrefsPlus.SetInt("Day", now.Day);
        PlayerPrefsPlus.SetInt("Month", now.Month);
        PlayerPrefsPlus.SetInt("Year", now.Year);

        if (bonus > 5)
        {
            bonus = 5;
        }
        Player.MakeGold(bonus * 20);
    }

    public int levelsCount
    {
        get;
        set;
    }

    /// <summary>
    /// Searches the list by prefab name. An unknown id changes nothing, saves nothing and raises no
    /// event; tankPrefabs must already be filled by Awake.
    /// </summary>
    public static void SetSelectedTank(string id)
    {
        for (int i = 0; i < tankPrefabs.Length; i++)
        {
            if (tankPrefabs[i].name == id)
            {
                selectedTankPrefab = tankPrefabs[i];
                selectedTankId = id;
                PlayerPrefsPlus.SetString("SelectedTank", id);

                if (OnSelectedTankChanged != null)
                {
                    OnSelectedTankChanged();
                }

                break;
            }
        }
    }

    /// <summary>
    /// Power-up ids go through the combined bought-or-built-in checks; any other id, such as a tank
    /// name, is read as a plain saved flag.
    /// </summary>
    public static bool GetItemStatusFromId(string id)
    {
        bool status = false;

        switch (id)
        {
            case "PU_Health":
                status = PU_Health;
                break;
            case "PU_Speed":
                status = PU_Speed;
                break;
            case "PU_Fire":
                status = PU_Fire;
                break;
            case "PU_Reflection":
                status = PU_Reflection;
                break;
            case "PU_BouncyBullets":
                status = PU_BouncyBullets;
                break;
            case "PU_HeavyBullets":
                status = PU_HeavyBullets;
                break;
            case "PU_ClusterBullets":
                status = PU_ClusterBullets;
                break;
            case "PU_SniperBullets":
                status = PU_SniperBullets;
                break;
            case "remove_ads":
                status = remove_ads;
                break;
            default:
                status = PlayerPrefsPlus.GetBool(id);
                break;
        }

        return status;
    }

}

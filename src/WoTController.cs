/*
 * Runs a standard level. Spawned AI tanks are tracked in a list, and the level is won when that
 * list empties while the game menu is still in the Game state. Kills can drop health or gold, and
 * collected gold sets the end-of-level pay. A win or the player's death shows the results, pays
 * gold and saves stars.
 */
using UnityEngine;
using System.Collections.Generic;

public class WoTController : CTController
{
    private List<TankAI> enemies;
    private int killsGold;
    public Stat[] diamondsStats;
    public Stat[] goldStats;

    public GameObject healthDropPrefab;
    public GameObject goldDropPrefab;

    protected override void Awake()
    {
        base.Awake();
        if (Instance == this)
        {
            enemies = new List<TankAI>();
            OnCombinersReady += WoTController_OnCombinersReady;
        }
    }

    private void WoTController_OnCombinersReady()
    {
        nGameMenu.ShowLevelWidget("Level " + level);
    }

    private void CheckWin()
    {
        // The Game-state check lets the win and its payout happen once.
        if (enemies.Count == 0 && nGameMenu.State == NGameMenu.NGameMenuState.Game)
        {
            nGameMenu.Won();
            SetStats();
            this.enabled = false;
        }
    }

    private void SetStats()
    {
        int accuracy = Mathf.Clamp(totalShots > 0 ? (int)((float)hitShots / (float)totalShots * 100) : 0, 0, 100);
        int health = Mathf.Clamp((int)(player.hpCur / player.hpMax * 100f), 0, 100);
        bool noDamage = health >= 100;
        bool won = nGameMenu.State == NGameMenu.NGameMenuState.Win;
        bool highAccuracy = accuracy >= 75;
        highAccuracy = highAccuracy && won;
        if (!won)
            killsGold = 0;
        int healthBonus = noDamage ? killsGold * 2 : 0;
        int accuracyBonus = highAccuracy ? killsGold * 3 : 0;
        // The 10 gold is added after the bonuses, so it is never doubled or tripled, and a loss
        // still pays it. A win at full health with 20 collected gold pays 30 + 40 plus any
        // accuracy bonus, and the first gold line shows 30.
        killsGold += 10;
        diamondsStats[0].SetStat(kills.ToString(), won);
        diamondsStats[1].SetStat(health.ToString(), noDamage);
        diamondsStats[2].SetStat(accuracy.ToString(), highAccuracy);
        goldStats[0].SetStat(killsGold.ToString(), true);
        goldStats[1].SetStat(healthBonus.ToString(), true);
        goldStats[2].SetStat(accuracyBonus.ToString(), true);

        int stars = 0;
        if (highAccuracy) stars++;
        if (noDamage) stars++;
        if (won) stars++;
        Player.MakeGold(killsGold + healthBonus + accuracyBonus);
        LevelStats.SetLevelStats(world, level, levelType, stars);
    }

    public override void AISpawned(TankAI ai)
    {
        base.AISpawned(ai);
        enemies.Add(ai);
    }

    public override void AIKilled(TankAI ai)
    {
        base.AIKilled(ai);
        // Removing a tank not in the list changes nothing, so a repeated kill report does not
        // change the count.
        enemies.Remove(ai);
        CheckWin();

        if (nGameMenu.State == NGameMenu.NGameMenuState.Game)
        {
            // Above 0.9 (about 10%) a health drop worth 1, above 0.6 (about 30%) a gold drop worth
            // the tank's gold, otherwise nothing.
            float r = Random.Range(0f, 1f);
            if (r > 0.9f)
            {
                Vector3 position = ai.transform.position;
                position.y = 0.5f;
                GameObject drop = (GameObject)Instantiate(healthDropPrefab, position, goldDropPrefab.transform.rotation);
                drop.GetComponent<DropController>().value = 1;
            }
            else if (r > 0.6f)
            {
                Vector3 position = ai.transform.position;
                position.y = 0.5f;
                GameObject drop = (GameObject)Instantiate(goldDropPrefab, position, goldDropPrefab.transform.rotation);
                drop.GetComponent<DropController>().value = ai.gold;
            }
        }
    }

    public override void PlayerKilled()
    {
        // Once the level has left the Game state, a later death neither pays nor saves stats
        // again.
        if (nGameMenu.State != NGameMenu.NGameMenuState.Game)
            return;
        base.PlayerKilled();
        SetStats();
    }

    public override void CatchDrop(DropController.DropType dropType, int value)
    {
        base.CatchDrop(dropType, value);

        switch (dropType)
        {
            case DropController.DropType.Gold:
                // Collected gold builds killsGold, the base of the end-of-level pay.
                killsGold += value;
                break;

            case DropController.DropType.Health:
                player.hpCur += value;
                break;
        } 
    }
}

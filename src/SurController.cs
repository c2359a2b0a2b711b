/*
 * Runs a survival level as ten waves of enemy tanks. Each AI is filed, as it is spawned, into the
 * wave named by its parent object. When the combiners are ready, every wave member is deactivated
 * and the first wave starts. Each wave starts by instantiating SpawnTankPrefab at every member's
 * position and handing it that member. Kills remove tanks from the current wave and may leave a
 * drop. An empty last wave wins the level, pays gold and saves stars.
 */
using UnityEngine;
using System.Collections.Generic;

public class SurController : CTController
{
    private List<List<GameObject>> waves;
    private int currentWave = -1;
    public Stat[] diamondsStats;
    public Stat[] goldStats;

    public GameObject SpawnTankPrefab;

    public GameObject healthDropPrefab;
    public GameObject goldDropPrefab;

    private int killsGold;

    protected override void Awake()
    {
        base.Awake();
        if (Instance == this)
        {
            OnCombinersReady += SurController_OnCombinersReady;
            waves = new List<List<GameObject>>();
            // Ten lists, so parent names 1 to 10 map to indices 0 to 9.
            for (int i = 0; i < 10; ++i)
            {
                waves.Add(new List<GameObject>());
            }
        }
    }

    private void SurController_OnCombinersReady()
    {
        for (int i = 0; i < waves.Count; ++i)
        {
            for (int j = 0; j < waves[i].Count; ++j)
            {
                waves[i][j].SetActive(false);
            }
        }

        NextWave();
    }

    private void CheckWin()
    {
        // An empty current wave either ends the level, if it is the last, or starts the next.
        // NextWave calls CheckWin again, so empty waves are passed through in a row.
        if (waves[currentWave].Count == 0)
        {
            if (currentWave + 1 >= waves.Count)
            {
                // Only a level still in play ends here, so the reward is paid once.
                if (nGameMenu.State == NGameMenu.NGameMenuState.Game)
                {
                    nGameMenu.Won();
                    SetStats();
                    this.enabled = false;
                }
            }
            else
            {
                NextWave();
            }
        }
    }

    private void SetStats()
    {
        // Accuracy is a whole percent: 15 hits from 20 shots gives 75, which earns the accuracy
        // star only on a win. No shots at all gives 0.
        int accuracy = Mathf.Clamp(totalShots > 0 ? (int)((float)hitShots / (float)totalShots * 100) : 0, 0, 100);
        int health = Mathf.Clamp((int)(player.hpCur / player.hpMax * 100f), 0, 100);
        // Full health earns the no-damage star even on a loss.
        bool noDamage = health >= 100;
        bool won = nGameMenu.State == NGameMenu.NGameMenuState.Win;
        bool highAccuracy = accuracy >= 75;
        highAccuracy = highAccuracy && won;
        // A loss forfeits collected gold, so both bonuses are 0 as well. A win with 20 gold, full
        // health and 80% accuracy pays 20 + 40 + 60 = 120 and gives three stars.
        if (!won)
            killsGold = 0;
        int healthBonus = noDamage ? killsGold * 2 : 0;
        int accuracyBonus = highAccuracy ? killsGold * 3 : 0;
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

    private void NextWave()
    {
        ++currentWave;
        nGameMenu.ShowLevelWidget("Wave " + (currentWave + 1));

        for (int i = 0; i < waves[currentWave].Count; ++i)
        {
            SpawnTank s = ((GameObject)Instantiate(SpawnTankPrefab, waves[currentWave][i].transform.position, Quaternion.identity)).GetComponent<SpawnTank>();
            s.Spawn(waves[currentWave][i]);
        }

        CheckWin();
    }

    public override void AISpawned(TankAI ai)
    {
        base.AISpawned(ai);

        // The AI's parent object name must be a wave number from 1 to 10. int.Parse throws on
        // anything that is not a number.
        int targetWaveId = int.Parse(ai.transform.parent.name);

        waves[targetWaveId-1].Add(ai.gameObject);
    }

    public override void AIKilled(TankAI ai)
    {
        base.AIKilled(ai);
        // Only the current wave is searched for the killed tank.
        waves[currentWave].Remove(ai.gameObject);
        CheckWin();

        if (nGameMenu.State == NGameMenu.NGameMenuState.Game)
        {
            // One roll picks the drop: above 0.95 (about 5%) a health drop worth 1, above 0.8
            // (about 15%) a gold drop worth the tank's gold, otherwise nothing.
            float r = Random.Range(0f, 1f);
            if (r > 0.95f)
            {
                Vector3 position = ai.transform.position;
                position.y = 0.5f;
                GameObject drop = (GameObject)Instantiate(healthDropPrefab, position, goldDropPrefab.transform.rotation);
                drop.GetComponent<DropController>().value = 1;
            }
            else if (r > 0.8f)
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

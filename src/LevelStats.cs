/*
 * Holds the best star count for each world and level, in campaign and survival play, loaded from
 * PlayerPrefsPlus when the class is first used. Keys take the form world_mode_level, with 1 for
 * campaign and 2 for survival, all one-based: world 1, campaign, level 3 is 1_1_3. SetLevelStats
 * keeps a new count only if it beats the stored one, and writes it to both the array and the
 * preference.
 */
using UnityEngine;

public class LevelStats
{
    public enum LevelType
    {
        Campaign,
        Survival
    }

    /// <summary>
    /// These counts size the arrays. World or level arguments below 1 or above them fall outside
    /// the arrays.
    /// </summary>
    private static int worldsCount = 1;
    private static int levelsCount = 50;
    private static int[,] campaignStats;
    private static int[,] survivalStats;

    static LevelStats()
    {
        campaignStats = new int[worldsCount, levelsCount];
        survivalStats = new int[worldsCount, levelsCount];

        // Copies the old "Level{i}" keys into the new campaign keys for world 1 when Level0 is
        // above zero, then sets Level0 to 0 so the copy runs only once.
        if (PlayerPrefsPlus.GetInt("Level0") > 0)
        {
            Debug.Log("here");
            for (int i = 0; i < levelsCount; ++i)
            {
                int level = PlayerPrefsPlus.GetInt("Level" + i.ToString(), 0);
                PlayerPrefsPlus.SetInt("1_1_" + (i + 1).ToString(), level);
            }
            PlayerPrefsPlus.SetInt("Level0", 0);
        }

        for (int i = 0; i < worldsCount; ++i)
        {
            for (int j = 0; j < levelsCount; ++j)
            {
                campaignStats[i, j] = PlayerPrefsPlus.GetInt((i + 1) + "_" + 1 + "_" + (j + 1), 0);
                survivalStats[i, j] = PlayerPrefsPlus.GetInt((i + 1) + "_" + 2 + "_" + (j + 1), 0);
            }
        }
    }

    /// <summary>
    /// Arguments are shifted down by one, so level 1 reads column 0. A level type with no case here
    /// returns 0.
    /// </summary>
    public static int GetLevelStats(int world, int level, LevelType levelType)
    {
        int stats = 0;
        switch (levelType)
        {
            case LevelType.Campaign:
                stats = campaignStats[world - 1, level - 1];
                break;

            case LevelType.Survival:
                stats = survivalStats[world - 1, level - 1];
                break;
        }
        return stats;
    }

    public static void SetLevelStats(int world, int level, LevelType levelType, int stars)
    {
        switch (levelType)
        {
            case LevelType.Campaign:
                // Equal or lower results are ignored, so replaying a 3-star level for 1 star keeps
                // 3.
                if (campaignStats[world - 1, level - 1] < stars)
                {
                    campaignStats[world - 1, level - 1] = stars;
                    PlayerPrefsPlus.SetInt(world + "_" + 1 + "_" + level, stars);
                }
                break;

            case LevelType.Survival:
                if (survivalStats[world - 1, level - 1] < stars)
                {
                    survivalStats[world - 1, level - 1] = stars;
                    PlayerPrefsPlus.SetInt(world + "_" + 2 + "_" + level, stars);
                }
                break;
        }
    }
}

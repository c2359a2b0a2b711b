/*
 * Sets up one level-select button from saved star counts. It shows as many star objects as the
 * level has stars. It dims and locks the button when neither this level nor the one before has any
 * stars. Clicks on an available button notify the main menu and select the level.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    public int level;
    public LevelSelect levelSelect;
    public GameObject[] stars;
    private bool available;

    private void Start()
    {
        int l = LevelStats.GetLevelStats(levelSelect.world, level, levelSelect.levelType);
        for (int i = 0; i < stars.Length; ++i)
        {
            if (i < l)
            {
                stars[i].SetActive(true);
            }
            else
            {
                stars[i].SetActive(false);
            }
        }

        if (level > 1)
        {
            // Level 1 is always open. Level 5 opens once level 4 has a star, or if level 5 already
            // has one.
            if (LevelStats.GetLevelStats(levelSelect.world, level - 1, levelSelect.levelType) == 0 && 
                LevelStats.GetLevelStats(levelSelect.world, level, levelSelect.levelType) == 0)
            {
                available = false;
                GetComponent<UIWidget>().alpha = 0.5f;
            }
            else
            {
                available = true;
            }
        }
        else
        {
            available = true;
        }
    }

    public void LevelButton_Click()
    {
        if (available)
        {
            NMainMenu.Instance.OnLevelButton_Click();
            levelSelect.SelectLevel(level);
        }
    }
}

/*
 * Fills one result line: the label shows the value after an optional prefix and a space, and
 * showStar shows or hides the star sprite.
 */
using UnityEngine;

public class Stat : MonoBehaviour
{
    public UILabel statLabel;
    public UISprite star;
    public string statPrefix;

    public void SetStat(string statValue, bool showStar)
    {
        // With prefix "Kills" and value 7, the label reads "Kills 7".
        if (!string.IsNullOrEmpty(statPrefix))
        {
            statLabel.text = statPrefix + " " + statValue;
        }
        else
        {
            statLabel.text = statValue;
        }
        star.gameObject.SetActive(showStar);
    }
}

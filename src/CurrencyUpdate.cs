/*
 * Keeps the gold label in step with Player.Gold. It fills the label on Start, refreshes it on each
 * OnGoldChanged event, and removes its handler from the static event when destroyed.
 */
using UnityEngine;

public class CurrencyUpdate : MonoBehaviour
{
    public UILabel goldLabel;
    public UILabel diamondsLabel;

    private void Start()
    {
        Player.OnGoldChanged += Player_OnGoldChanged;
        UpdateValues();
    }

    private void Player_OnGoldChanged()
    {
        UpdateValues();
    }

    private void UpdateValues()
    {
        goldLabel.text = Player.Gold.ToString();
    }

    private void OnDestroy()
    {
        Player.OnGoldChanged -= Player_OnGoldChanged;
    }
}

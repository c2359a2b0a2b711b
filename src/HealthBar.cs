/*
 * Shows one icon per point of the player's current health, checked against the healths list every
 * frame. When hpCur rises above the icon count, icons are added at the end. When it falls, surplus
 * icons are told to fade out and are removed from the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealthBar : MonoBehaviour
{
    public UIWidget anchor;
    public GameObject healthIconPrefab;
    private List<UIWidget> healths;
    private Tank player;

    private void Start()
    {
        healths = new List<UIWidget>();
        player = CTController.Instance.player;
    }

    private void Update()
    {
        if (player.hpCur > healths.Count)
        {
            CreateHealthIcons();
        }
        else
        {
            if (player.hpCur < healths.Count)
            {
                for (int i = (int)player.hpCur; i < healths.Count; ++i)
                {
                    HealthIcon h = healths[i].GetComponent<HealthIcon>();
                    h.HideAndDestroy();
                    healths.RemoveAt(i);
                }
            }
        }
    }

    private void CreateHealthIcons()
    {
        // Only indices past the current count are created, so existing icons stay as they are.
        for (int i = 0; i < player.hpCur; ++i)
        {
            if (i >= healths.Count)
            {
                CreateHealthIcon(i);
            }
        }
    }

    private void CreateHealthIcon(int i)
    {
        GameObject healthIcon = (GameObject)Instantiate(healthIconPrefab, Vector3.zero, Quaternion.identity);
        UIWidget healthWidget = healthIcon.GetComponent<UIWidget>();
        int anchorPosition = 0;
        // The right anchor offset steps 80 units per icon: -200 for the first icon, -280 for the
        // second, -360 for the third.
        int draggableAnchor = -200 - 80 * i;
        int draggableOffset = 365;
        int draggableOffsetY = -25;
        healthWidget.SetAnchor(anchor.gameObject, anchorPosition, draggableOffset, draggableAnchor, draggableOffsetY);

        healths.Add(healthWidget);
    }
}

/*
 * Fades a health icon once HideAndDestroy is called. Each frame its sprite alpha drops by
 * hideSpeed per second, and the object is destroyed when alpha reaches zero.
 */
using UnityEngine;

public class HealthIcon : MonoBehaviour
{
    public float hideSpeed;
    private bool hideAndDestroy;
    private UISprite sprite;

    private void Awake()
    {
        sprite = GetComponent<UISprite>();
    }

    public void HideAndDestroy()
    {
        hideAndDestroy = true;
    }

    private void Update()
    {
        if (hideAndDestroy)
        {
            Color c = sprite.color;
            sprite.color = new Color(c.r, c.g, c.b, c.a - hideSpeed * Time.deltaTime);
            if (sprite.color.a <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }
}

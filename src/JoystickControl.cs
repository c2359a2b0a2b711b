using UnityEngine;

/// <summary>
/// On-screen joystick: joyPosition is the offset of the touch held on it from its centre, -1..1 on
/// each axis, and zero when no finger is on it or it is disabled.
/// </summary>
public class JoystickControl : MonoBehaviour
{
    public Rect ControlRect;
    public Vector2 joyPosition;
    private int fingerId = -1;

    private void Update()
    {
        joyPosition = Vector2.zero;
        foreach (Touch t in Input.touches)
        {
            if (t.phase == TouchPhase.Began && ControlRect.Contains(t.position))
            {
                fingerId = t.fingerId;
            }

            if (t.fingerId == fingerId)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    fingerId = -1;
                }
                else
                {
                    Vector2 c = ControlRect.center;
                    joyPosition = new Vector2(Mathf.Clamp((t.position.x - c.x) / (ControlRect.width / 2), -1, 1),
                                              Mathf.Clamp((t.position.y - c.y) / (ControlRect.height / 2), -1, 1));
                }
            }
        }
    }

    private void OnDisable()
    {
        joyPosition = Vector2.zero;
        fingerId = -1;
    }
}

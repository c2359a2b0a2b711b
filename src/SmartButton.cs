using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Screen area that reports Down on the frame a touch inside ControlRect begins, with those
/// touches; Up otherwise and while disabled.
/// </summary>
public class SmartButton : MonoBehaviour
{
    public enum ButtonState
    {
        Up,
        Down
    }

    public Rect ControlRect;
    public ButtonState buttonState;
    private List<Touch> touches = new List<Touch>();

    private void Update()
    {
        touches.Clear();
        foreach (Touch t in Input.touches)
        {
            if (t.phase == TouchPhase.Began && ControlRect.Contains(t.position))
            {
                touches.Add(t);
            }
        }
        buttonState = touches.Count > 0 ? ButtonState.Down : ButtonState.Up;
    }

    private void OnDisable()
    {
        buttonState = ButtonState.Up;
    }

    public Touch GetTouch(int i)
    {
        return touches[i];
    }
}

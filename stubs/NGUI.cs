// Stand-in for NGUI, the interface add-on (UIWidget, UILabel, UISprite, UISlider, UIButton): a small
// working replacement written from what the game's scripts and the host call. Nothing is drawn.
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public GameObject anchorTarget;
    public int[] anchorOffsets;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        anchorTarget = go;
        anchorOffsets = new[] { left, bottom, right, top };
    }
}

public class UILabel : UIWidget
{
    public string text;

    protected virtual void Awake()
    {
    }
}

public class UISprite : UIWidget
{
}

/// <summary>
/// Calls a method by name on its target, as NGUI's event delegates do, with the arguments when the
/// method takes them.
/// </summary>
public class UIEventTarget : MonoBehaviour
{
    public MonoBehaviour target;
    public string method;
    public object[] arguments;

    protected void Notify()
    {
        if (!target)
            return;
        MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        m.Invoke(target, m.GetParameters().Length > 0 ? arguments : null);
    }
}

/// <summary>
/// Tells its target when its value changes.
/// </summary>
public class UISlider : UIEventTarget
{
    float current = 1f;

    public float value
    {
        get { return current; }
        set
        {
            value = Mathf.Clamp01(value);
            if (value == current)
                return;
            current = value;
            Notify();
        }
    }
}

/// <summary>
/// A click on a button that is active and enabled runs every handler on it, each one even when an
/// earlier one hid the button: the check is made once a click.
/// </summary>
public class UIButton : UIEventTarget
{
    public void Click()
    {
        if (!enabled || !gameObject.activeInHierarchy)
            return;
        foreach (UIButton handler in gameObject.GetComponents<UIButton>())
            handler.Notify();
    }
}

/*
 * Base for both menus: Update stores the scaled and unscaled frame times in deltaTime and
 * unscaledDeltaTime, and turns Escape into Back, or into DoubleBack on a quick second press.
 * SetActive toggles controls and logs missing ones.
 */
using UnityEngine;

public class NMenu : MonoBehaviour
{
    private float doubleBackTime = 0.3f;
    private float doubleBackTimer;
    private bool singleBack;
    private bool doubleBack;

    protected float deltaTime;
    protected float unscaledDeltaTime;

    protected virtual void Awake()
    {

    }

    protected virtual void Start()
    {

    }

    /// <summary>
    /// Subclasses must call base.Update so the time fields and the Escape handling run.
    /// </summary>
    protected virtual void Update()
    {
        deltaTime = Time.deltaTime;
        unscaledDeltaTime = Time.unscaledDeltaTime;
        CheckBack();
    }

    protected virtual void CheckBack()
    {
        // A second Escape within doubleBackTime (0.3 unscaled seconds, so it also works while
        // paused) skips Back and calls DoubleBack, which quits except on iPhone. The first press
        // has already run Back.
        if (singleBack)
        {
            if (doubleBackTimer > doubleBackTime)
            {
                singleBack = false;
                doubleBackTimer = 0f;
            }
            else
            {

                doubleBackTimer += unscaledDeltaTime;
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!singleBack)
            {
                singleBack = true;
                Back();
            }
            else
            {
                singleBack = false;
                doubleBackTimer = 0f;
                DoubleBack();
            }
        }
    }

    protected virtual void Back()
    {

    }

    protected virtual void DoubleBack()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer)
            Application.Quit();
    }

    protected virtual void SetActive(GameObject control, bool active)
    {
        if (control)
        {
            if (control.activeSelf != active)
                control.SetActive(active);
        }
        else
        {
            Debug.LogError("Control is null");
        }
    }
}

/*
 * Shows and hides one of several loading screen objects, reached through a lazily cached
 * singleton. screenId is static, so Show(false) reuses the screen picked last, even one picked by
 * another instance.
 */
using UnityEngine;

public class LoadingScreens : MonoBehaviour
{
    private static LoadingScreens instance;
    public static LoadingScreens Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LoadingScreens)) as LoadingScreens;
            }
            return instance;
        }
    }

    public GameObject[] loadingScreens;

    private static int screenId;

    private void Awake()
    {
        // A second copy removes only this component, not its GameObject.
        if (instance == null || instance == this)
            instance = this;
        else
            Destroy(this);
    }

    public void Show(bool selectNewScreen)
    {
        if (selectNewScreen)
            screenId = Random.Range(0, loadingScreens.Length);
        if (loadingScreens[screenId])
        {
            loadingScreens[screenId].SetActive(true);
        }
    }

    public void Hide()
    {
        foreach (GameObject screen in loadingScreens)
        {
            screen.SetActive(false);
        }
    }
}

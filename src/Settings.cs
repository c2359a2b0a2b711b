/*
 * Settings panel with sound and music sliders. Start loads the saved volumes into the sliders, and
 * each slider change swaps between an enabled and a disabled icon and saves the new volume; music
 * changes also go to the music player at once. Show and Hide toggle the panel.
 */
using UnityEngine;

public class Settings : MonoBehaviour {

    public static Settings Instance;

    public GameObject settingsWidget;
    public GameObject soundEnabled;
    public GameObject soundDisabled;
    public UISlider soundSlider;

    public GameObject musicEnabled;
    public GameObject musicDisabled;
    public UISlider musicSlider;

	// Use this for initialization
	void Awake () {
	    if(Instance == null || Instance == this)
        {
            Instance = this;
        }
        else
            Destroy(this);
	}

    void Start()
    {
        soundSlider.value = UserSettings.SoundVolume;
        musicSlider.value = UserSettings.MusicVolume;
    }

    public void OnSoundSlider_ValueChange()
    {
        // A volume of exactly 0 shows the disabled icon; any other value shows the enabled one.
        if(soundSlider.value == 0)
        {
            SetActive(soundDisabled, true);
            SetActive(soundEnabled, false);
        }
        else
        {
            SetActive(soundEnabled, true);
            SetActive(soundDisabled, false);
        }

        UserSettings.SetSoundVolume(soundSlider.value);
    }

    public void OnMusicSlider_ValueChange()
    {
        if (musicSlider.value == 0)
        {
            SetActive(musicDisabled, true);
            SetActive(musicEnabled, false);
        }
        else
        {
            SetActive(musicEnabled, true);
            SetActive(musicDisabled, false);
        }
        UserSettings.SetMusicVolume(musicSlider.value);
        MusicPlayer.Instance.VolumeToSettings();
    }

    public void Show()
    {
        SetActive(settingsWidget, true);
    }

    public void Hide()
    {
        SetActive(settingsWidget, false);
    }

    /// <summary>
    /// Null-checked, so unassigned icons or an unassigned panel are skipped.
    /// </summary>
    void SetActive(GameObject go, bool active)
    {
        if (go)
        {
            go.SetActive(active);
        }
    }
}

using UnityEngine;

/// <summary>
/// Sound and music volumes saved in prefs; a new player has both at 1, and a volume of 0 turns
/// that channel off.
/// </summary>
public static class UserSettings
{
    public static float SoundVolume
    {
        get
        {
            return PlayerPrefs.GetFloat("SoundVolume", 1f);
        }
    }

    public static float MusicVolume
    {
        get
        {
            return PlayerPrefs.GetFloat("MusicVolume", 1f);
        }
    }

    public static bool SoundEnabled
    {
        get
        {
            return SoundVolume > 0f;
        }
    }

    public static bool MusicEnabled
    {
        get
        {
            return MusicVolume > 0f;
        }
    }

    public static void SetSoundVolume(float volume)
    {
        PlayerPrefs.SetFloat("SoundVolume", volume);
    }

    public static void SetMusicVolume(float volume)
    {
        PlayerPrefs.SetFloat("MusicVolume", volume);
    }
}

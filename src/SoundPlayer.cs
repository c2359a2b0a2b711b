using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent sound player: created on first use and kept across scene loads; plays the clips of
/// the Sounds folder by name, only while sound is on, at the settings volume.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
    private static SoundPlayer instance;
    private AudioSource aSource;
    private Dictionary<string, AudioClip> clips;

    public static SoundPlayer Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject main = new GameObject("SoundPlayer");
                instance = main.AddComponent<SoundPlayer>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null || instance == this)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            aSource = GetComponent<AudioSource>();
            clips = new Dictionary<string, AudioClip>();
            foreach (Object o in Resources.LoadAll("Sounds"))
            {
                clips[o.name] = (AudioClip)o;
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void PlayClick()
    {
        Play("click");
    }

    public void Play(string name)
    {
        Play(name, 1f);
    }

    public void Play(string name, float volume)
    {
        AudioClip clip;
        if (UserSettings.SoundEnabled && clips.TryGetValue(name, out clip))
        {
            aSource.PlayOneShot(clip, volume * UserSettings.SoundVolume);
        }
    }
}

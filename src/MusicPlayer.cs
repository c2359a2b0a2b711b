/*
 * Keeps one background-music player alive across scenes and picks random clips from a menu, game
 * or general pool, depending on whether an NGameMenu currently exists. Instance creates the object
 * on first access, and Awake then loads every pool once and applies the stored volume. Update
 * stops a clip that belongs to the other context and restarts playback whenever the source falls
 * silent, unless Stop was called. It also restores the volume once a Stifle period has run out.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
    private static MusicPlayer instance;
    private AudioSource aSource;
    private List<AudioClip> all_List;
    private List<AudioClip> menu_List;
    private List<AudioClip> game_List;
    private float stifleTime;
    private float stifleTimer;
    private bool stifle;
    private bool stop;
    private bool menuTrack;
    private bool gameTrack;
    private int currentLevel;

    /// <summary>
    /// Пустой конструктор
    /// </summary>
    public MusicPlayer()
    {
    }

    /// <summary>
    /// Синглтон
    /// </summary>
    public static MusicPlayer Instance
    {
        get
        {
            // Adding the component runs Awake at once, which assigns instance, so the returned
            // value is set. RequireComponent makes AddComponent attach the AudioSource as well.
            if (instance == null)
            {
                GameObject main = new GameObject("MusicPlayer");
                instance = main.AddComponent<MusicPlayer>();
            }
            return MusicPlayer.instance;
        }
    }

    private bool InMenu
    {
        get
        {
            // Unity's overloaded == reports a destroyed NGameMenu as null, so leaving a level
            // scene switches the player back to menu mode.
            return (NGameMenu.Instance == null);
        }
    }

    private bool InGame
    {
        get
        {
            return (NGameMenu.Instance != null);
        }
    }

    private void Awake()
    {
        // A second player, such as one placed in a later scene, destroys its own GameObject, so
        // only the first one survives scene loads.
        if (instance == null || instance == this) 
		{
			instance = this;
			DontDestroyOnLoad(this.gameObject);
            LoadMusic();
            aSource = GetComponent<AudioSource>();
            VolumeToSettings();
		}
		else 
		{
			Destroy(this.gameObject);
		}
    }

    private void LoadMusic()
    {
        if (all_List == null)
        {
            all_List = new List<AudioClip>();
            var mus = Resources.LoadAll("Music");
            foreach (Object o in mus)
            {
                // The cast throws if any asset in these Resources folders is not an AudioClip.
                AudioClip m = (AudioClip) o;
                all_List.Add(m);
            }
        }


        if (menu_List == null)
        {
            menu_List = new List<AudioClip>();
            var mus = Resources.LoadAll("Music/Menu");
            foreach (Object o in mus)
            {
                AudioClip m = (AudioClip)o;
                menu_List.Add(m);
            }
        }

        if (game_List == null)
        {
            game_List = new List<AudioClip>();
            var mus = Resources.LoadAll("Music/Game");
            foreach (Object o in mus)
            {
                AudioClip m = (AudioClip)o;
                game_List.Add(m);
            }
        }
    }

    /// <summary>
    /// Запускает указанную аудиозапись
    /// </summary>
    /// <param name="clip"></param>
    private void PlayClip(AudioClip clip)
    {
        aSource.clip = clip;
        aSource.Play();
    }

    /// <summary>
    /// Запускает музыку
    /// </summary>
    public void Play()
    {
        stop = false;

        if (UserSettings.MusicEnabled)
            PlayRandomTrack();
    }

    public void Stop()
    {
        stop = true;
        aSource.Stop();
    }

    private void Update()
    {
        // Stopping here is picked up later in this same Update: the silent source makes
        // PlayRandomTrack choose from the list that matches the new context.
        if (InMenu)
        {
            if (gameTrack)
                aSource.Stop();
        }
        else
        {
            if (InGame)
            {
                if (menuTrack)
                    aSource.Stop();
            }
        }

        if (UserSettings.MusicEnabled && !stop)
        {
            if (!aSource.isPlaying)
                PlayRandomTrack();
        }

        if (stifle)
        {
            // stifleTimer advances with scaled time. Stifle(4f) under a time scale of 0.5 restores
            // the volume after about 8 real seconds, and a time scale of 0 holds the lowered
            // volume.
            if(stifleTimer >= stifleTime)
            {
                VolumeToSettings();
                stifleTimer = 0f;
                stifle = false;
            }
            else
            {
                stifleTimer += Time.deltaTime;
            }
        }
    }

    public void PlayRandomTrack()
    {
        List<AudioClip> list = null;
        // An empty context list falls back to all_List. With all three lists empty nothing plays
        // and the track flags keep their previous values. Random.Range with ints excludes the
        // upper bound, so every index is valid.
        if (InMenu && menu_List.Count > 0)
        {
            list = menu_List;
            menuTrack = true;
            gameTrack = false;
        }
        else if(InGame && game_List.Count > 0)
        {
            list = game_List;
            menuTrack = false;
            gameTrack = true;
        }
        else if (all_List.Count > 0)
        {
            list = all_List;
            menuTrack = false;
            gameTrack = false;
        }

        if (list != null)
        {
            int id = Random.Range(0, list.Count);
            PlayClip(list[id]);
        }
    }

    /// <summary>
    /// Изменяет громкость исходя из настроек
    /// </summary>
    public void VolumeToSettings()
    {
        aSource.volume = UserSettings.MusicVolume;
    }

    /// <summary>
    /// Значительно понижает громкость
    /// </summary>
    /// <param name="time"></param>
    public void Stifle(float time)
    {
        // Only lowers the volume, never raises it. A repeat call while already stifled replaces
        // the duration but does not reset the running timer.
        if (aSource.volume > 0.2f)
            aSource.volume = 0.2f;
        this.stifleTime = time;
        this.stifle = true;
    }

    private void OnLevelWasLoaded()
    {
        if (instance == this)
        {
            // Music restarts only when the scene index changes, so reloading the same scene keeps
            // the current track.
            if (currentLevel != Application.loadedLevel)
                Play();
            currentLevel = Application.loadedLevel;
        }
    }
}

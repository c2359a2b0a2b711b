/*
 * Drives the game from text. Start registers each scene builder with Engine under its scene name
 * and loads the menu, and Main passes each line of standard input to Execute until Engine.quit is
 * set or input ends. Execute splits a line into words, and the first word chooses an engine
 * action: running frames, clicking, sliding, pressing a key, touching, loading a scene, setting
 * the frame rate or seed, printing state, or quitting. Show prints state from the singleton
 * instances and the active objects.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host: plays the engine's part for the game's scripts. It registers the scenes, loads the
/// menu, then reads commands from standard input, one a line, until quit or the end of input.
/// </summary>
public static class Host
{
    public static void Start()
    {
        // The invariant culture keeps parsing and printing of numbers with "." whatever the
        // machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.AddScene("Menu", MenuScene.Build);
        for (int mode = 1; mode <= 2; mode++)
            for (int level = 1; level <= (mode == 1 ? 50 : 10); level++)
            {
                // A for loop shares one variable across its iterations, so without these copies
                // every lambda would build with the values left after the loops end; level 7 in
                // mode 1 becomes scene "1_1_007".
                int m = mode, l = level;
                Engine.AddScene("1_" + m + "_" + l.ToString("000"), () => LevelScene.Build(m, l));
            }
        Engine.AddScene("Garage", GarageScene.Build);
        Engine.Load(0);
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static GameObject[] Active<T>() where T : Component
    {
        // Only objects active in the hierarchy that carry a T component are returned, in
        // Engine.Objects order.
        return Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<T>()).ToArray();
    }

    public static void Execute(string line)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        switch (w[0])
        {
            case "frames":
                // Up to the given number of frames run, stopping early once a frame sets
                // Engine.quit.
                for (int i = 0; i < int.Parse(w[1]) && !Engine.quit; i++)
                    Engine.Frame();
                break;
            case "click":
                // "banner" is checked before the button lookup, so it clicks the ad banner instead
                // of a button of that name.
                if (w[1] == "banner")
                {
                    AndroidAdMobController.instance.ClickBanner();
                    break;
                }
                // The first active button with the name is clicked, so of the shop's two "OK"
                // buttons only the first active one is reached.
                GameObject button = Active<UIButton>().FirstOrDefault(b => b.name == w[1]);
                if (button == null)
                    Console.WriteLine("Error: no active button " + w[1]);
                else
                    button.GetComponent<UIButton>().Click();
                break;
            case "slide":
                GameObject slider = Active<UISlider>().FirstOrDefault(b => b.name == w[1]);
                if (slider == null)
                    Console.WriteLine("Error: no active slider " + w[1]);
                else
                    slider.GetComponent<UISlider>().value = Number(w[2]);
                break;
            case "key":
                // Any words after "key" are ignored; it presses Escape.
                Engine.PressKey(KeyCode.Escape);
                break;
            case "touch":
            case "tap":
                // touch and tap share one call, and the last argument is true only for tap.
                Engine.Touch(Number(w[1]), Number(w[2]), w[0] == "tap");
                break;
            case "release":
                Engine.Release();
                break;
            case "load":
                Application.LoadLevel(w[1]);
                Engine.Frame();
                break;
            case "fps":
                // "fps 30" sets a frame length of 1/30, about 0.0333.
                Engine.frameLength = 1f / Number(w[1]);
                break;
            case "seed":
                UnityEngine.Random.seed = int.Parse(w[1]);
                break;
            case "show":
                Show();
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("Error: unknown command " + w[0]);
                break;
        }
    }

    static void Show()
    {
        Console.WriteLine("scene: " + Application.loadedLevelName);
        if (NMainMenu.Instance)
            Console.WriteLine("menu: " + NMainMenu.Instance.State + "; shop: " + Shop.Instance.State);
        if (NGameMenu.Instance)
            Console.WriteLine("game: " + NGameMenu.Instance.State + "; shop: " + Shop.Instance.State + "; time scale: " + Time.timeScale);
        CTController c = CTController.Instance;
        if (c)
        {
            // The facing angle is rounded and then taken modulo 360, so 359.6 prints as 0.
            Console.WriteLine("player: " + (c.player ? "hp " + c.player.hpCur + "/" + c.player.hpMax + " at " + c.player.transform.position + " facing " + Math.Round(c.player.transform.eulerAngles.y) % 360 : "dead"));
            TankAI[] enemies = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<TankAI>()).Where(t => t).ToArray();
            Console.WriteLine("enemies: " + enemies.Length + "; kills: " + c.kills + "/" + c.totalEnemies + "; shots: " + c.totalShots + "; hits: " + c.hitShots);
            foreach (TankAI e in enemies)
            {
                // Screen coordinates are truncated to whole numbers, the form that touch and tap
                // accept as x and y.
                Vector3 s = c.gameCamera.WorldToScreenPoint(e.transform.position);
                Console.WriteLine("enemy hp " + e.hpCur + " at " + e.transform.position + " screen " + (int)s.x + " " + (int)s.y);
            }
            foreach (GameObject o in Active<DropController>())
                Console.WriteLine("drop " + o.name + " at " + o.transform.position + (o.GetComponent<DropController>().renderers.Any(r => r.enabled) ? " shown" : " hidden"));
            foreach (GameObject o in Active<Light>())
                Console.WriteLine("light " + o.name + (o.light.enabled ? " on" : " off") + " intensity " + o.light.intensity.ToString("0.##"));
        }
        if (NShop.Instance)
            foreach (GameObject tank in NShop.Instance.tanksPrefabs)
                Console.WriteLine("tank " + tank.name + (NShop.Instance.GetItemStatus(tank.name) ? ": owned" : ": locked"));
        // Previews are found among all objects, including inactive ones, unlike the Active
        // lookups.
        foreach (TankRenderer preview in Engine.Objects.Select(o => o.GetComponent<TankRenderer>()).Where(r => r))
        {
            Renderer[] parts = preview.GetComponentsInChildren<Renderer>();
            Console.WriteLine("preview: " + preview.name + " " + parts.Count(r => r.enabled) + "/" + parts.Length + " parts shown");
        }
        Console.WriteLine("gold: " + Player.Gold + "; tank: " + Player.SelectedTankId);
        foreach (GameObject o in Active<UILabel>())
            Console.WriteLine("label " + o.name + ": " + o.GetComponent<UILabel>().text);
        Console.WriteLine("icons: " + string.Join(", ", Active<UISprite>().Select(o => o.name)));
        Console.WriteLine("buttons: " + string.Join(", ", Active<UIButton>().Select(Describe)));
        // The music player is found by name whether or not it is active, and its volume is printed
        // with up to two decimals.
        GameObject music = Engine.Objects.FirstOrDefault(o => o.name == "MusicPlayer");
        AudioSource a = music ? music.GetComponent<AudioSource>() : null;
        if (a)
            Console.WriteLine("music: " + (a.isPlaying ? a.clip.name : "quiet") + " at volume " + a.volume.ToString("0.##", CultureInfo.InvariantCulture));
    }

    /// <summary>A button's name, "(dim)" when dimmed, a star for each star shown on it.</summary>
    static string Describe(GameObject b)
    {
        UIWidget w = b.GetComponent<UIWidget>();
        int stars = b.GetComponentsInChildren<Transform>().Count(t => t.name == "Star");
        // An alpha below 1 adds "(dim)", and each "Star" child returned adds an asterisk, so a
        // dimmed level button with two such stars prints as "Level3(dim)**".
        return b.name + (w && w.alpha < 1 ? "(dim)" : "") + new string('*', stars);
    }

    public static void Main(string[] args)
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Execute(line);
    }
}

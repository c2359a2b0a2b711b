/*
 * Builds one level scene from a mode, where 1 is campaign and any other value survival, and a
 * level number. It sets up the prefabs, services and loading screens, an NGameMenu with its pause,
 * result and navigation buttons and six stat widgets, the joystick and shot button, a following
 * camera, and a controller of the mode's type that receives the stats, drops, player start and
 * input. The arena is a ground box with four stone walls and a cover wall, plus a MoveArea whose
 * corners bound the enemy region. Enemies are PrefabLoaders placed under the area in campaign or
 * under numbered wave objects in survival.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>
/// The level scenes "1_1_001".."1_1_050" (campaign) and "1_2_001".."1_2_010" (survival), from one
/// builder: an arena of walls with a move area for the enemies north of the player's start.
/// </summary>
public static class LevelScene
{
    public static readonly Rect JoystickRect = new Rect(20, 20, 160, 160);

    /// <summary>
    /// The stat object starts inactive and gets a child label named name + "Label" and a child star
    /// sprite, both stored in the Stat along with the prefix.
    /// </summary>
    static Stat Stat(GameObject parent, string name, string prefix)
    {
        GameObject go = Obj(name, parent, false);
        return go.Add<Stat>(s =>
        {
            s.statPrefix = prefix;
            s.statLabel = Label(name + "Label", go, "");
            s.star = Obj(name + "Star", go).Add<UISprite>();
        });
    }

    /// <summary>A wall between two end posts; ColliderMaker spans them with one collider.</summary>
    static GameObject Wall(GameObject parent, string name, Vector3 from, Vector3 to, Material material)
    {
        // Both posts sit at from and to in the wall's local space at height 0.5, so the caller's
        // At on the returned wall moves the whole wall; WallNorth's posts at x -15 and 15 end up
        // at z 15.
        GameObject wall = Obj(name, parent);
        foreach (Vector3 p in new[] { from, to })
        {
            GameObject post = Obj("Post", wall).At(p.x, 0.5f, p.z);
            post.Add<Renderer>(r => r.sharedMaterial = material);
            post.Add<BoxCollider>();
        }
        wall.Add<ColliderMaker>();
        return wall;
    }

    static GameObject Enemy(GameObject parent, float x, float z)
    {
        GameObject loader = Obj("EnemyLoader", parent).At(x, 0.5f, z);
        loader.Add<PrefabLoader>(p => p.prefab = Prefabs.Enemy);
        return loader;
    }

    public static void Build(int mode, int level)
    {
        Prefabs.Create();
        MenuScene.Services();
        GameObject ui = Obj("UI");
        MenuScene.Loading(ui);
        GameObject main = Obj("Main", ui);
        NGameMenu menu = Obj("GameMenu", ui).Add<NGameMenu>(m =>
        {
            m.mainWidget = main;
            m.winTimeScale = 0.5f;
            m.lostTimeScale = 0.5f;
            m.statsDelay = 0.3f;
            m.levelWidgetTime = 2;
            m.levelWidgetDis = 1;
        });
        MenuScene.Shop(ui, menu);
        menu.pauseButton = Button("Pause", main, null, menu, "OnPauseButton_Click");
        menu.pauseLabel = Label<LocalizedUILabel>("PauseLabel", main, "[Pause]").gameObject;
        menu.pauseResumeButton = Button("Resume", main, "Resume", menu, "OnResumeButton_Click");
        menu.playBackButton = Button("PlayBack", main, null, menu, "OnResumeButton_Click");
        menu.pauseMenuButton = Button("PauseMenu", main, "Menu", menu, "OnMenuButton_Click");
        menu.pauseRestartButton = Button("PauseRestart", main, "Restart", menu, "OnRestartButton_Click");
        menu.winLabel = Label<LocalizedUILabel>("WinLabel", main, "[Victory]").gameObject;
        menu.lossLabel = Label<LocalizedUILabel>("LossLabel", main, "[Defeat]").gameObject;
        menu.menuButton = Button("Menu", main, "Menu", menu, "OnMenuButton_Click");
        menu.restartButton = Button("Restart", main, "Restart", menu, "OnRestartButton_Click");
        menu.nextButton = Button("Next", main, "Next", menu, "OnNextButton_Click");
        GameObject levelWidget = Obj("LevelWidget", main, false);
        menu.levelWidget = levelWidget.Add<UIWidget>();
        menu.levelLabel = Label("LevelLabel", levelWidget, "");
        Stat[] diamonds = { Stat(main, "Kills", "Kills"), Stat(main, "Health", "Health"), Stat(main, "Accuracy", "Accuracy") };
        Stat[] gold = { Stat(main, "Gold", "Gold"), Stat(main, "HealthBonus", "Health bonus"), Stat(main, "AccuracyBonus", "Accuracy bonus") };
        // The order is the three diamond stats followed by the three gold stats, the same arrays
        // the controller receives below.
        menu.stats = diamonds.Concat(gold).Select(s => s.gameObject).ToArray();
        Obj("HealthBar", main).Add<HealthBar>(h => { h.anchor = Obj("HealthAnchor", main).Add<UIWidget>(); h.healthIconPrefab = Prefabs.HealthIcon; });
        JoystickControl joystick = Obj("Joystick", ui).Add<JoystickControl>(j => j.ControlRect = JoystickRect);
        SmartButton shotButton = Obj("ShotButton", ui).Add<SmartButton>();
        Obj("PUController").Add<PUController>();

        GameObject cameraObject = Obj("Camera").At(0, 20.5f, -20);
        cameraObject.Add<Camera>();
        cameraObject.Add<SmoothFollow>(f =>
        {
            f.Distance = 14;
            f.Height = 20;
            f.RotationDamping = 0;
            f.constXMin = f.constZMin = -100;
            f.constXMax = f.constZMax = 100;
        });
        GameObject controllerObject = Obj("Controller");
        CTController controller;
        // waves stays null in campaign; only the survival branch creates it, and only the survival
        // enemy loop uses it.
        GameObject waves = null;
        if (mode == 1)
        {
            controller = controllerObject.Add<WoTController>(c =>
            {
                c.diamondsStats = diamonds;
                c.goldStats = gold;
                c.healthDropPrefab = Prefabs.HealthDrop;
                c.goldDropPrefab = Prefabs.GoldDrop;
            });
        }
        else
        {
            controller = controllerObject.Add<SurController>(c =>
            {
                c.diamondsStats = diamonds;
                c.goldStats = gold;
                c.healthDropPrefab = Prefabs.HealthDrop;
                c.goldDropPrefab = Prefabs.GoldDrop;
                c.SpawnTankPrefab = Prefabs.Spawn;
            });
            waves = Obj("Waves");
        }
        controller.level = level;
        // Any mode other than 1 counts as survival here, matching the controller type chosen
        // above.
        controller.levelType = mode == 1 ? LevelStats.LevelType.Campaign : LevelStats.LevelType.Survival;
        controller.playerStartPosition = Obj("PlayerStart").At(0, 0.5f, -6).transform;
        controller.joystick = joystick;
        controller.ShotButton = shotButton;
        controller.gameCamera = cameraObject.GetComponent<Camera>();

        // The ground is 40 by 40 and one unit thick, centred at y -0.5 so its top is at y 0, where
        // posts, loaders and the player start stand at y 0.5.
        Obj("Ground").At(0, -0.5f, 0).Add<BoxCollider>(c => c.size = new Vector3(40, 1, 40));
        var stone = new Material("Stone");
        var brick = new Material("Brick");
        GameObject walls = Obj("Walls");
        walls.Add<CombineChildren>();
        Wall(walls, "WallNorth", new Vector3(-15, 0, 0), new Vector3(15, 0, 0), stone).At(0, 0, 15);
        Wall(walls, "WallSouth", new Vector3(-15, 0, 0), new Vector3(15, 0, 0), stone).At(0, 0, -15);
        Wall(walls, "WallWest", new Vector3(0, 0, -15), new Vector3(0, 0, 15), stone).At(-15, 0, 0);
        Wall(walls, "WallEast", new Vector3(0, 0, -15), new Vector3(0, 0, 15), stone).At(15, 0, 0);
        // Only the cover wall gets a Repaint from stone to brick; every wall shares the single
        // stone material instance.
        Wall(walls, "Cover", new Vector3(-3, 0, 0), new Vector3(3, 0, 0), stone).At(-5, 0, -1)
            .Add<Repaint>(r => { r.from = stone; r.to = brick; });

        GameObject area = Obj("MoveArea");
        // points has five entries: the area's own transform, then four corners. With i from 0 to
        // 3, x is -12 for even i and 12 for odd i, and z is 1 for i below 2 and 9 otherwise,
        // giving (-12,1), (12,1), (-12,9) and (12,9).
        area.Add<MoveArea>(a => a.points = new[] { area.transform }.Concat(Many(4, i =>
        {
            GameObject corner = Obj("Corner", area).At(i % 2 == 0 ? -12 : 12, 0, i < 2 ? 1 : 9);
            corner.Add<Renderer>();
            return corner.transform;
        })).ToArray());
        if (mode == 1)
        {
            // Integer division adds one enemy per ten levels: levels 1-10 get 2, 11-20 get 3, and
            // 41-50 get 6. Across levels 1 to 50, count is at least 2, so count - 1 is non-zero.
            // Enemies spread evenly from x -6 to 6, so with 3 enemies x is -6, 0 and 6, and z
            // alternates between 5 and 7.
            int count = 2 + (level - 1) / 10;
            for (int i = 0; i < count; i++)
                Enemy(area, -6 + 12f * i / (count - 1), 5 + i % 2 * 2);
        }
        else
        {
            // Ten waves named "1" to "10" are created whatever the level, but only waves up to
            // level + 1 get enemies, w / 4 + 1 of them at x -6, 0 and 6 and z 4 + (w % 3) * 2. At
            // level 3, waves 1-4 are filled, and wave 4 gets two enemies at z 6. At level 10, wave
            // 8 gets three.
            for (int w = 1; w <= 10; w++)
            {
                GameObject wave = Obj(w.ToString(), waves);
                if (w <= level + 1)
                    for (int i = 0; i <= w / 4; i++)
                        Enemy(wave, -6 + 6 * i, 4 + w % 3 * 2);
            }
        }
    }
}

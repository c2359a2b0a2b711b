/*
 * Builds every prefab once under the inactive "Prefabs" holder and exposes them through static
 * fields for the scene builders. Create returns early while the holder exists, so each scene can
 * call it first. Bullets are built before tanks, which take a bullet prefab, and Tanks before
 * Models, which copy the tank names. The enemy, the drops, the spawner and the health icon follow.
 */
using UnityEngine;
using static Build;

/// <summary>
/// The prefabs: built once under an inactive holder kept across scenes, so they never wake
/// themselves and are cloned with Instantiate.
/// </summary>
public static class Prefabs
{
    public static GameObject[] Tanks, Models;
    public static GameObject Enemy, PlayerBullet, EnemyBullet, Cluster, HealthDrop, GoldDrop, Spawn, HealthIcon;
    static GameObject holder;

    static AudioClip Sound(string name)
    {
        // The cast turns a loaded asset that isn't an AudioClip into an InvalidCastException,
        // while a missing asset gives null.
        return (AudioClip)Resources.Load("Sounds/" + name);
    }

    /// <summary>
    /// Effects start inactive by default, with a light that ExplosionLight drives from awake and an
    /// AutoDestruct set to lifeTime.
    /// </summary>
    static GameObject Effect(string name, GameObject parent, float lifeTime, bool active = false)
    {
        GameObject e = Obj(name, parent, active);
        e.Add<Light>();
        e.Add<ExplosionLight>(l => { l.intensityMax = 2; l.timeMult = 8; l.lightOnAwake = true; });
        e.Add<AutoDestruct>(a => a.lifeTime = lifeTime);
        return e;
    }

    static GameObject Bullet(string name, bool player, bool shatter, float speed)
    {
        GameObject b = Obj(name, holder);
        // Bullets go on layer 9; Tank puts tanks on layer 8.
        b.layer = 9;
        b.Add<Rigidbody>(r => r.mass = 0.1f);
        b.Add<SphereCollider>(c => c.radius = 0.15f);
        b.Add<Renderer>();
        b.Add<Bullet>(x =>
        {
            x.isPlayerBullet = player;
            x.isShatter = shatter;
            // Shatter bullets deal half damage, so the cluster bullet deals 0.5 and the others 1.
            x.damage = shatter ? 0.5f : 1;
            x.bulletSpeed = speed;
            x.explosion = Effect("Explosion", b, 0.5f).transform;
        });
        return b;
    }

    /// <summary>
    /// A tank: hull with its collider, body, director, turret with its barrels, explosion and a
    /// combiner for its meshes.
    /// </summary>
    static T Tank<T>(string name, GameObject bullet, int barrels, float shotsDelay) where T : Tank
    {
        GameObject t = Obj(name, holder);
        t.layer = 8;
        t.Add<Rigidbody>(r => { r.mass = 1; r.drag = 5; });
        t.Add<BoxCollider>(c => c.size = new Vector3(1.6f, 1, 1.6f));
        t.Add<AudioSource>();
        GameObject meshes = Obj("Meshes", t);
        meshes.Add<CombineChildren>();
        Obj("Body", meshes).Add<Renderer>();
        GameObject tower = Obj("Tower", meshes).At(0, 0.6f, 0);
        tower.Add<Renderer>();
        TankTower tt = tower.Add<TankTower>(x =>
        {
            x.bulletPrefab = bullet;
            x.recoil = 0.2f;
            x.shotsDelay = shotsDelay;
            x.shotPoints = Many(barrels, i =>
            {
                // One barrel sits at x 0; with two, i * 0.6 - 0.3 gives -0.3 and 0.3. All shot
                // points sit 1.3 ahead of the tower.
                GameObject p = Obj("ShotPoint", tower).At(barrels == 1 ? 0 : i * 0.6f - 0.3f, 0, 1.3f);
                return p.Add<ShotPoint>(s => { s.shotFlare = p.Add<ParticleSystem>(); s.shotLight = Effect("Flash", p, 0, true).GetComponent<ExplosionLight>(); });
            });
        });
        // Each flash comes from Effect as active with lifeTime 0. This loop turns off its
        // light-on-awake, disables the Light and removes the AutoDestruct, leaving the shotLight
        // on the shot point with its light off.
        foreach (ShotPoint p in tt.shotPoints)
        {
            p.shotLight.lightOnAwake = false;
            p.shotLight.GetComponent<Light>().enabled = false;
            Object.DestroyImmediate(p.shotLight.GetComponent<AutoDestruct>());
        }
        GameObject explosion = Effect("Explosion", t, 1);
        explosion.Add<AudioSource>();
        // The tank component is added last, when the tower, explosion and an empty Director child
        // exist to be assigned.
        return t.Add<T>(x =>
        {
            x.directorTform = Obj("Director", t).transform;
            x.tankTower = tt;
            x.explosion = explosion.transform;
            x.shotClip = Sound("shot");
            x.explosionClip = Sound("explosion");
        });
    }

    static TankPlayer PlayerTank(string name, float hp, float speed, int barrels, float shotsDelay)
    {
        TankPlayer t = Tank<TankPlayer>(name, PlayerBullet, barrels, shotsDelay);
        t.hpMax = hp;
        t.maxSpeed = speed;
        t.shotDelay = 0.3f;
        t.cooldownTime = 1.5f;
        t.cooldownInc = 1;
        return t;
    }

    static GameObject Drop(string name, DropController.DropType type)
    {
        GameObject d = Obj(name, holder);
        d.Add<BoxCollider>(c => c.isTrigger = true);
        Renderer r = d.Add<Renderer>();
        d.Add<DropController>(x => { x.dropType = type; x.speed = 90; x.liveTime = 10; x.blinkDuration = 0.25f; x.blinkCount = 3; x.renderers = new[] { r }; });
        return d;
    }

    public static void Create()
    {
        if (holder)
            return;
        holder = Obj("Prefabs", null, false);
        Object.DontDestroyOnLoad(holder);
        Cluster = Bullet("ClusterBullet", true, true, 12);
        PlayerBullet = Bullet("PlayerBullet", true, false, 15);
        // Cluster is built first so it can be the player bullet's clusterPrefab.
        PlayerBullet.GetComponent<Bullet>().clusterPrefab = Cluster;
        EnemyBullet = Bullet("EnemyBullet", false, false, 10);
        Tanks = new[]
        {
            PlayerTank("BattleTank", 3, 1000, 1, 0).gameObject,
            PlayerTank("ScoutTank", 2, 1400, 1, 0).gameObject,
            PlayerTank("HeavyTank", 5, 800, 2, 0).gameObject,
            PlayerTank("Devastator", 6, 900, 2, 0.1f).gameObject,
        };
        // The four models reuse Tanks[i].name and hold only the meshes; Tanks has exactly four
        // entries for i to index.
        Models = Many(4, i =>
        {
            GameObject model = Obj(Tanks[i].name, holder);
            GameObject meshes = Obj("Meshes", model);
            meshes.Add<CombineChildren>();
            Obj("Body", meshes).Add<Renderer>();
            Obj("Tower", meshes).Add<Renderer>();
            return model;
        });
        // ScoutTank starts with PU_Speed and Devastator with PU_Reflection.
        Tanks[1].GetComponent<TankPlayer>().PU_Speed = true;
        Tanks[3].GetComponent<TankPlayer>().PU_Reflection = true;
        TankAI enemy = Tank<TankAI>("EnemyTank", EnemyBullet, 1, 0);
        enemy.hpMax = 2;
        enemy.maxSpeed = 300;
        enemy.shotDelay = 2;
        enemy.shotSpread = 1;
        enemy.startNavTime = 3;
        enemy.gold = 10;
        Enemy = enemy.gameObject;
        HealthDrop = Drop("HealthDrop", DropController.DropType.Health);
        GoldDrop = Drop("GoldDrop", DropController.DropType.Gold);
        Spawn = Obj("SpawnTank", holder);
        Spawn.Add<SpawnTank>(s => { s.minSpawnDelay = 0.5f; s.maxSpawnDelay = 1.5f; s.particle = Effect("SpawnEffect", Spawn, 1); });
        HealthIcon = Obj("HealthIcon", holder);
        HealthIcon.Add<UISprite>();
        HealthIcon.Add<HealthIcon>(h => h.hideSpeed = 2);
    }
}

/*
 * Player tank with built-in upgrade flags, upgrade bonuses applied at start, and a limit on rapid
 * firing.
 */
using UnityEngine;

public class TankPlayer:Tank
{
    public float cooldownTime;
    public float cooldownInc;


    float cooldownTimer;
    bool cooldown;

    /// <summary>
    /// Upgrades built into this tank; Player treats each as owned while this tank is selected.
    /// </summary>
    public bool PU_BouncyBullets;
    public bool PU_SniperBullets;
    public bool PU_HeavyBullets;
    public bool PU_ClusterBullets;
    public bool PU_Health;
    public bool PU_Speed;
    public bool PU_Fire;
    public bool PU_Reflection;

    protected override void Start()
    {
        base.Start();

        //Upgrades
        if (PUController.Instance.PU_Health)
        {
            hpCur += 3;
        }

        if (PUController.Instance.PU_Speed)
        {
            maxSpeed *= 1.3f;
        }

        // The Fire upgrade sets the allowance to 2 rather than adding to it.
        if (PUController.Instance.PU_Fire)
        {
            cooldownTime = 2f;
        }

        if (PUController.Instance.PU_Reflection)
        {
            reflection += 0.5f;
        }

    }

    protected override void Update()
    {
        base.Update();
        tankTower.UpdateTowerRotation();

        //for shotgun
        if (cooldownTimer > 0)
        {
            cooldownTimer -= ds.dTime;
        }
        else if (cooldownTimer <= 0)
        {
            cooldown = false;
        }
    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);

        if (VibrationManager.HasVibrator())
        {
            VibrationManager.Vibrate(100);
        }

        if ( hpCur <= 0)
        {
            CTController.Instance.PlayerKilled();
        }


    }

    /// <summary>
    /// Each call while unlocked adds cooldownInc, even if base.Shot declines because shotTimer is
    /// still short. Once the total passes cooldownTime, shooting locks until Update drains it to 0.
    /// For example, with cooldownInc 1 and cooldownTime 2.5, the third quick call locks it for
    /// about 3 seconds of dTime.
    /// </summary>
    public override void Shot(Vector3 shotDirection)
    {
        //for shotgun
        if (!cooldown)
        {
           
                base.Shot(shotDirection);
                cooldownTimer += cooldownInc;

        }

        if (cooldownTimer > cooldownTime)
        {
            cooldown = true;
        }
    }


}

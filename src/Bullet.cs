/*
 * Drives a fired projectile's Rigidbody. On Start it applies any player power-ups to size, speed,
 * damage, bounce and cluster count, then gives one forward impulse scaled by mass. On each
 * collision the bullet either damages a Tank and blows up, or is deflected and spends a rebound;
 * once no rebound is left, it blows up. Blowing up frees and shows the explosion child, spawns
 * evenly spread cluster bullets, and destroys the bullet.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public bool isPlayerBullet;
    public bool isShatter;
    public float damage;
    public float bulletSpeed;

	public Transform explosion;

    public int rebound;
    public int clusters;
    public GameObject clusterPrefab;

	private Transform tform;
	private Rigidbody rbody;

	private void Start ()
	{
		tform = transform;
		rbody = rigidbody;
        
        // Bullets with isShatter set skip power-ups and are not counted as shots, so totalShots
        // and hitShots count only primary player shots.
        if (isPlayerBullet && !isShatter)
        {
            int scale = 1;
            PUController powerUps = PUController.Instance;
            CTController.Instance.totalShots++;
            
            if (powerUps.PU_BouncyBullets)
            {
                rebound = 1;
            }
            if (powerUps.PU_HeavyBullets)
            {
                // Heavy sets speed and damage outright. Sniper and Damage come after it, so they
                // multiply these new values: Heavy plus Sniper gives a speed of 4 * 3 = 12. Heavy
                // plus Cluster gives scale 3.
                scale++;
                bulletSpeed = 4f;
                damage = 2;
            }
            if (powerUps.PU_SniperBullets)
            {
                bulletSpeed *= 3;
            }
            if (powerUps.PU_ClusterBullets)
            {
                scale++;
                clusters = 4;
            }
            if (powerUps.PU_Sniper)
            {
                bulletSpeed *= 1.3f;
            }
            if (powerUps.PU_Damage)
            {
                damage *= 1.3f;
            }
            if (scale > 1)
            {
                tform.localScale = new Vector3(scale, scale, scale);
            }
        }

        // An impulse of speed times mass changes velocity by exactly bulletSpeed, whatever the
        // Rigidbody's mass.
        rbody.AddForce(transform.forward * bulletSpeed * rbody.mass, ForceMode.Impulse);
	}
    
    private void OnCollisionExit()
    {
        // After a bounce, turns the bullet to face its new velocity so it points along its flight.
        tform.LookAt(tform.position + rbody.velocity);
    }

	private void OnCollisionEnter(Collision col)
	{
		bool blowUp = false;
        // Objects on layer 0 never take damage. Only other layers are checked for a Tank or a
        // Bullet.
        if (col.gameObject.layer > 0)
        {
            Transform root = col.transform.root;
            Tank tank = root.GetComponent<Tank>();
            // A tank already at 0 was killed earlier in this step and takes no more damage.
            if (tank && tank.hpCur > 0)
            {
                bool takeDamage = false;
                if (tank.reflection > 0f)
                {
                    // reflection is the chance of deflection: with 0.3, a roll of 0.5 deals damage
                    // and a roll of 0.2 deflects. A deflection grants one rebound if none is left,
                    // so the bullet bounces instead of exploding.
                    if (Random.Range(0f, 1f) > tank.reflection)
                        takeDamage = true;
                    else
                    {
                        if (rebound == 0)
                            rebound = 1;
                    }
                }
                else
                    takeDamage = true;

                if (takeDamage)
                {
                    if (isPlayerBullet && !isShatter)
                    {
                        CTController.Instance.hitShots++;
                    }
                    tank.TakeDamage(damage);
                    blowUp = true;
                }
            }
            else
            {
                // Hitting another bullet counts as a hit for accuracy, though no damage is dealt.
                if (isPlayerBullet && !isShatter && root.GetComponent<Bullet>())
                {
                    CTController.Instance.hitShots++;
                }
            }
        }

        // A tank hit has already set blowUp, so a bullet that deals damage blows up even if it
        // still has rebounds.
        if (rebound > 0)
        {
            --rebound;
        }
        else
        {
            blowUp = true;
        }

        if (blowUp)
        {
            BlowUp();
        }
	}

    /// <summary>
    /// Wraps an angle by one turn: 270 becomes -90. Only one 360 is taken off, so 600 becomes 240.
    /// </summary>
    private float ClampAngle(float angle)
    {
        if (Mathf.Abs(angle) > 180f)
        {
            angle -= 360f * Mathf.Sign(angle);
        }
        return angle;
    }

    private void BlowUp()
    {
        // Unparenting lets the explosion outlive the Destroy of this bullet below.
        explosion.parent = null;
        explosion.gameObject.SetActive(true);

        if (clusters > 0)
        {
            Vector3 angle = tform.eulerAngles;
            // Fragments are spread evenly around the bullet's yaw with a 45 degree offset: 4
            // clusters at yaw 0 fly at 45, 135, 225 and 315.
            float angleStep = 360f / clusters;
            Vector3 attemptAngle = angle;

            for (int i = 0; i < clusters; ++i)
            {
                attemptAngle.y = angle.y + angleStep * i + 45f;
                Instantiate(clusterPrefab, tform.position, Quaternion.Euler(attemptAngle));
            }
        }

        Destroy(gameObject);
    }
}

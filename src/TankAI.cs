/*
 * Computer tank that wanders to random points inside its move area and shoots at the player when
 * it can see it. Start registers with CTController and reads the area bounds. Update stops near
 * the destination, picks a new one on a randomised interval, and tries to fire once the shot
 * cooldown has run out.
 */
using UnityEngine;

public class TankAI:Tank
{
    public float startNavTime;
    float navTime;
    float navTimer;

    public MoveArea moveArea;

    float minX;
    float maxX;
    float minZ;
    float maxZ;

    Transform target;

    public float shotSpread;

    Vector3 destination;


    public int gold;

    CTController ctc;



    protected override void Start()
    {
        base.Start();
        // navTime is still 0 here, so a destination is chosen as soon as the timer has advanced
        // once.
        navTimer = navTime;

        if (CTController.Instance)
        {
            ctc = CTController.Instance;
            target = ctc.player.transform;
            ctc.AISpawned(this);
            tform.parent = null;

            minX = moveArea.minX;
            maxX = moveArea.maxX;
            minZ = moveArea.minZ;
            // Without a CTController the bounds stay 0 and every destination is the origin.
            maxZ = moveArea.maxZ;
        }
    }

    RaycastHit hit;

    protected override void Update()
    {
        Vector3 distance = (destination - tform.position);
        // Within about 0.32 units of the destination (the square root of 0.1), the tank stops
        // pushing.
        if (distance.sqrMagnitude < 0.1f)
        {
            SetMovement(Vector3.zero);
        }

        base.Update();

        if (navTimer > navTime)
        {
            SetDestination();
            // The next wait is startNavTime plus or minus up to one second.
            navTime = startNavTime + Random.Range(-1.0f, 1.0f);
            navTimer = 0;
        }
        else
        {
            navTimer += ds.dTime;
        }
        //shoot

        //target not null & shootDelay is off
        if (shotTimer > shotDelay)
        {
            float rnd = Random.Range(0.0f, 1.0f);
            if (rnd > 0.1f)
            {
                if (target)
                {
                    if (Raycast(target))
                    {
                        // Only the random offset is scaled by shotSpread, then added to the
                        // target's position.
                        Shot(target.position + new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f)) * shotSpread);
                    }
                    else if (rnd > 0.7f)   //miss chance
                    {
                        Shot(tform.position + new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f)) * shotSpread);
                    }
                    else
                    {
                        // Taking 1 off shotTimer postpones the next attempt until base.Update has
                        // added about one unit of dTime back.
                        shotTimer--;
                    }
                }
                else
                {
                    shotTimer--;
                }

            }
            else
            {
                shotTimer--;
            }
        }


    }

    /// <summary>
    /// Casts horizontally from 0.2 above the ground toward the target. It returns true only when
    /// the first thing hit belongs to the target's hierarchy, so anything in between blocks the
    /// shot.
    /// </summary>
    bool Raycast(Transform raycastTarget)
    {
        Vector3 startPoint = tform.position;
        Vector3 direction = raycastTarget.position - tform.position;

        startPoint.y = 0.2f;
        direction.y = 0;
        return Physics.Raycast(startPoint, direction, out hit) && hit.transform.root == raycastTarget;

    }

    bool Raycast(Transform raycastTarget, Vector3 origin)
    {
        Vector3 direction = raycastTarget.position - origin;

        direction.y = 0;
        return Physics.Raycast(origin, direction, out hit) && hit.transform.root == raycastTarget;

    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        // base.TakeDamage only schedules Destroy, so the kill is still reported within this call.
        if (hpCur <= 0)
        {
            if (ctc)
            {
                ctc.AIKilled(this);
            }
        }
    }

    void SetDestination()
    {
        // Picks a uniform random point in the area at y 0, and gives the tank a small direct
        // velocity toward it.
        destination = new Vector3(Random.Range(minX, maxX), 0, Random.Range(minZ, maxZ));

        //move
        rbody.velocity = (destination - tform.position).normalized * maxSpeed * ds.dTime * 0.05f;

        
        Vector3 direction = (destination - tform.position);

        if (direction.sqrMagnitude > 0.1f)
        {
            SetMovement(direction.normalized);
        }

        tankTower.UpdateTowerRotation();
    }
}

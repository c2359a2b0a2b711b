/*
 * Turret that aims at a point, spawns bullets from its shot points and plays a recoil kick. Shot
 * sets the aim and starts a volley, fired either all at once or one point per shotsDelay from
 * Update. The aimed rotation is held for towerTime while the tank calls UpdateTowerRotation, then
 * the turret eases back to the tank's facing.
 */
using UnityEngine;

public class TankTower:MonoBehaviour
{
    public GameObject bulletPrefab;
    public ShotPoint[] shotPoints;

    bool isShooting;
    bool isRecoil;

    public float recoil;

    Vector3 startPosition;
    Vector3 recPosition;

    public float towerTime = 5.0f;

    Transform tank;

    Quaternion towerRotation;
    float towerTimer;

    public float shotsDelay;
    bool shotsIsDelayed;

    bool allShotsDone;
    float shotsTimer;

    int currentShotPoint;

    Transform tform;

	protected DynamicSettings ds;
    float recoilK;

    protected virtual void Awake()
    {
        tform = transform;
        tank = tform.root;
        startPosition = tform.localPosition;
        towerRotation = tform.rotation;
    }

    protected virtual void Start()
    {
        ds = DynamicSettings.Instance;
        shotsIsDelayed = shotsDelay > 0;
        allShotsDone = true;

        // The square of a tenth of recoil, compared against squared distances: recoil 0.5 gives a
        // stop distance of 0.05.
        recoilK = Mathf.Pow(recoil*0.1f, 2);
    }

    protected virtual void Update()
    {
        if (isShooting)
        {
            if (isRecoil)
            {
               // Each frame covers 15 × dTime of the remaining gap toward the kicked-back point,
               // then back to rest. Shooting ends only when the turret is home and the volley is
               // done.
               if((recPosition - tform.localPosition).sqrMagnitude > recoilK)
               {
                   tform.localPosition = Vector3.Lerp(tform.localPosition, recPosition, ds.dTime*15);
               }
               else
               {
                   isRecoil = false;
               }
            }
            else
            {
                if ((startPosition - tform.localPosition).sqrMagnitude > recoilK)
                   {
                       tform.localPosition = Vector3.Lerp(tform.localPosition, startPosition, ds.dTime * 15);
                   }
                   else if (allShotsDone)
                   {
                       isShooting = false;
                   }
         
            }

            if (shotsIsDelayed && !allShotsDone)
            {
                // The first delayed shot waits a full shotsDelay after Shot; after the last point,
                // the index wraps to 0 for the next volley.
                if (shotsTimer > shotsDelay)
                {
                    MakeShot();
                    shotsTimer = 0;
                    currentShotPoint++;
                    if (currentShotPoint >= shotPoints.Length)
                    {
                        allShotsDone = true;
                        currentShotPoint = 0;
                    }
                }
                else
                {
                    shotsTimer += ds.dTime;
                }
            }
        }

        //Return to tank position
        if (towerTimer > towerTime)
        {
            tform.rotation = Quaternion.Lerp(tform.rotation, tank.rotation, ds.dTime);
        }
        else
        {
            towerTimer += ds.dTime;
        }
    }

    public void UpdateTowerRotation()
    {
        // While within towerTime, this restores the aimed rotation, undoing any turn carried over
        // from the tank's own rotation.
        if (towerTimer < towerTime)
        {
            tform.rotation = towerRotation;
        }
    }

    public void Shot(Vector3 shotDirection)
    {
        // The target is flattened to the turret's height so LookAt turns it only horizontally.
        shotDirection = new Vector3(shotDirection.x, tform.position.y, shotDirection.z);

        tform.LookAt(shotDirection);
        towerRotation = tform.rotation;
        towerTimer = 0;
        isShooting = true;
        allShotsDone = false;
        if (!shotsIsDelayed)
        {
            MakeAllShots();
        }
    }

    void MakeShot()
    {
        Vector3 shotPosition = shotPoints[currentShotPoint].transform.position;

        // Fixed at 0.5, the height at which ColliderMaker centres its wall cubes.
        shotPosition.y = 0.5f;

        Instantiate(bulletPrefab, shotPosition, shotPoints[currentShotPoint].transform.rotation);

        shotPoints[currentShotPoint].Shot();

        // The barrel's forward is converted into the tank's local space so the kick applies to
        // localPosition, pushing the turret back by recoil units.
        recPosition = startPosition - tank.InverseTransformDirection(tform.forward) * recoil;
        isRecoil = true;
    }


    void MakeAllShots()
    {
        foreach (ShotPoint p in shotPoints)
        {
            Vector3 shotPosition = p.transform.position;

            shotPosition.y = 0.5f;

            Instantiate(bulletPrefab, shotPosition, p.transform.rotation);

            p.Shot();
        }

        recPosition = startPosition - tank.InverseTransformDirection(tform.forward) * recoil;
        isRecoil = true;

        allShotsDone = true;
    }
}

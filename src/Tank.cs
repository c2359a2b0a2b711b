/*
 * Shared behaviour for player and AI tanks: shot cooldown, health, physics movement and facing.
 * Subclasses call SetMovement and Shot, FixedUpdate turns the stored direction into a force, and
 * the turret does the actual firing.
 */
using UnityEngine;

public class Tank : MonoBehaviour
{
    public float maxSpeed;
    protected Vector3 moveDirection;

    public float hpMax;
    public float hpCur;

    public Transform directorTform;
    public TankTower tankTower;
	public Transform explosion;

    public float shotDelay;
    protected float shotTimer;

    protected Transform tform;
    protected Rigidbody rbody;

    public AudioClip shotClip;
    public AudioClip explosionClip;

    public float reflection;

    protected DynamicSettings ds;

    float mv;

    protected virtual void Awake()
    {
        tform = transform;
        rbody = rigidbody;

        hpCur = hpMax;
    }

    protected virtual void Start()
    {
        ds = DynamicSettings.Instance;
    }

    /// <summary>
    /// shotTimer stops counting once it reaches shotDelay, so a shot is allowed as soon as the wait
    /// ends and the timer never grows without limit.
    /// </summary>
    protected virtual void Update()
    {
        if (shotTimer < shotDelay)
        {
            shotTimer += ds.dTime;
        }
    }

    protected virtual void FixedUpdate()
    {
        Move();
    }

    public virtual void Shot(Vector3 shotDirection)
    {
        if (shotTimer >= shotDelay)
        {
            tankTower.Shot(shotDirection);
            shotTimer = 0;

            if (UserSettings.SoundEnabled)
            {
                audio.PlayOneShot(shotClip, UserSettings.SoundVolume);
            }

        }
    }

    public virtual void TakeDamage(float damage)
    {
        // Clamped to 0..hpMax, so negative damage heals but never beyond hpMax.
        hpCur = Mathf.Clamp(hpCur - damage, 0, hpMax);
        if (hpCur <= 0)
        {
			// The explosion is detached first so it survives this tank's Destroy.
			explosion.parent = null;
			explosion.gameObject.SetActive(true);

            if (UserSettings.SoundEnabled)
            {
                explosion.audio.PlayOneShot(explosionClip, UserSettings.SoundVolume);
            }

            Destroy(gameObject);
        }
    }

    public virtual void SetMovement(Vector3 direction)
    {
        moveDirection = direction;
        // A zero direction stops the force but keeps the current facing. Otherwise directorTform
        // is turned along the direction and its rotation is copied to the tank.
        if (direction != Vector3.zero)
        {
            directorTform.LookAt(tform.position + moveDirection);
            tform.rotation = directorTform.rotation;
        }

    }

    void Move()
    {
        //move
        // Force is scaled by mass so maxSpeed yields similar acceleration for tanks of any weight.
        mv = maxSpeed * rbody.mass;
        rbody.AddForce(moveDirection * mv * ds.fdTime,ForceMode.Force);
    }
}

/*
 * Muzzle effect for one barrel: flashes the light and emits one flare particle, each only if
 * assigned.
 */
using UnityEngine;

public class ShotPoint:MonoBehaviour
{
	public ParticleSystem shotFlare;
	public ExplosionLight shotLight;

    public void Shot()
    {
        if (shotLight)
        {
            shotLight.Light();
        }

        if (shotFlare)
        {
            shotFlare.Emit(1);
        }
    }
}

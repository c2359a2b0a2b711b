/*
 * Flashes a Light. Light() starts a ramp that raises intensity by timeMult per unit of
 * DynamicSettings.dTime until it passes intensityMax. After that, Update lowers it at the same
 * rate while it is above zero. With dynamic lights off, Light() disables the component instead.
 */
using UnityEngine;

public class ExplosionLight : MonoBehaviour {
    public float intensityMax;
    public float timeMult;

    private Light expLight;
    public bool lightOnAwake;
    private bool increase;
    private DynamicSettings ds;

    private void Start ()
    {
        ds = DynamicSettings.Instance;
        expLight = light;
        if (lightOnAwake)
        {
            // Light() reads ds and expLight, so it works only after this Start has filled them.
            Light();
        }
    }

    private void Update()
    {
        if (increase)
        {
            expLight.intensity += ds.dTime * timeMult;
            if (expLight.intensity > intensityMax)
            {
                increase = false;
            }
        }
        else
        {
            if (expLight.intensity > 0f)
            {
                expLight.intensity -= ds.dTime * timeMult;
            }
        }
    }

    public void Light()
    {
        if (ds.DynamicLightEnabled)
        {
            if (!expLight.enabled)
            {
                expLight.enabled = true;
            }
            increase = true;
        }
        else
        {
            expLight.enabled = false;
        }
    }
}

/*
 * Shares per-frame timing and a simple quality switch with other scripts: it copies the frame and
 * fixed-step deltas, counts frames per second, and every few seconds turns dynamic lighting off
 * below 40 FPS or back on above 50. The Instance getter creates a GameObject carrying this
 * component when none is cached, so asking for it always yields one.
 */
using UnityEngine;

public class DynamicSettings : MonoBehaviour {

    private static DynamicSettings instance;
    public static DynamicSettings Instance
    {
        get
        {
            if(instance == null)
            {
                GameObject go = new GameObject("DynamicSettings");
                instance = go.AddComponent<DynamicSettings>();
            }

            return instance;
        }
    }

    public float dTime;
    public float fdTime;

    /// <summary>
    /// Seconds between lighting checks.
    /// </summary>
    private float settingsTime = 3.0f;
    private int fps;
    private int frames;
    private float currentTime;
    private float settingsTimer;
    private int antiAliasing;
    private bool dynamicLightEnabled;
    public bool DynamicLightEnabled
    {
        get
        {
            return dynamicLightEnabled;
        }
    }

	// Use this for initialization
	void Awake () {
        if (instance == null || instance == this)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
	}

    void Start()
    {
        currentTime = Time.time;
        dynamicLightEnabled = true;
    }
	
	// Update is called once per frame
	void Update () {
        dTime = Time.deltaTime;

        CalcFPS();
        if(settingsTimer > settingsTime)
        {
            // Between 40 and 50 FPS the setting stays as it is, which keeps it from flipping back
            // and forth near a single threshold.
            if(fps < 40)
            {
                if(dynamicLightEnabled)
                {
                    dynamicLightEnabled = false;
                }

            }
            else if(fps > 50)
            {
                if(!dynamicLightEnabled)
                {
                    dynamicLightEnabled = true;
                }
            }
            settingsTimer = 0;
        }
        else
            settingsTimer += Time.deltaTime;
	}

    void FixedUpdate()
    {
        fdTime = Time.fixedDeltaTime;
    }

    private void CalcFPS()
    {
        frames++;

        // fps becomes the number of frames counted over the last second or slightly more, and the
        // count then restarts.
        if (Time.time > currentTime + 1)
        {
            currentTime = Time.time;
            fps = frames;
            frames = 0;
        }
    }
}

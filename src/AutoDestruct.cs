/*
 * Counts up with the frame time from DynamicSettings until lifeTime is reached, then deactivates
 * or destroys its GameObject; the timer is reset first, so a deactivated object counts again when
 * reused.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour {

    public bool disable;
    public float lifeTime;
    private float timer;

    private DynamicSettings ds;

	// Use this for initialization
	void Start () {
        ds = DynamicSettings.Instance;
	}
	
	// Update is called once per frame
	void Update () {
        if(timer >= lifeTime)
        {
            timer = 0;
            if(disable)
                gameObject.SetActive(false);
            else
                Destroy(gameObject);
        }
        else
            timer += ds.dTime;
	}
}

/*
 * Delays a prepared tank's appearance. After Spawn is called it waits a random time, then
 * activates the tank and its effect and removes itself.
 */
using UnityEngine;

public class SpawnTank:MonoBehaviour
{
    public float minSpawnDelay;
    public float maxSpawnDelay;

    float spawnDelay;
    float spawnTimer;

    public GameObject particle;
    GameObject tank;

    bool spawn;
    DynamicSettings ds;

	// Use this for initialization
	void Start () 
    {
        // The delay is drawn once per spawner, between minSpawnDelay and maxSpawnDelay.
        spawnDelay = Random.Range(minSpawnDelay, maxSpawnDelay);
        ds = DynamicSettings.Instance;
	}
	
	// Update is called once per frame
	void Update () 
    {
	    if (spawn)
        {
            if (spawnTimer >= spawnDelay)
            {
                tank.SetActive(true);
                particle.SetActive(true);
                // Parented to the tank so the effect stays with it after this spawner is
                // destroyed.
                particle.transform.parent = tank.transform;
                Destroy(gameObject);
            }
            else
            {
                spawnTimer += ds.dTime;
            }
        }
	}

    public void Spawn(GameObject target)
    {
        tank = target;
        spawn = true;
    }
}

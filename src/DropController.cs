/*
 * A spinning pickup that lives for liveTime seconds, blinks its renderers near the end, and hands
 * its type and value to the level controller when the player's tank touches it.
 */
using UnityEngine;

public class DropController : MonoBehaviour {

    public enum DropType
    {
        Gold,
        Health,
    }

    public DropType dropType;

    public float speed;
    public float liveTime;
    public float blinkDuration;
    public int blinkCount;
    public int value;
    private float blinkTime;
    private float blinkTimer;
    private float timer;
    private Transform tform;

    public Renderer[] renderers;

	// Use this for initialization
	void Start () {
        tform = transform;
        // Blinking starts early enough to leave blinkDuration per toggle; for example liveTime 10,
        // blinkDuration 0.5 and blinkCount 3 start blinking at 10 - 0.5 * 8 = 6 seconds.
        blinkTime = liveTime - blinkDuration * (blinkCount * 2 + 2);
	}
	
	// Update is called once per frame
	void Update () {

        if(timer > blinkTime)
        {
            if(blinkTimer > blinkDuration)
            {
                blinkTimer = 0;

                foreach(Renderer r in renderers)
                {
                    // Each renderer flips its own state, so one that starts hidden shows while the
                    // others hide.
                    r.enabled = !r.enabled;
                }

            }
            else
                blinkTimer += Time.deltaTime;
        }

        tform.Rotate(Vector3.up, speed * Time.deltaTime, Space.World);

        if (timer > liveTime)
        {
            Destroy(this.gameObject);
        }
        else
        {
            timer += Time.deltaTime;
        }
	}

    void OnTriggerEnter(Collider other)
    {
        // Compares the collider's root, so any child collider of the player's tank counts as a
        // catch.
        if (CTController.Instance.player && other.transform.root == CTController.Instance.player.transform)
        {
            CTController.Instance.CatchDrop(dropType, value);
            Destroy(this.gameObject);
        }
    }
}

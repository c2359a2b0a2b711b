/*
 * Replaces itself on Awake with an instance of prefab at the same position, rotation and parent,
 * then destroys its own GameObject.
 */
using UnityEngine;

public class PrefabLoader : MonoBehaviour {

    public Object prefab;

	// Use this for initialization
	void Awake () {
        GameObject go = (GameObject) Instantiate(prefab, transform.position, transform.rotation);
        go.transform.parent = transform.parent;
        Destroy(this.gameObject);
	}
}

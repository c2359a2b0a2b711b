/*
 * Hides its own visual markers and registers an axis-aligned X/Z bounding box with the level
 * controller, which uses it to confine enemies that spawn inside it.
 */
using UnityEngine;

public class MoveArea : MonoBehaviour {

    public float minX;
    public float maxX;
    public float minZ;
    public float maxZ;

    public Transform[] points;

	// Use this for initialization
	void Awake () {
        Renderer[] rs = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            r.enabled = false;
        }

        CalcMoveArea();

        // The controller's moveAreas list must exist by the time this Awake runs.
        CTController.Instance.moveAreas.Add(this);
	}

    void CalcMoveArea()
    {
        // Bounds start from points[1] and scan from index 2, so points[0] does not affect them and
        // at least two points are required.
        minX = points[1].position.x;
        maxX = points[1].position.x;
        minZ = points[1].position.z;
        maxZ = points[1].position.z;

        for (int i = 2; i < points.Length; i++)
        {
            if (points[i].position.x < minX)
                minX = points[i].position.x;
            if (points[i].position.x > maxX)
                maxX = points[i].position.x;
            if (points[i].position.z < minZ)
                minZ = points[i].position.z;
            if (points[i].position.z > maxZ)
                maxZ = points[i].position.z;
        }
    }
}

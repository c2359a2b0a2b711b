/*
 * Builds one invisible box collider spanning two child points, in the editor as well as at
 * runtime. When enabled, it can first pick the two points itself by finding the children farthest
 * apart along x or along z. It then clears the colliders under this object and spawns a stretched
 * cube between the points. Because this runs on every enable, moving the points and toggling the
 * component rebuilds the wall.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ColliderMaker:MonoBehaviour
{
    public Transform one;
    public Transform two;
    public bool autoDetect = true;


    void OnEnable()
    {
        if (autoDetect)
        {
            Find();
        }

        MakeCollider();
    }

    /// <summary>
    /// Does nothing unless both end points are set. DestroyImmediate is used because this also runs
    /// in edit mode, where deferred Destroy is not allowed.
    /// </summary>
    void MakeCollider()
    {
        if (one && two)
        {
            Collider[] colls = gameObject.GetComponentsInChildren<Collider>();

            foreach (Collider c in colls)
            {
                // Colliders generated before, named Collider, go with their objects and other child
                // colliders are destroyed, so only the one made below remains.
                if (c.name != "Collider")
                {
                    DestroyImmediate(c);
                }
                else
                {
                    DestroyImmediate(c.gameObject);
                }
            }

            Vector3 position = (two.position + one.position) / 2;
            // Height is fixed at 0.5 so the one-unit-high cube rests on the ground: with one at
            // (0,0,0) and two at (0,0,4), the centre is (0,0.5,2).
            position.y = 0.5f;

            Quaternion rotation = gameObject.transform.rotation;

            Transform wallCollider = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;

            wallCollider.name = "Collider";
            wallCollider.position = position;
            wallCollider.rotation = rotation;

            float distance = Vector3.Distance(one.position, two.position);

            // Equal local x means the points line up along z, so the cube is stretched along z.
            // The extra 1 makes it reach half a unit past each point, so points 4 apart give a
            // length of 5.
            if (one.localPosition.x == two.localPosition.x)
            {
                wallCollider.localScale = new Vector3(1, 1, distance + 1);
            }
            else
            {
                wallCollider.localScale = new Vector3(distance + 1, 1, 1);
            }

            wallCollider.parent = gameObject.transform;

            // Only the renderer is turned off; the primitive's own box collider stays active.
            wallCollider.renderer.enabled = false;
        }

    }

    void Find()
    {
        // The array begins with this object's own transform, which is why the search seeds from
        // index 1 and skips index 0.
        Transform[] trs = gameObject.GetComponentsInChildren<Transform>();

        Transform pointOneX = trs[1];
        Transform pointTwoX = trs[1];

        Transform pointOneZ = trs[1];
        Transform pointTwoZ = trs[1];

        for (int i = 1; i < trs.Length; i++)
        {
            if (trs[i].position.x < pointOneX.position.x)
            {
                pointOneX = trs[i];
            }

            if (trs[i].position.x > pointTwoX.position.x)
            {
                pointTwoX = trs[i];
            }

            if (trs[i].position.z < pointOneZ.position.z)
            {
                pointOneZ = trs[i];
            }

            if (trs[i].position.z > pointTwoZ.position.z)
            {
                pointTwoZ = trs[i];
            }
        }

        float distanceX = Vector3.Distance(pointOneX.position, pointTwoX.position);
        float distanceZ = Vector3.Distance(pointOneZ.position, pointTwoZ.position);

        // The axis with the larger spread wins; a tie goes to z.
        if (distanceX > distanceZ)
        {
            one = pointOneX;
            two = pointTwoX;
        }
        else
        {
            one = pointOneZ;
            two = pointTwoZ;
        }
    }
}

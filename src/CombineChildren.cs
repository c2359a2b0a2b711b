using UnityEngine;

/// <summary>
/// Merges the meshes under it (the renderer's work, not done here). Counts itself in with the
/// level's controller and reports ready from its first Update, after every Start of the scene.
/// </summary>
public class CombineChildren : MonoBehaviour
{
    private bool reported;

    private void Awake()
    {
        if (CTController.Instance)
        {
            CTController.Instance.AddCombiner();
        }
    }

    private void Update()
    {
        if (!reported)
        {
            reported = true;
            if (CTController.Instance)
            {
                CTController.Instance.CombinerReady();
            }
        }
    }
}

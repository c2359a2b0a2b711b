/*
 * Swaps the shared material on each child renderer that uses exactly from to to, in edit mode too;
 * both must be set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Repaint : MonoBehaviour 
{
	public Material from;
	public Material to;

	void OnEnable()
	{
		if (from != null && to != null) 
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();

			foreach (Renderer r in renderers)
			{
				if (r.sharedMaterial != null && r.sharedMaterial.GetInstanceID() == from.GetInstanceID())
				{
					r.sharedMaterial = to;
				}
			}
		}
		
	}

}

/*
 * Reveals a model gradually: Awake hides every child renderer, then Update re-enables one per
 * frame and disables this component after the last.
 */
using UnityEngine;

public class TankRenderer : MonoBehaviour 
{
	public float rendTime;		//time for one renderer initialize
	int currentRend;			//counter

	Renderer[] renderers;
	
	void Awake () 
	{
		renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			r.enabled = false;
		}
	}

	void Update()
	{

		renderers [currentRend].enabled = true;
		currentRend++;
		if (currentRend >= renderers.Length) {
			enabled = false;
		}

	}

}

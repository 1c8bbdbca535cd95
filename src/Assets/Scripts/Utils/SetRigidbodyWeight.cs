/*
 * Editor menu action that sets the mass of each Rigidbody on this object and its active children
 * to weight.
 */
using UnityEngine;

public class SetRigidbodyWeight : MonoBehaviour 
{
	public float weight;

	[ContextMenu("SetWeight")]
	void SetWeight()
	{
		var list = GetComponentsInChildren<Rigidbody>();
		for (int n =0; n< list.Length; n++)
		{
			list[n].mass = weight;
		}
	}
}

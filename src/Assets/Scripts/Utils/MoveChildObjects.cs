/*
 * Editor menu action that shifts the world position of every direct child by movement.
 */
using UnityEngine;

public class MoveChildObjects : MonoBehaviour 
{
	public Vector3 movement;

	[ContextMenu("Move")]
	public void Move()
	{
		for ( int n = 0; n < transform.childCount; n++)
		{
			transform.GetChild(n).position += movement;
		}
	}
}

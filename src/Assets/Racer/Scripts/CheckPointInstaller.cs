/*
 * Snaps this object onto terrain from the context menu: it lifts the object to y = 256, casts a
 * ray straight down, and lands on the hit point only if the collider hit is tagged Terrain,
 * otherwise it restores the starting position.
 */
using UnityEngine;

public class CheckPointInstaller : MonoBehaviour
{

    
	[ContextMenu("Set")]
	public void Set()
	{
        Vector3 position = transform.position;
        Up();

        Ray ray = new Ray(transform.position, Vector3.down);

        RaycastHit raycastHit = new RaycastHit();

        Physics.Raycast(ray, out raycastHit);

        if (raycastHit.collider != null && raycastHit.collider.gameObject.CompareTag("Terrain"))
        {
            transform.position = raycastHit.point;
        }
        else
        {
            transform.position = position;
        }
	}

    private void Up()
    {
        Vector3 posUp = transform.position;
        posUp.y = 256;

        transform.position = posUp;
        
    }
}

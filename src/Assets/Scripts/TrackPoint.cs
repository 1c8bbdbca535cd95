/*
 * Empty component: it adds no fields or behaviour to its GameObject.
 */
using UnityEngine;

public class TrackPoint : MonoBehaviour 
{
	
}

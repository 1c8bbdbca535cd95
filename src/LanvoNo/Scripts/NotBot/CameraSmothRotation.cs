/*
 * An empty component: it gives its object no behaviour.
 */
using UnityEngine;

public class CameraSmothRotation : MonoBehaviour
{
}

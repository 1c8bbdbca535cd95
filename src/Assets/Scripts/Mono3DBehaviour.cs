/*
 * Caches this object's Rigidbody and Transform on first access and exposes position, rotation and
 * Euler angles as shortcuts through the cached Transform.
 */
using UnityEngine;

/// <summary>
/// supportclass fo using unity methods in c# classes
/// </summary>
public class Mono3DBehaviour : MonoBehaviour{
	private Rigidbody ch_rb;
	private Transform ch_trans;
	
	
	public Rigidbody rb{
		get{
			// While no Rigidbody is attached, the cache stays null and GetComponent runs on every
			// access.
			if(ch_rb == null) ch_rb = GetComponent<Rigidbody>();
			return ch_rb;
		}
	}
	public Transform trans{
		get{
			if(ch_trans == null) ch_trans = GetComponent<Transform>();
			return ch_trans;
		}
	}
	public Vector3 position{
		get{return trans.position;}
		set{trans.position = value;}
	}
	public Vector3 eulerAngles{
		get{return trans.eulerAngles;}
		set{trans.eulerAngles = value;}
	}
	public Quaternion rotation{
		get{return trans.rotation;}
		set{trans.rotation = value;}
	}
}

/*
 * Fills a 3D grid under parentSpawn with copies of prefab, up to an optional cap, and tracks them
 * in _listObj. Set then activates only the first N tracked copies, ClearSet hides them all, and
 * ClearSpawn destroys them, recovering the list from named children when it is empty. SpawnIC does
 * the same fill, adding one copy every 0.1 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BoxSpawner : MonoBehaviour, ILimitedObject
{
	public GameObject prefab;
	public Transform parentSpawn;
	public int countCurrent = 0;

	public bool useLocalPos = true;
	/// <summary>
	/// -1 means no cap, so the whole limits grid is spawned; the first Set call replaces it with
	/// the tracked count.
	/// </summary>
	public int countMax = -1;
	public Vector3 limits = new Vector3(3,3,3);
	public Vector3 boxSpacing = new Vector3(0.5f,0.3f,0.5f);
	public List<GameObject> _listObj = new List<GameObject>();
	private WaitForSeconds tempWFS = new WaitForSeconds(0.1f);

	List<GameObject> ILimitedObject. listObj {
		get { return _listObj; }
		set { _listObj = value; }
	}


	/// <summary>
	/// Creates the copies up front but leaves them all inactive until Set enables some.
	/// </summary>
	public void PreSpawn()
	{
		Spawn(countMax);
		ClearSet();
	}
	public void PreSpawn(int _count)
	{
		Spawn(_count);
		ClearSet();
	}
	public void Spawn()
	{
		Spawn(countMax);
	}
	public void Spawn(int _count)
	{
		ClearSpawn();

		int temp = _count;
		int destCount = 0;

		// Fills z fastest, then y, then x; with limits 3x3x3 and a count of 5 this yields [0:0:0],
		// [0:0:1], [0:0:2], [0:1:0] and [0:1:1]. Fractional limits round up, e.g. 2.5 gives
		// indices 0 to 2.
		for (int x =0; x < limits.x; x++)
		{
			for (int y = 0; y < limits.y; y++)
			{
				for (int z = 0; z < limits.z; z++)
				{

					if (temp == -1 || destCount < temp)
					{
						destCount++; 


						GameObject newGO = GameObject.Instantiate(prefab);  

						newGO.transform.parent = parentSpawn; 
						newGO.name = string.Format("{0}[{1}:{2}:{3}]", prefab.name, x, y, z);  


						if (useLocalPos)
							newGO.transform.localPosition = GetSpawnPoint(parentSpawn.localPosition, x,y,z);
						else 
							newGO.transform.position = GetSpawnPoint(parentSpawn.position, x,y,z); 
						
						newGO.transform.localRotation = parentSpawn.localRotation;


						_listObj.Add(newGO);

					}
				}

			}

		}

	}



	public void ClearSpawn()
	{
		// An empty list triggers Get, so copies that are still in the hierarchy but not tracked
		// are found and destroyed.
		if (_listObj.Count == 0)
		{
			Get ();
		}
		if (_listObj.Count > 0)
		for (int n = 0; n < _listObj.Count; n++ )
		{
			// Destroy cannot be used outside play mode, so edit-mode calls use DestroyImmediate.
			if (Application.isPlaying)
				Destroy (_listObj[n]);
			else
				DestroyImmediate (_listObj[n]);
		}
		_listObj = new List<GameObject>();
	}


	public void Set()
	{
		Set(countCurrent);
	}

	public void Set(int _count)
	{
		// With no cap, the first Set fixes countMax at the tracked count, and a _count of -1 then
		// means all of them; e.g. with 27 tracked, a _count of 10 activates indices 0 to 9.
		if (countMax == -1)
		{
			countMax = _listObj.Count;
		}

		if (_count == -1)
		{
			_count = countMax;
		}

		for (int n = 0; n < _listObj.Count; n++)
		{
			_listObj[n].SetActive( n < _count );
		}
	}

	public void ClearSet()
	{
		for (int n = 0; n < _listObj.Count; n++)
		{
			_listObj[n].SetActive(false);
		}

	}

	Vector3 GetSpawnPoint(Vector3 startPoint, int x, int y, int z)
	{
			// Offsets startPoint by each index times boxSpacing; e.g. indices (1,2,0) with spacing
			// (0.5,0.3,0.5) add (0.5,0.6,0).
			return new Vector3(startPoint.x + x * boxSpacing.x, startPoint.y + y * boxSpacing.y, startPoint.z + z * boxSpacing.z);
	}

	public void Get()
	{
		// GetComponentsInChildren includes this object's own Transform and skips inactive objects,
		// so a length above 1 means an active descendant exists, and the list is then rebuilt from
		// names containing the prefab's name.
		var list = GetComponentsInChildren<Transform>();

		if (list.Length > 1)
		{
			_listObj = new List<GameObject>();
		}

		for (int n = 0; n < list.Length; n++)
		{
			if (list[n].name.Contains(prefab.name))
			{
				_listObj.Add(list[n].gameObject);
			}
		}
	}

	public void SpawnIC()
	{
		StartCoroutine(SpawnI());
	}
	/// <summary>
	/// Unlike Spawn, this ignores countMax and useLocalPos and always places copies by local
	/// position.
	/// </summary>
	IEnumerator SpawnI()
	{
		ClearSpawn();

		for (int x =0; x < limits.x; x++)
		{
			for (int y = 0; y < limits.y; y++)
			{
				for (int z = 0; z < limits.z; z++)
				{
					GameObject newGO = GameObject.Instantiate(prefab);  

					newGO.transform.parent = parentSpawn; 
					newGO.name = string.Format("{0}[{1}:{2}:{3}]", prefab.name, x, y, z); 

					newGO.transform.localPosition = GetSpawnPoint(parentSpawn.localPosition, x,y,z);
					newGO.transform.localRotation = parentSpawn.localRotation;

					_listObj.Add(newGO);

					yield return tempWFS;

				}
			}
		}
	}

}

/*
 * Editor context-menu tools for the terrain data on this object's TerrainCollider. One logs the
 * tree count, and the other thins the trees, keeping only those whose index is not a multiple of
 * three.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainChange : MonoBehaviour 
{


	[ContextMenu("RemoveTree")]
	public void RemoveTree()
	{
		TerrainCollider terrain = GetComponent<TerrainCollider>();
		TerrainData data = terrain.terrainData;

		var testList = new List<TreeInstance>();

		var oldList = data.treeInstances;
		Debug.Log(data.treeInstanceCount);

		// Walks indices from the end, so the kept trees are stored in reverse order; e.g. 7 trees
		// keep indices 5, 4, 2 and 1.
		for (int n = data.treeInstanceCount - 1; n > 0; n--)
		{
			if (n % 3 != 0)
				testList.Add(data.GetTreeInstance(n));
		}

		data.treeInstances = testList.ToArray();
	}

	[ContextMenu("GetTreeCount")]
	public void GetTreeCount()
	{
		TerrainCollider terrain = GetComponent<TerrainCollider>();
		TerrainData data = terrain.terrainData;



		Debug.Log(data.treeInstanceCount);
	}
}

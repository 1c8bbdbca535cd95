/*
 * Serializable wrappers that hold a Material array and a Mesh array.
 */
using UnityEngine;


[System.Serializable]
public class ListMaterials
{	
	public Material[] materials;
}

[System.Serializable]
public class ListMeshs
{	
	public Mesh[] meshs;
}

/*
 * Gives each renderer a random look. One random index picks both the mesh list and the material
 * list, so a mesh and its material always come from matching entries, which means materials needs
 * at least as many entries as meshs.
 */
using UnityEngine;

public class RandomATV : MonoBehaviour
{
    public MeshRenderer[] renderers;
    
    public ListMeshs[] meshs;

    public ListMaterials[] materials;

    // Start is called before the first frame update
    void Start()
    {
        int index = 0;
        for(int i = 0; i < renderers.Length; i++)
        {
            index = Random.Range(0, meshs.Length);
            renderers[i].GetComponent<MeshFilter>().sharedMesh = meshs[index].meshs[Random.Range(0, meshs[index].meshs.Length)];
            renderers[i].sharedMaterial = materials[index].materials[Random.Range(0, materials[index].materials.Length)];
        }
    }

}

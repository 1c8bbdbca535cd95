using UnityEngine;

public class RandomMotoHero : MonoBehaviour
{
    public SkinnedMeshRenderer[] renderers;

    public Material[] materials;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < renderers.Length;i++)
        {
            // Each renderer draws its own material, so materials must not be empty.
            renderers[i].sharedMaterial = materials[Random.Range(0, materials.Length)];
        }
    }

}

using UnityEngine;

//прицеплена на骨架.Уничтожает всю оболочку красиво
public class DestroyBody : MonoBehaviour
{
    public float delay = 15;

    void Start()
    {
        // Destroys the whole object delay seconds after Start, 15 by default.
        Destroy(gameObject, delay);
    }

}

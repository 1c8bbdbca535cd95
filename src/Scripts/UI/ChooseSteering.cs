using UnityEngine;
using UnityEngine.UI;

public class ChooseSteering : MonoBehaviour
{
    public Image[] steeringsSelectedImages;

    public Sprite selectImage;

    public Sprite notSelectImage;

    void OnEnable()
    {
    }
}

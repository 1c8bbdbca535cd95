/*
 * Opens and closes the Popup attached to this same object.
 */
using UnityEngine;

public class ChooseGameMode : MonoBehaviour
{
    public void Show()
    {
        GetComponent<Popup>().Show();
    }

    public void Close()
    {
        GetComponent<Popup>().Close();
    }
}

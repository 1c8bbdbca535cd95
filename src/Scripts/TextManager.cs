/*
 * Shows a message in a text object. Empty or null text is ignored, and ShowText looks up the Text
 * again, so it does not rely on the value cached in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManager : MonoBehaviour
{
    [SerializeField]
    GameObject textObject;
    Text textMessage;

    void Start()
    {
        textMessage = textObject.GetComponentInChildren<Text>();
    }

    public void ShowText(string text)
    {
        if (string.IsNullOrEmpty(text))
            return;
        textObject.SetActive(true);
        textObject.GetComponentInChildren<Text>().text = text;
    }

}

/*
 * Mirrors PlayerData's gold into a Text on the same object. It subscribes while enabled and shows
 * the current value at once.
 */
using UnityEngine;

public class OnGoldChange : MonoBehaviour {

    void OnEnable()
    {
        PlayerData.OnGoldChange += ChangeGold;
        ChangeGold(PlayerData.Gold);
    }

    void ChangeGold(int gold)
    {
        if (GetComponent<UnityEngine.UI.Text>())
        {
            GetComponent<UnityEngine.UI.Text>().text = gold.ToString();
        }
        else
        {
            Debug.LogErrorFormat("UnityEngine.UI.Text Component is Missing on GameObject {0}", gameObject);
        }
    }

    void OnDisable()
    {
        // Unsubscribing keeps PlayerData from calling a disabled label.
        PlayerData.OnGoldChange -= ChangeGold;
    }
}

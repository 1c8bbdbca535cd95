/*
 * A level-select button. Open switches between clickable and locked, changing the sprite and
 * hiding the number when locked. Set takes a 0-based level, shows it as 1-based, and on click
 * stores that same 0-based value in missionLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public Sprite opened;
    public Sprite closed;
    public Button btn;
    public Image img;
    public Text txt;
    public bool Open
    {
        set
        {
            btn.interactable = value;
            img.sprite = value ? opened : closed;
            txt.enabled = value;
        }
    }
    public void Set(int Level)
    {
        name = "LevelButton " + (Level+1);
        txt.text = (Level + 1).ToString();
        GetComponent<Button>().onClick.AddListener(() => { PlayerData.Instance.missionLevel = Level; });
    }
}

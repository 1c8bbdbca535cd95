using UnityEngine;
using UnityEngine.UI;

public class LvlButton : MonoBehaviour
{
    /**
     * Картинка которая присваеваеться на кнопку если он закрыта
     */
    public Sprite Closed;
    /**
     * Картинка которая присваеваеться на кнопку если он открыта
     */
    public Sprite Opened;

    /**
     * Текст который указывает какой это уровень в миссии
     */
    public Text lvlText;
    public Button btn;

    /**
     * Сам уровнь миссии
     */
    public int lvl =1;

    /**
     * внутренняя переменная
     */
    private bool open;

    /**
     * Статус уровню
     */
    public bool Open
    {
        get
        {
            return open;
        }
        set
        {
            open = value;

            btn.image.sprite = open ? Opened : Closed;

            // A closed level cannot be clicked and hides its number.
            btn.interactable = open;
            lvlText.enabled = open;

        }
    }

    public void Set(int level,bool opened = false)
    {
        lvl = level;

        Open = opened;

        btn.name = lvl.ToString();
        lvlText.text = lvl.ToString();

        // Every call adds one more listener, and none are removed. The lambda reads lvl when
        // clicked, so it uses the latest level set.
        btn.onClick.AddListener(() =>
         {
             // Normal speed comes back before leaving the level list, since an InGame Popup pauses
             // by setting timeScale to 0.
             Time.timeScale = 1f;
             PlayerData.Instance.missionLevel = lvl;
             MenuController.Instance.garageMenu.Show();
             MenuController.Instance.levelsMenu.Close();
         } );
    }
}

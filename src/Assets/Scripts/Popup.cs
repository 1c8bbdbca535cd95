using UnityEngine;

public class Popup : MonoBehaviour
{

    #region Имя попапа
    /*
     * только для удобства работы над попапами
     */
    /**
     * переменная которая будет по дефолту получать имя
     * а если нажать правой кнопкой в компоненте обновлять имя
     */
    [SerializeField]
    private string Name;
    #endregion

    #region Остановка времени
    /*
     * Попап имеет свойство ставить на паузу игру
     * надо включить если это попап внутреннего окна,
     * если это стартовый окно или меню в начале игры то отключить
     */
    public bool InGame = true;
    #endregion

    #region фон объекта
    /**
     * back объект который является фоном для попапу
     */
    private GameObject _Back;

    /**
     * свойство для получения фона
     */
    public GameObject Back
    {
        get
        {
            if (_Back == null)
            {
                // Needs at least one child. The first child is taken as the background and cached.
                _Back = transform.GetChild(0).gameObject;
            }

            return _Back;
        }
    }
    #endregion

    #region Статус
    /*
     * Переменная которая указывает на статус о попапу
     * и используеться в менеджере для обработки открытых попапов
     */
    [SerializeField]
    private string Status = string.Empty;

    /**
     * Установщик статуса
     */
    public void SetStatus(string status)
    {
        Status = status;
    }
    #endregion

    /**
     * Статус открыто ли попап
     */
    private bool Open
    {
        get
        {
            // Uses activeInHierarchy, so this is also false while the popup's own object is
            // inactive.
            return Back.activeInHierarchy;
        }
    }

    /**
     * поиск имени
     */
    [ContextMenu("Get Name")]
    public void GetName()
    {
        Name = name;
    }

    /**
     * собственно сам установщик имени с текущимы данными в редакторе Unity
     */
    public void SetName()
    {
        // Example: Name "Shop", open, Status "buy" gives Shop [X] Status:="buy". With an empty
        // Status the name ends in a space.
        name = string.Format("{0} {1} {2}",Name
            ,Open ? "[X]":"[ ]",   
            string.IsNullOrEmpty(Status) ? string.Empty : string.Format("Status:=\"{0}\"",Status));
    }

    #region Оверрайты

    /*
     * вызовы которые нужны для всех попапов
     */

    /**
     * на awake() надо открыть окно или закрыть в зависимости от того где уже заранее задали
     */
    public bool closeOnAwake;
    void Awake()
    {
        // Show and Close also set timeScale when InGame, so an InGame popup shown on awake pauses
        // the game at once.
        if (closeOnAwake)
            Close();
        else
            Show();

        SetName();
    }

    /**
     * заготовку для оверрайта open
     */
    public virtual void Show()
    {
        Back.SetActive(true);

        if (InGame)
        {
            Time.timeScale = 0;
        }

        SetName();
    }

    /**
     * заготовку для оверрайта close
     */
    public virtual void Close()
    {
        Back.SetActive(false);

        if (InGame)
        {
            // timeScale is global: closing any InGame popup resumes the game even if another is
            // still open.
            Time.timeScale = 1;
        }

        SetName();
    }

    /**
     * на OnValidate это обновление имени чтобы в реал таймере мы могли менять имя попапу
     */
    private void OnValidate()
    {
        // Runs in the editor when inspector values change, so the object name tracks Name, open
        // state and Status.
        SetName();
    }
    #endregion
}

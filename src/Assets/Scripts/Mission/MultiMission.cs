using UnityEngine;

/// <summary>
/// Многоуровневое задание.
/// </summary>
public class MultiMission : MonoBehaviour {
    /// <summary>
    /// Стартовые точки ботов.
    /// </summary>
    public GameObject BotStartPoints;

    /// <summary>
    /// Трасса.
    /// </summary>
    public GameObject Track;

    /// <summary>
    /// Все чекпоинты этой трассы.
    /// </summary>
    public GameObject Checkpoints;

    /// <summary>
    /// Описание многоуровневой задачи
    /// </summary>
    public string description;

    /// <summary>
    /// Массив заданий в суммиуровании дающих многоуровневое задание
    /// </summary>
    public Mission[] multiMission;

    [ContextMenu("missionType")]
    void printype()
    {
        // Throws if multiMission is empty.
        Debug.Log(multiMission[0].missionType);
    }

    [ContextMenu("SwitchAll")]
    public void SwitchAll()
    {
        // Each toggle reads activeInHierarchy, so under an inactive parent all three read false
        // and are set active.
        BotStartPoints.SetActive(!BotStartPoints.activeInHierarchy);
        Track.SetActive(!Track.activeInHierarchy);
        Checkpoints.SetActive(!Checkpoints.activeInHierarchy);
    }

    [ContextMenu("FindAll")]
    public void FindAll()
    {
        // A missing child makes Find return null and .gameObject throw; the catch keeps the
        // previous reference.
        try
        {
            BotStartPoints = transform.Find("BotStartPoints").gameObject;
        }
        catch
        {

        }

        try
        {
            Track = transform.Find("Track").gameObject;
        }
        catch
        {

        }

        try
        {
            Checkpoints = transform.Find("Checkpoints").gameObject;
        }
        catch
        {

        }
    }
}

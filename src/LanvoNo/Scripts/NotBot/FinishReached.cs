using UnityEngine;

/// <summary>
/// мис области, в которой игроку нужно остановиться/припарковаться
/// </summary>
public class FinishReached : MonoBehaviour
{
    public string missionKey;
    public bool stopPlayer; //Нужно ли останавливать/паркировать игрока
    public bool isNeedShowArrow = true; //нужна ли стрелка в начале (конечной миссии)

    void OnTriggerEnter(Collider other)
    {
        // Non-trigger player colliders only. When stopPlayer is set, entering does nothing and
        // OnTriggerStay reports instead.
        if (other.CompareTag("Player") && !other.isTrigger && !stopPlayer)
        {
            GameController.Instance.missionManager.OnActionDone(missionKey, 1);
            Debug.Log(other.gameObject);
        }
    }

    void OnTriggerStay(Collider other)
    {
        //нужно остановить игрока
        if (stopPlayer && other.CompareTag("Player") && !other.isTrigger)
        {
            // Reported on every physics step the player stays inside, not just once.
            GameController.Instance.missionManager.OnActionDone(missionKey, 1);
        }
    }
}

using UnityEngine;

[System.Serializable]
public class Mission
{
    #region in parent

    public MissionManager.MissionType missionType;
    public Transform positionStart;
    public Transform positionFinish;
    public Transform checkpoints;
    public int progressToFinish;

    public string key;

    public bool isNeedTimer;
    public int timerDuration; //По параметру - если >0, то таймер обязателен к исполнению

    #endregion

    [Header("AT START")]
    public GameObject[] objectsToActivate; //when runned, turn on prefab & particles
    public GameObject[] objectsToDeactivateStart;

    [Header("AT FINISH")]
    public GameObject[] objectsToActivateFinish;
    public GameObject[] objectsToDeactivate;
    public CarType playerCar;
}

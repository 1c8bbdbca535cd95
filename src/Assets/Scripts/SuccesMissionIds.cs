/*
 * At Start, gives each child mission point its own index as its mission id, so the ids run 0, 1, 2
 * in hierarchy order with no repeats.
 */
using UnityEngine;

public class SuccesMissionIds : MonoBehaviour
{
    private GetMissionPoint[] missions;
    // Start is called before the first frame update
    void Start()
    {
        missions = GetComponentsInChildren<GetMissionPoint>();
        SetSuccesIds();
    }

    public void SetSuccesIds()
    {
        int missionsAmount = GameController.Instance.missionManager.missions.Length;
        
            for (int i = 0; i < missions.Length;i++)
            {
                missions[i].missionId = i;
            }
        
    }
}

/*
 * At Start, gives every child mission point a random mission id. Random.Range with ints excludes
 * the upper bound, so ids run from 0 to the mission count minus one, and repeats are possible.
 */
using UnityEngine;

public class RandomizeMissionIds : MonoBehaviour
{
    GetMissionPoint[] missions;
    // Start is called before the first frame update
    void Start()
    {
        missions = GetComponentsInChildren<GetMissionPoint>();
        SetRandomIds();
    }

    public void SetRandomIds()
    {

        int missionsAmount = GameController.Instance.missionManager.missions.Length;
        if (missions != null)
        {
            for (int i = 0; i < missions.Length; i++)
            {
                missions[i].missionId = Random.Range(0, missionsAmount);
            }
        }

    }
}

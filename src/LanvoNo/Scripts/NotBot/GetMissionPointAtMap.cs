/*
 * Caches the GetMissionPoint found on itself or a parent when it starts.
 */
using UnityEngine;

public class GetMissionPointAtMap : MonoBehaviour
{
    GetMissionPoint missionInfo;
    void Start()
    {
        missionInfo = GetComponentInParent<GetMissionPoint>();
    }
    void OnMouseUp()
    {
    }
}

/*
 * Runs a race mission. It picks race data and a track by index, loads that track's MultiMission
 * and its current sub-mission, rebuilds the AI waypoint list from the checkpoints and drops bot
 * cars onto the terrain at their start points. Progress arrives through OnActionDone or
 * ChangeMissionProgress and moves through the sub-missions in order until CompleteMission pays out
 * by finishing place or LoseMission ends the run. Initialize and both end paths pass through
 * CleanMission, which stops timers and resets missionIndex and firstType, so SetCurrentMissionId
 * must run before Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Mission manager.
/// </summary>
public class MissionManager : MonoBehaviour
{
    /// <summary>
    /// Возможные типы задания.
    /// </summary>
    public enum MissionType
    {
        /// <summary>
        /// None is the value CleanMission writes to firstType, so the next SetMission sees a type
        /// change and runs ActivatePlayer.
        /// </summary>
        None,
        //0
        CrashCars,
        //1
        GetFinish
        //2
    }

    private int maxProgress;
    private int curProggess;

    /// <summary>
    /// Контрол чекпоинтов.
    /// </summary>
    [SerializeField]
    public TaskController taskController;

    /// <summary>
    /// Задания и их порядок.
    /// </summary>
    [SerializeField] public MultiMission[] missions;

    //Объект с общим заданием.
    [HideInInspector] public MultiMission thisMultiMission;

    // Объект с текущим заданием.
    [HideInInspector] public Mission thisMission;

    /// <summary>
    /// Current mission Id.
    /// </summary>
    public int currentMission { get; private set; }

    /// <summary>
    /// Current mission's type.
    /// </summary>
    public MissionType currentMissionType { get; private set; }

    /// <summary>
    /// Current progress.
    /// </summary>
    public int currentProgress { get; private set; }

    /// <summary>
    /// Current mission inset.
    /// </summary>
    private int missionIndex;

	//контейнер для нарисованных красным кружков в миссии
	public GameObject GetMissionPointsContainer;

    /// <summary>
    /// SetRandomIds is called on every Initialize, after the mission objects are activated.
    /// </summary>
    public RandomizeMissionIds randomizerIds;

    /// <summary>
    /// Base win payout and per-level step used by CompleteMission; see the worked reward there.
    /// </summary>
    int reward = 90;
    int rewardStep = 20;
    int addedPoint = 50;

    /// <summary>
    /// Index into raceController.races, used for lap count and enemy speed; it is distinct from
    /// currentMission, which indexes missions.
    /// </summary>
    int raceId;

    /// <summary>
    /// Found once with FindObjectOfType on the first Initialize and reused afterwards.
    /// </summary>
    RCCAIWaypointsContainer waypointContainer;

    /// <summary>
    /// First Mission's type
    /// </summary>
    MissionType firstType;

    bool isCrachCarsText;

    // Use this for initialization

    public void Init()
    {
        // When the start countdown ends, this re-enables the player car that Initialize disabled.
        // In SingleRide mode it also starts the ride timer with the track time, then shows the
        // reset button.
        GameController.Instance.gameMenu.OnStartTimerEnd += () =>
        {

            GameController.Instance.player.SetActivePlayerRCC(true);
            if (PlayerData.Instance.CurrentGameMode==GameMode.SingleRide)
            {
                thisMission.timerDuration = GameController.Instance.raceController.GetTimeOnTrack();
                GameController.Instance.gameMenu.StartSingleRideTimer(thisMission.timerDuration, false);
            }
            GameController.Instance.gameMenu.SetResetButtonInMission();
        };

        // missionLevel minus one is the race index, so missionLevel 3 selects races[2].
        SetCurrentMissionId(PlayerData.Instance.missionLevel - 1);
        Initialize();
    }

    public void SetCurrentMissionId(int missionId)
    {
        raceId = missionId;
        // The race's trackId chooses which MultiMission in missions is loaded, so two races can
        // share one track.
        currentMission = GameController.Instance.raceController.races[raceId].trackId;
    }

    public void Initialize()
	{
        // Cleaning first resets missionIndex to 0, so LoadCurrentMission always starts from the
        // first sub-mission of the track.
        CleanMission();
        GameController.Instance.gameMenu.StartTimerAtStartRace();
        #region Update player

        // The car stays disabled until the countdown started above ends and the Init handler turns
        // it back on.
        GameController.Instance.player.SetActivePlayerRCC(false);
        #endregion

        #region Update Mission
        

        LoadCurrentMission();

        SetMission();

        randomizerIds.SetRandomIds();
        
        // Checked with Unity's overloaded bool, so a destroyed container is searched for again.
        if (!waypointContainer)
        {
            waypointContainer = FindObjectOfType<RCCAIWaypointsContainer>();
        }
        

        // Waypoints follow the checkpoints' child order, and the race controller receives the same
        // count. With no checkpoints, the previous waypoint list is kept.
        if (thisMission.checkpoints)
        {
            waypointContainer.waypoints.Clear();
            GameController.Instance.raceController.SetWaypointsCount(thisMission.checkpoints.childCount);
            for (int i = 0; i < thisMission.checkpoints.childCount; i++)
            {
                waypointContainer.waypoints.Add(thisMission.checkpoints.GetChild(i));
            }
        }

        #endregion
        #region AI Update
        Transform botPoints = thisMultiMission.transform.FindChild("BotStartPoints");

        var cars = GameController.Instance.player.Cars;
        // The loop runs over bot start points, so Cars needs at least that many entries; a null
        // entry leaves its point unused.
        for (int carsIndex = 0; carsIndex < botPoints.childCount; carsIndex++)
        {
            if (cars[carsIndex] == null) continue;
            cars[carsIndex].transform.position = botPoints.GetChild(carsIndex).position;
            cars[carsIndex].transform.rotation = botPoints.GetChild(carsIndex).rotation;



            // Renderer bounds size the car so it can be seated on the slope under it.
            DropCar(TypeBounding.Renderer, cars[carsIndex].transform);

           
        }
        #endregion
        GameController.Instance.raceController.AddEnemySpeed(raceId);
    }

    void DropCar(TypeBounding typeBounding, Transform trans)
    {
        // Lifting by 1000 before sampling puts the downward rays above the terrain they must hit.
        trans.position += Vector3.up * 1000;
        if (typeBounding != TypeBounding.None)
        {
            // The rotation is cleared while bounds are measured, so the extents follow the car's
            // own axes rather than its current tilt, and then restored.
            var lastRotation = trans.rotation;
            trans.rotation = Quaternion.identity;
            var bound = GetBounds(typeBounding, trans);
            trans.rotation = lastRotation;
            if (bound.size != Vector3.zero)
            {
                CalculateNormals(bound, ref trans);
           }
        }
        else
        {
            // Without bounds, the car is placed straight onto the terrain point below its raised
            // position.
            trans.position = GetTerrainPoint(trans.position);
        }
    }

    /// <summary>
    /// Merges the world-space bounds of child renderers, colliders or both into one box centred on
    /// trans.position. Its size spans every source, so bounds over x from -1 to 1 and from 0 to 3
    /// give lengthX 4. At least one matching component must exist, since Max on an empty list
    /// throws.
    /// </summary>
    Bounds GetBounds(TypeBounding typeBounding, Transform trans)
    {
        var bounds = new List<Bounds>();
        if (typeBounding == TypeBounding.Both || typeBounding == TypeBounding.Renderer)
        {
            var SkinnedMeshRenderers = trans.GetComponentsInChildren<SkinnedMeshRenderer>().Select(r => r.bounds).ToList();
            bounds.AddRange(SkinnedMeshRenderers);
            var MeshRenderers = trans.GetComponentsInChildren<MeshRenderer>().Select(r => r.bounds).ToList();
            bounds.AddRange(MeshRenderers);
        }
        if (typeBounding == TypeBounding.Both || typeBounding == TypeBounding.Collider)
        {
            var colliders = trans.GetComponentsInChildren<Collider>().Select(r => r.bounds).ToList();
            bounds.AddRange(colliders);
        }

        var maxX = bounds.Select(b => b.max.x).ToList().Max();
        var minX = bounds.Select(b => b.min.x).ToList().Min();
        var lengthX = maxX - minX;

        var maxY = bounds.Select(b => b.max.y).ToList().Max();
        var minY = bounds.Select(b => b.min.y).ToList().Min();
        var lengthY = maxY - minY;

        var maxZ = bounds.Select(b => b.max.z).ToList().Max();
        var minZ = bounds.Select(b => b.min.z).ToList().Min();
        var lengthZ = maxZ - minZ;

        var size = new Vector3(lengthX, lengthY, lengthZ);

        // The result is centred on the pivot, not on the merged box's centre, because
        // CalculateNormals offsets from trans.position.
        var result = new Bounds(trans.position, size);
        return result;
    }

    /// <summary>
    /// Seats a car on uneven ground. It casts rays down from points half a length ahead and behind
    /// and half a width left and right, then crosses the front-back and left-right terrain lines.
    /// On flat ground at y 0 with extents z 2 and x 1, the points are (0,0,±2) and (±1,0,0). They
    /// meet at the origin, vector1 is (0,0,4), vector2 is (1,0,0) and their cross is (0,4,0), which
    /// gives identity rotation at the origin.
    /// </summary>
    void CalculateNormals(Bounds bounds, ref Transform trans)
    {
        //расстояние от центра меша до его углов
        var forward = trans.position + trans.forward * bounds.extents.z;
        var back = trans.position - trans.forward * bounds.extents.z;
        var right = trans.position + trans.right * bounds.extents.x;
        var left = trans.position - trans.right * bounds.extents.x;

        var forwardPoint = GetTerrainPoint(forward);
        var backPoint = GetTerrainPoint(back);
        var rightPoint = GetTerrainPoint(right);
        var leftPoint = GetTerrainPoint(left);
        Vector3 result1 = new Vector3();
        Vector3 result2 = new Vector3();
        CalculateLineLineIntersection(forwardPoint, backPoint, rightPoint, leftPoint, out result1, out result2);
        Vector3 src;
        // The two lines on uneven terrain usually only nearly meet, so the higher of the two
        // closest points is used, which keeps the car from sinking.
        if (result1.y > result2.y)
        {
            src = result1;
        }
        else
        {
            src = result2;
        }
        var vector1 = forwardPoint - backPoint;
        var vector2 = rightPoint - src;
        // Crossing the terrain forward line with the line towards the right point gives the
        // ground's up direction for LookRotation.
        var normalVector2 = Vector3.Cross(vector1, vector2);
        trans.rotation = Quaternion.LookRotation(vector1, normalVector2);
        trans.position = src;
    }

   


    /// <summary>
    /// Casts straight down up to 10000 units against the Terrain layer only; a miss returns
    /// Vector3.zero.
    /// </summary>
    Vector3 GetTerrainPoint(Vector3 point)
    {
        var res = new Vector3();
        var ray = new Ray(point, Vector3.down);
        var hit = new RaycastHit();
        if (Physics.Raycast(ray, out hit, 10000, 1 << LayerMask.NameToLayer("Terrain")))
        {
            res = hit.point;
        }
        
        return res;
    }

    /// <summary>
    /// Calculates the line line intersection.
    /// </summary>
    /// <returns><c>true</c>, if line line intersection was calculateded, <c>false</c> otherwise.</returns>
    /// <param name="line1Point1">Line1 point1.</param>
    /// <param name="line1Point2">Line1 point2.</param>
    /// <param name="line2Point1">Line2 point1.</param>
    /// <param name="line2Point2">Line2 point2.</param>
    /// <param name="resultSegmentPoint1">Resulting segment point1, can be Vector3.zero if the lines don't intersect (closest point to intersection on line 1).</param>
    /// <param name="resultSegmentPoint2">Resulting segment point2, can be Vector3.zero if the lines don't intersect (closest point to intersection on line 2).</param>

    bool CalculateLineLineIntersection(
       Vector3 line1Point1, Vector3 line1Point2,
       Vector3 line2Point1, Vector3 line2Point2,
       out Vector3 resultSegmentPoint1, out Vector3 resultSegmentPoint2)
    {

        resultSegmentPoint1 = Vector3.zero;
        resultSegmentPoint2 = Vector3.zero;

        Vector3 diff = line1Point1 - line2Point1;
        Vector3 d1 = line2Point2 - line2Point1;
        Vector3 d2 = line1Point2 - line1Point1;

        // Checking if the line2 aren't point
        if (d1.sqrMagnitude < float.Epsilon)
        {
            return false;
        }
        // Checking if the line1 aren't point
        if (d2.sqrMagnitude < float.Epsilon)
        {
            return false;
        }

        float dot1 = (diff.x * d1.x + diff.y * d1.y + diff.z * d1.z);
        float dot2 = (d1.x * d2.x + d1.y * d2.y + d1.z * d2.z);
        float dot3 = (diff.x * d2.x + diff.y * d2.y + diff.z * d2.z);
        float dot4 = (d1.x * d1.x + d1.y * d1.y + d1.z * d1.z);
        float dot5 = (d2.x * d2.x + d2.y * d2.y + d2.z * d2.z);

        // This divisor equals |d1|²|d2|² minus (d1·d2)², which is zero only when the directions
        // are parallel.
        float alpha1divisor = (dot5 * dot4 - dot2 * dot2);

        // Check if the lines are not parallels
        if (Mathf.Abs(alpha1divisor) < float.Epsilon)
        {
            return false;
        }

        // Hence the line equations are:
        // a1=line1Point1+alpha1*(line1Point2-line1Point1)
        // a2=line2Point1+alpha2*(line2Point2-line2Point1)
        float alpha1 = (dot1 * dot2 - dot4 * dot3) / alpha1divisor;
        float alpha2 = (dot1 + dot2 * alpha1) / dot4;

        resultSegmentPoint1.x = line1Point1.x + alpha1 * d2.x;
        resultSegmentPoint1.y = line1Point1.y + alpha1 * d2.y;
        resultSegmentPoint1.z = line1Point1.z + alpha1 * d2.z;

        resultSegmentPoint2.x = line2Point1.x + alpha2 * d1.x;
        resultSegmentPoint2.y = line2Point1.y + alpha2 * d1.y;
        resultSegmentPoint2.z = line2Point1.z + alpha2 * d1.z;
        return true;
    }

    public void RestartMission()
    {
        // Reloads the same race and track, because raceId and currentMission are left unchanged.
        Initialize();
    }

    /// <summary>
    /// Load current mission.
    /// </summary>
    void LoadCurrentMission()
    {
        // Only debug builds stop here; other builds index missions with the value as it is.
        if (Debug.isDebugBuild && currentMission < 0)
        {
            Debug.Log("Current mission was not set");
            return;
        }

        // Set Mission
        thisMultiMission = missions[currentMission];

        thisMission = thisMultiMission.multiMission[missionIndex];

        // The lap count from race data overrides the sub-mission's own progressToFinish, and the
        // lap counter starts at 1, for example 1/3.
        thisMission.progressToFinish = GameController.Instance.raceController.races[raceId].lapCount;
        GameController.Instance.gameMenu.SetLapText(1, thisMission.progressToFinish);
        
    }

    /// <summary>
    /// Sets the mission.
    /// </summary>
    void SetMission()
    {
        // After CleanMission, firstType is None, so the first sub-mission always runs
        // ActivatePlayer. Later sub-missions run it only when their type differs from the first
        // one's, which is recorded only at missionIndex 0.
        if (firstType != thisMission.missionType)
        {
            if (missionIndex == 0)
            {
                firstType = thisMission.missionType;
            }
            currentMissionType = thisMission.missionType;
            ActivatePlayer();
        }

        currentProgress = 0;

        // Progress is zeroed before the navigator and the objects are set up for the sub-mission.
        taskController.Navigator(thisMission);

        ActivateMissionObjects();
    }

    /// <summary>
    /// Activates the player.
    /// </summary>
    void ActivatePlayer()
    {
        isCrachCarsText = false;
        // Removing the handler before adding it keeps LoseMission subscribed once per timer
        // however often this runs.
        GameController.Instance.gameMenu.InGameTimer.TimeEnd -= LoseMission;
        GameController.Instance.gameMenu.InGameTimer.TimeEnd += LoseMission;

        GameController.Instance.gameMenu.SingleRideTimer.TimeEnd -= LoseMission;
        GameController.Instance.gameMenu.SingleRideTimer.TimeEnd += LoseMission;


        if (thisMission.isNeedTimer)
        {
            GameController.Instance.gameMenu.StartInGameTimer(thisMission.timerDuration, true);
        }

        switch (currentMissionType)
        {
            case MissionType.CrashCars:
                isCrachCarsText = false;
                break;
            case MissionType.GetFinish:
                // Only GetFinish missions show the restart button; CleanMission hides it again.
                GameController.Instance.gameMenu.SetRestartButtonInMission(true);
                break;
        }
    }

    /// <summary>
    /// Completes the mission.
    /// </summary>
    public void CompleteMission()
    {
        // The next level unlocks only when the player beats their highest level and that level is
        // below the last one. With 10 levels, highestLevel stops at 9.
        if (PlayerData.Instance.highestLevel < PlayerData.Instance.maxCountLevels-1 && PlayerData.Instance.highestLevel == PlayerData.Instance.missionLevel)
        {
            PlayerData.Instance.highestLevel++;
        }

        if (PlayerData.Instance.missionLevel == PlayerData.Instance.maxCountLevels - 1)
        {
            GameController.Instance.gameMenu.DeactivateNextMissionButton();
        }

        // These checks read missionLevel before the increment below.
        if ((PlayerData.Instance.missionLevel == 0) || (PlayerData.Instance.missionLevel == 2) || (PlayerData.Instance.missionLevel == 4))
        {
            AppAdvisory.VSRATE.RateUsManager.ShowRateUsMessage();
        }

        int playerPlace = GameController.Instance.raceController.CheckFinalPlace();

        if (playerPlace >= 1 && playerPlace<=3)
        {
            PlayerData.Instance.missionLevel++;
            // missionLevel is incremented first, so a level going from 2 to 3 with second place
            // pays 90 + 20×3 − 10 = 140 gold.
            int levelReward = reward + rewardStep * PlayerData.Instance.missionLevel - (playerPlace - 1) * 10;
            PlayerData.AddGold(levelReward);

            GameController.Instance.gameMenu.SetRewardText(levelReward);

            CleanMission(true);
            GameController.Instance.gameMenu.ShowWinMenu();
        }
        else
        {
            // A place outside 1 to 3, including a place below 1, counts as a loss.
            LoseMission();
        }
    }

    /// <summary>
    /// Setups the player position.
    /// </summary>
    public void SetStartPosition()
    {
        GameController.Instance.player.SetPlayerPosition(thisMission.positionStart.position, thisMission.positionStart.rotation,
            true);
    }

    /// <summary>
    /// Player lost Mission.
    /// </summary>
    public void LoseMission()
    {
        CleanMission(true);
        GameController.Instance.gameMenu.ShowLoseMenu();
    }

    /// <summary>
    /// Cleans the mission.
    /// </summary>
	void CleanMission(bool ShowAds = false)
	{
        // The ShowNow call is skipped in the editor. Only the win path of CompleteMission and
        // LoseMission pass true; Initialize cleans without it.
        if (!Application.isEditor && ShowAds)
        {
            GMHZ_Show.Instance.ShowNow();
        }

		GameController.Instance.gameMenu.InGameTimer.StopTimerForced();
		GameController.Instance.gameMenu.SingleRideTimer.StopTimerForced();
        

        taskController.ActiveAllCheckpoints();
		DeactivateMissionObjects();
        taskController.Activate(false);
        // These resets make the next LoadCurrentMission and SetMission start again from
        // sub-mission 0 with a fresh type check.
        firstType = MissionType.None;
        missionIndex = 0;
        GameController.Instance.gameMenu.SetRestartButtonInMission(false);

    }

    /// <summary>
    /// Complite the mission.
    /// </summary>
    [ContextMenu("CompliteCurrentMission")]
    public void CompliteCurrentMission()
    {
        // Adds one step of progress, the same as finishing one lap.
        ChangeMissionProgress(1);
    }

    /// <summary>
    /// Changes the mission progress.
    /// </summary>
    /// <param name="param">Parameter.</param>
    public void ChangeMissionProgress(int param)
    {
        currentProgress += param;

        if (Debug.isDebugBuild)
        {
            Debug.Log("Current Mission: " + (missionIndex+1) + "/" + thisMultiMission.multiMission.Length + 
                "\nProgress: " + currentProgress + "/" + thisMission.progressToFinish);
        }

		Debug.LogFormat("thisMission.progressToFinish = {0} thisMultiMission.multiMission.Length = {1}", thisMission.progressToFinish, thisMultiMission.multiMission.Length);

		// Completion is tested by equality, so a sub-mission finishes only on the step that lands
		// exactly on progressToFinish.
		if (currentProgress == thisMission.progressToFinish)
        {
			DeactivateMissionObjects();

			if (missionIndex == thisMultiMission.multiMission.Length-1)
            {
				CompleteMission();
            }
            else
            {
                // thisMission must be advanced before SetMission, which reads it to reset progress
                // and activate the next objects.
                missionIndex++;
                thisMission = thisMultiMission.multiMission[missionIndex];
                SetMission();
            }
        }
        else
        {
            // The display shows the lap about to start, so finishing lap 1 of 3 shows 2/3.
            GameController.Instance.gameMenu.SetLapText(currentProgress+1, thisMission.progressToFinish);
            taskController.StartNewLap();
        }
       
        
    }

    public void OnActionDone(string key, int value)
    {

        Debug.LogFormat("OnActionDone key = \"{0}\"", key);

        // Actions whose key does not match the current sub-mission are ignored; value is added as
        // progress.
        if (thisMission.key==key)
        {
            ChangeMissionProgress(value);
        }
        
      
    }


    /// <summary>
    /// Activates the mission objects.
    /// </summary>
    void ActivateMissionObjects()
	{
        // Null entries are skipped so that gaps in the arrays set up in the Inspector do not stop
        // the loop.
        int length = thisMission.objectsToActivate.Length;
        if (length>0)
        {
			for (int i = 0; i < length; i++)
			{
				if (thisMission.objectsToActivate[i] != null)
				{
					thisMission.objectsToActivate[i].SetActive(true);
				}
			}
		}
		// maxProgress is the larger of the lap target and the sub-mission count, so 3 laps with 1
		// sub-mission gives 3.
		maxProgress = thisMission.progressToFinish < thisMultiMission.multiMission.Length ? thisMultiMission.multiMission.Length : thisMission.progressToFinish;

		length = thisMission.objectsToDeactivateStart.Length;
		if (length>0)
		{
			for (int i = 0; i < length; i++)
			{
				if (thisMission.objectsToDeactivateStart[i] != null)
				{
					thisMission.objectsToDeactivateStart[i].SetActive(false);
				}
			}
		}

		// The red-circle points container is hidden while a sub-mission runs and shown again by
		// DeactivateMissionObjects.
		GetMissionPointsContainer.SetActive(false);
	}

    /// <summary>
    /// Deactivates the mission objects.
    /// </summary>
    void DeactivateMissionObjects()
	{
        // This uses separate arrays from ActivateMissionObjects, so it is not an exact undo:
        // objectsToDeactivate are turned off and objectsToActivateFinish are turned on.
        int length = thisMission.objectsToDeactivate.Length;
        if (length>0)
        {
			for (int i = 0; i < length; i++)
			{
				if (thisMission.objectsToDeactivate[i] != null)
				{
					thisMission.objectsToDeactivate[i].SetActive(false);
				}
			}
		}

		length = thisMission.objectsToActivateFinish.Length;
		if (length>0)
		{
			for (int i = 0; i < length; i++)
			{
				if (thisMission.objectsToActivateFinish[i] != null)
				{
					thisMission.objectsToActivateFinish[i].SetActive(true);
				}
			}
		}

		GetMissionPointsContainer.SetActive(true);
	}

    public void StartNextLevel()
    {
        // The track id is incremented and wrapped, then passed to SetCurrentMissionId as the race
        // index. With 5 tracks, 4 becomes 0, so races[0] is loaded and its trackId becomes
        // currentMission.
        currentMission++;
        if (currentMission>=missions.Length)
        {
            currentMission = 0;
        }
        SetCurrentMissionId(currentMission);
        Initialize();
    }
}

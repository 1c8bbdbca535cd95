/*
 * Tracks race progress for the player and the AI bots, and reports the player's place to the game
 * menu every half second. Slot 0 of getPoints, laps, lastCheckpoints and the rows of times is the
 * player, and slot i is bot aiControllers[i-1], whose RacerId is i. Init must run after
 * PlayerController has set up the cars, since it reads the player transform and the AI controllers
 * added there. It trims the bots, sizes the arrays and starts the Calculate coroutine, and
 * checkpoint events then feed SetGetPoint, SetTimeAtPoint and SetLastCheckPoint.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Race
{
    public int trackId;
    public int lapCount = 2;
}


public class RaceController : MonoBehaviour
{
    [HideInInspector]
    public Transform player;
    public RCCAICarController[] aiControllers;
    int countOfWaypoints;
    [HideInInspector]
    public int[,] times;

    [HideInInspector]
    public int[] getPoints;
    [HideInInspector]
    public int[] laps;
    public Race[] races;
    int playerLastCheckPoint;

    int timer;

    int playerPlace = 1;

    public int[] lastCheckpoints;

    [TooltipAttribute("время одного круга на каждой и з трасс. Индех - id трассы. Значение время в секундах на прохождения трассы одного круга.")]
    public int[] LapTimes = new int[] { 180,180,180,180,180, 180, 180, 180 };

    public int MaxCountBots = 1;

    WaitForSeconds time = new WaitForSeconds(0.5f);

    /// <summary>
    /// missionLevel is treated as 1-based here, so level 1 reads races[0]. Each lap gets 5 seconds
    /// added to the track's lap time. For example, 2 laps at 180 s gives 2 * 185 = 370.
    /// </summary>
    public int GetTimeOnTrack()
    {
        int trackId = races[PlayerData.Instance.missionLevel-1].trackId;

        int lapCount = races[PlayerData.Instance.missionLevel-1].lapCount;

        Debug.LogFormat("Task id:= {0} lapcount:= {1}", trackId, lapCount);
        var lapTime = LapTimes[trackId];
        return lapCount * (lapTime + 5);
    }

    public void Init()
    {
        player = GameController.Instance.player.currentPlayerCarTransform;

        // Collects the roster cars that carry an RCCAICarController, which are the non-player
        // cars.
        aiControllers = GameController.Instance.player.Cars.FindAll(car => car.GetComponent<RCCAICarController>()).Select(car => car.GetComponent<RCCAICarController>()).ToArray();
        var controllersTemp = new List<RCCAICarController>(aiControllers);


        MaxCountBots = (PlayerData.Instance.CurrentGameMode == GameMode.SingleRide) ? 0 : MaxCountBots;

        // Surplus bots are destroyed from the front of the array, so the last MaxCountBots are
        // kept. For example, 7 bots with MaxCountBots 1 destroys the first 6. In SingleRide mode
        // MaxCountBots is 0, so every bot is removed.
        if (aiControllers.Length - MaxCountBots > 0)
        {
            for (var i = 0; i < aiControllers.Length - MaxCountBots; i++)
            {
                Destroy(aiControllers[i].gameObject);
            }
            controllersTemp.RemoveRange(0, aiControllers.Length - MaxCountBots);
            aiControllers = controllersTemp.ToArray();
        }

        for (int i = 0; i < aiControllers.Length; i++)
        {
            aiControllers[i].GetComponent<RacerId>().id = i + 1;
            aiControllers[i].Init();
        }
        // Lap mode sizes times from the first bot's waypoint count and so needs at least one bot
        // left. Other modes keep a single row, for the player only, with one column per mission
        // checkpoint.
        if (PlayerData.Instance.CurrentGameMode == GameMode.Lap)
        {
			times = new int[aiControllers.Length + 1, aiControllers[0].waypointsContainer.waypoints.Count];
        }
        else
        {
			times = new int[1, GameController.Instance.missionManager.thisMission.checkpoints.childCount ];
		}

		getPoints = new int[aiControllers.Length + 1];
		laps = new int[aiControllers.Length + 1];

        lastCheckpoints = new int[aiControllers.Length + 1];

        GameController.Instance.missionManager.taskController.SetCheckpoints(aiControllers.Length+1);

		StartCoroutine(Calculate());
	}

    /// <summary>
    /// Every bot gets steerHelper raised by raceId. Only for raceId above 2 do bots also gain speed
    /// and torque; raceId 4, for example, adds 16 to maxspeed and 680 to engineTorque.
    /// </summary>
    public void AddEnemySpeed(int raceId)
    {
        for (int i = 0; i < aiControllers.Length; i++)
        {
            if (raceId > 2)
            {
                aiControllers[i].GetComponent<RCCCarControllerV2>().maxspeed += 10 + raceId * 1.5f;
                aiControllers[i].GetComponent<RCCCarControllerV2>().engineTorque += 200 + raceId * 120;
            }

            aiControllers[i].GetComponent<RCCCarControllerV2>().steerHelper += raceId;
        }
    }
    public void SetWaypointsCount(int count)
    {
        countOfWaypoints = count;
    }

    /// <summary>
    /// Records the player's checkpoint and stamps its time in row 0 of times.
    /// </summary>
    public void SetLastCheckPoint(int id)
    {
		playerLastCheckPoint = id;

        SetTimeAtPoint(0, id);
    }

    IEnumerator Calculate()
    {
        // The cached WaitForSeconds is reused on every pass. The loop ends at the first wake after
        // the component is disabled.
        while (enabled)
        {
            yield return time;
            CalculatePlaces();
        }
    }

    void CalculatePlaces()
    {
        // The place is 1 plus the number of bots ahead. A bot counts as ahead if it has more laps,
        // or has the same laps and more points, or has the same laps and points but is closer to
        // the player's next checkpoint. Because && binds tighter than ||, those are the three
        // alternatives. For example, one bot a lap ahead and one behind gives place 2.
        playerPlace = 1;

        for (int i = 1; i < getPoints.Length; i++)
        {
            if (Vector3.Distance(player.position, GameController.Instance.missionManager.taskController.GetNextCheckPointPosition()) > Vector3.Distance(aiControllers[i-1].transform.position, GameController.Instance.missionManager.taskController.GetNextCheckPointPosition())
                && getPoints[i] == getPoints[0] && laps[i] == laps[0] || getPoints[i] > getPoints[0] && laps[i] == laps[0] ||
                laps[i] > laps[0])
            {
                playerPlace++;
            }
        }

        GameController.Instance.gameMenu.SetPlaceText(playerPlace);
    }

    public void SetTimeAtPoint(int racerId, int checkpointId)
    {
        // Time is stored as whole seconds since startup. Nothing is stored before Init creates the
        // array. Outside Lap mode the array has a single row, so only racerId 0 fits.
        timer = (int)Time.time;
        if (times != null)
            times[racerId, checkpointId] = timer;
    }

    public int CheckFinalPlace()
    {
        CalculatePlaces();
        return playerPlace;
    }


    public void SetGetPoint(int racerId, int checkpointId)
    {
        // Nothing is counted before Init. A lap is counted once a racer's points reach the
        // waypoint count minus one, or the checkpoint count minus one when there are no bots. For
        // example, with 10 waypoints the 9th point adds a lap, sets the counts back to 0 and
        // clears that racer's visited checkpoints.
        if (getPoints != null)
        {
            lastCheckpoints[racerId]++;
            getPoints[racerId]++;
            if (aiControllers.Length > 0)
            {
                if (getPoints[racerId] == aiControllers[0].waypointsContainer.waypoints.Count-1)
                {
                    GameController.Instance.missionManager.taskController.ZeroVisitedCheckpoint(racerId);
                    laps[racerId]+=1;
                    getPoints[racerId] = 0;
                    lastCheckpoints[racerId] = 0;

                }
            }
            else
            {
                if (getPoints[racerId] == GameController.Instance.missionManager.thisMission.checkpoints.childCount-1)
                {
					GameController.Instance.missionManager.taskController.ZeroVisitedCheckpoint(racerId);
					laps[racerId] += 1;
					getPoints[racerId] = 0;
					lastCheckpoints[racerId] = 0;
                }
            }
		}
    }
    
}

/*
 * Runs a countdown shown on a UI text. StartTimer sets the seconds, shows TimerGO and starts a
 * coroutine that redraws the text and waits a second per tick. At zero it hides TimerGO, clears
 * the coroutine handle and invokes TimeEnd. StopTimerForced ends it early without invoking
 * TimeEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class Timer : MonoBehaviour
{

    public Text timerText;
    public int startTime = 180;
    public Action TimeEnd;
    private string m = string.Empty;
    private string s = string.Empty;
    public GameObject TimerGO;
    private Coroutine timerCoroutine;
    private int mI;

    private void Awake()
    {
        // An empty handler lets TimeEnd() at the end run without listeners added by +=.
        TimeEnd += () => { };
    }

    void Start()
    {

    }

    public void StartTimer(int duration, bool isNeedStartWait)
    {
        // A call while a countdown is running is ignored, including its new duration.
        if (timerCoroutine == null)
        {
            startTime = duration;
            TimerGO.SetActive(true);
            timerCoroutine = StartCoroutine(TimerTick(isNeedStartWait));
        }
        
    }

    IEnumerator TimerTick(bool isNeedStartWait)
    {
        SetTimeText();
        if (isNeedStartWait)
            yield return new WaitForSeconds(3f);
        WaitForSeconds time = new WaitForSeconds(1f);

        while (startTime > 0)
        {
            SetTimeText();
            yield return time;
            // The decrement comes after the wait, so each value stays on screen for one second.
            startTime--;
        }
        TimerGO.SetActive(false);
        timerCoroutine = null;

        TimeEnd();
    }

    void SetTimeText()
    {
        mI = startTime / 60;
        m = mI.ToString();
        // Float modulo of a whole number prints without decimals, e.g. 65 gives "5", shown as
        // "1:05".
        s = (startTime % 60.0f).ToString();
        if (mI>0)
            timerText.text = string.Format("{0}:{1}", m, s.Length == 1 ? ("0" + s) : s);
        else
            timerText.text = s;
    }

    public void DeactivateTimer()
    {
        timerText.gameObject.SetActive(false);
    }

    public void StopTimerForced()
    {
        if (timerCoroutine != null)
        {
            TimerGO.SetActive(false);
            StopCoroutine(timerCoroutine);
            timerCoroutine = null;
        }
    }
}

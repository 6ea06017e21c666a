/*
 * Adds frame time to pastTime on each Update while timing is on and the timer is not done, and
 * shows it through GetTimeText. Done freezes the count and passes the time and a scramble code to
 * an optional one-off callback, then to each registered one; until StartTiming runs, isDone makes
 * stop, pause and resume do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;

public class Timer : MonoBehaviour
{
    public Text text;
    public bool isDone;
    public bool timing;
    public float pastTime;

    private List<TimeingDoneCallback> doneCallbacks = new List<TimeingDoneCallback>();

    /// <summary>
    /// Clears pastTime only when not already timing, so a call while running keeps counting.
    /// </summary>
    public void StartTiming()
    {
        isDone = false;
        if (!timing)
        {
            pastTime = 0;
        }
        timing = true;
    }
    public void StopTiming()
    {
        if (isDone)
        {
            return;
        }
        timing = false;
        pastTime = 0;
        SetText();
    }
    public void PauseTiming()
    {
        if (isDone)
        {
            return;
        }
        timing = false;
    }
    public void ResumeTiming()
    {
        if (isDone)
        {
            return;
        }
        // Zero pastTime means stopped or never started, so nothing resumes.
        if (pastTime != 0)
        {
            timing = true;
        }
    }
    public void Done(string scrambleCode,TimeingDoneCallback callback = null)
    {
        isDone = true;
        timing = false;
        if (callback != null)
        {
            callback(pastTime, scrambleCode);
        }
        for (int i = 0; i < doneCallbacks.Count; i++)
        {
            if (doneCallbacks[i] != null)
            {
                doneCallbacks[i](pastTime, scrambleCode);
            }
        }
    }
    public void AddDoneCallback(TimeingDoneCallback callback)
    {
        doneCallbacks.Add(callback);
    }
    void Update()
    {
        if (timing && !isDone)
        {
            pastTime += Time.deltaTime;
            SetText();
        }
    }

    private void SetText()
    {
        text.text = GetTimeText(pastTime);
    }
    /// <summary>
    /// Invariant culture keeps the separator a '.'; the whole seconds get a size tag, so 12.5
    /// becomes &lt;size=100&gt;12&lt;/size&gt;.50.
    /// </summary>
    public static string GetTimeText(float time)
    {
        var text = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", time);
        var index = text.IndexOf('.');
        var headerText = text.Substring(0, index);
        var key = text.Substring(0, index + 1);
        return text.Replace(key, string.Format("<size=100>{0}</size>.", headerText));
    }

    public delegate void TimeingDoneCallback(float pastTime, string scrambleCode);
}

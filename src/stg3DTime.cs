using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's timers. A timer calls back with its id after each delay, count times; ids never
/// repeat, even after clearAllTimers. Timers count only while a fight runs.
/// </summary>
public class stg3DTime : MonoBehaviour
{
    public static stg3DTime time;

    class timerItem
    {
        public int id;
        public float delay;
        public float elapsed;
        public int leftCount;
        public System.Action<int> callback;
    }

    List<timerItem> timers = new List<timerItem>();
    int lastTimerID = 0;

    void Awake()
    {
        time = this;
    }

    public int AddTimer(float delay, int count, System.Action<int> callback)
    {
        lastTimerID++;
        timers.Add(new timerItem { id = lastTimerID, delay = delay, leftCount = count, callback = callback });
        return lastTimerID;
    }

    public void clearAllTimers()
    {
        timers.Clear();
    }

    /// <summary>The timers still pending; one leaves the count before its last call.</summary>
    public int getTimersCount()
    {
        return timers.Count;
    }

    void Update()
    {
        if (!idleHeroGameManager.Instance.isGameStarted)
        {
            return;
        }

        foreach (timerItem timer in timers.ToArray())
        {
            if (!timers.Contains(timer))
            {
                continue;
            }
            timer.elapsed += Time.deltaTime;
            if (timer.elapsed >= timer.delay)
            {
                timer.elapsed -= timer.delay;
                timer.leftCount--;
                if (timer.leftCount <= 0)
                {
                    timers.Remove(timer);
                }
                timer.callback(timer.id);
            }
        }
    }
}

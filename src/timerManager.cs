using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timers on game time, fired from Update; ids start at 1. Callbacks may add or cancel timers.
/// </summary>
public class timerManager : MonoBehaviour
{
    public delegate void TimerCallback(int timerID, object userData);

    class Timer
    {
        public int id;
        public float left, interval;
        public TimerCallback cb;
        public object data;
    }

    static timerManager instance;
    readonly List<Timer> timers = new List<Timer>();
    int nextId = 1;

    public static timerManager GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("timerManager");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<timerManager>();
        }
        return instance;
    }

    // Once, delay seconds from now.
    public int addTimer(float delay, TimerCallback cb, object userData = null)
    {
        return add(delay, 0, cb, userData);
    }

    // After delay seconds, then every interval seconds until cancelled.
    public int addTimer(float delay, float interval, TimerCallback cb)
    {
        return add(delay, interval, cb, null);
    }

    int add(float delay, float interval, TimerCallback cb, object data)
    {
        Timer t = new Timer { id = nextId++, left = delay, interval = interval, cb = cb, data = data };
        timers.Add(t);
        return t.id;
    }

    public void cancelTimer(int id)
    {
        timers.RemoveAll(t => t.id == id);
    }

    void Update()
    {
        foreach (Timer t in timers.ToArray())
        {
            // Skipped when cancelled by an earlier callback of this frame. Due within 1e-4 s: a sum of
            // float frame times falls a hair short (0.5 s is 15 frames of 1/30, as tweens count it).
            if (!timers.Contains(t) || (t.left -= Time.deltaTime) > 1e-4f)
                continue;
            if (t.interval > 0)
                t.left += t.interval;
            else
                timers.Remove(t);
            try { t.cb(t.id, t.data); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}

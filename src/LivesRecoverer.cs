/*
 * Refills lives over time and across scenes: one persistent instance, made on first use, runs a
 * once-per-second coroutine that adds a life per nextLiveTime seconds since a saved timestamp,
 * caps at Settings.maxLives and writes the count back to preferences. The timestamp is saved when
 * lives first drop below the cap and deleted when full, so time spent with the game closed also
 * counts. With infinite lives the coroutine is not started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LivesRecoverer : MonoBehaviour
{
    private static LivesRecoverer instance;

    /// <summary>
    /// AddComponent runs Awake at once, which sets instance and keeps the object across scene
    /// loads.
    /// </summary>
    public static LivesRecoverer Instance()
    {
        if(instance == null)
        {
            GameObject go = new GameObject("LivesRecoverer");
            instance = go.AddComponent<LivesRecoverer>();
        }

        return instance;
    }

    public int lives;

    public bool infinitLives { get; private set; }
    DateTime liveTimer;

    public float timeToNextLive;//will be -1 if lives == maxLives
    public float nextLiveTime = 120;//2 min

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
    void Start()
    {
        timeToNextLive = -1;

        string lastTimeStampString = "";
        // With no saved timestamp, liveTimer stays default until Job sets it when lives drop below
        // the cap.
        if (MyPlayerPrefs.HasKey(MyPlayerPrefs.Variables.LastTimeStamp))
        {
            lastTimeStampString = MyPlayerPrefs.GetValue<string>(MyPlayerPrefs.Variables.LastTimeStamp, lastTimeStampString);
            if (!DateTime.TryParse(lastTimeStampString, out liveTimer))
            {
                liveTimer = DateTime.Now;
                MyPlayerPrefs.SetValue<string>(MyPlayerPrefs.Variables.LastTimeStamp, liveTimer.ToString());
            }
        }

        infinitLives = MyPlayerPrefs.GetValue<bool>(MyPlayerPrefs.Variables.IsInfinityLives, false);
        if(!infinitLives)
            StartCoroutine(Job());
    }

    IEnumerator Job()
    {
        bool hasKey = MyPlayerPrefs.HasKey(MyPlayerPrefs.Variables.LastTimeStamp);

        while (true)
        {
            // Re-read each tick, so a Lives value written elsewhere is picked up within a second.
            lives = MyPlayerPrefs.GetValue(MyPlayerPrefs.Variables.Lives, Settings.maxLives);
            if (lives >= Settings.maxLives || infinitLives)
            { 
                // hasKey mirrors whether LastTimeStamp exists, so the key is deleted or written
                // only on a change, not every tick.
                if(hasKey)
                {
                    hasKey = false;
                    MyPlayerPrefs.DeleteKey(MyPlayerPrefs.Variables.LastTimeStamp);
                }

                //maxLives
                timeToNextLive = -1;
                yield return null;

                continue;
            }
            else
            {
                if (!hasKey)
                {
                    hasKey = true;
                    liveTimer = DateTime.Now;
                    MyPlayerPrefs.SetValue<string>(MyPlayerPrefs.Variables.LastTimeStamp, liveTimer.ToString());
                }
            }

            TimeSpan delta = DateTime.Now.Subtract(liveTimer);
            float totalSeconds = (float)delta.TotalSeconds;

            int addLives = 0;
            // Counts whole intervals: 290 s elapsed with nextLiveTime 120 gives 2 lives and 50 s
            // left, so timeToNextLive becomes 70.
            while (totalSeconds >= nextLiveTime)
            {
                addLives++;
                totalSeconds -= nextLiveTime;
            }

            if (addLives > 0)
            {
                // The timer is moved on by the whole intervals counted, so the leftover seconds count
                // towards the next life, as the countdown shows.
                liveTimer = DateTime.Now.AddSeconds(-totalSeconds);
                MyPlayerPrefs.SetValue<string>(MyPlayerPrefs.Variables.LastTimeStamp, liveTimer.ToString());
            }

            if (lives < Settings.maxLives)
            {
                lives += addLives;

                // Refills never lift lives past maxLives.
                if (lives > Settings.maxLives)
                {
                    lives = Settings.maxLives;
                }
            }

            if (lives >= Settings.maxLives || infinitLives)
            {
                timeToNextLive = -1;
            }
            else
            {
                timeToNextLive = (nextLiveTime - totalSeconds);
            }

            MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.Lives, lives);
            yield return new WaitForSeconds(1);
        }
    }

    public void InfinitLives()
    {
        // The name form stops only a Job started by name, not the one Start began; that one sees
        // infinitLives and refills nothing more.
        StopCoroutine("Job");
        infinitLives = true;
        MyPlayerPrefs.SetValue<int>(MyPlayerPrefs.Variables.Lives, 9999);
    }
}

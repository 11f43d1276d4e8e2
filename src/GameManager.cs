/*
 * Keeps the daily chest schedule and the time it was last checked, and saves both to a text file
 * in the persistent data path. Every frame, Update replaces the schedule when a new day begins at
 * 6 o'clock and flags the chest and character periods that begin at 6, 12 and 18 o'clock. It shows a
 * chest toast when one became available, then stores the current time. OnEnable loads saved state
 * first, and every save rewrites the whole file.
 */
using UnityEngine;
using System.IO;
using System;

public class GameManager : SingletonBehavior<GameManager> {


    static string GAME_MANAGER_SAVE_FILE_NAME = "GameManagerState";

    public DateTime LastDateTime;
    public DailyRewards DailyRewards;

    /// <summary>
    /// Cleared on each CheckNewPeriods call, so they stay true only for the frame in which a
    /// boundary is crossed.
    /// </summary>
    bool m_IsNewChestPeriod, m_IsNewSenseiPeriod;
    public bool IsNewChestPeriod {get { return m_IsNewChestPeriod; }}
    public bool IsNewSenseiPeriod {get { return m_IsNewSenseiPeriod; }}
    /// <summary>
    /// Set when a chest became available; CheckNewPeriods shows one toast and then clears it.
    /// </summary>
    bool m_Notify;

    void OnEnable()
    {
        LoadGameManager();
        if (IsAnyChestAvailable())
        {
            m_Notify = true;
        }
    }


	// Update is called once per frame
	void Update () {
        if (IsNewDay())
        {
            renewDailyRewards();
        }
        CheckNewPeriods();
        // Stored after the checks so the next frame compares against this frame's time.
        LastDateTime = DateTime.Now;
	}



    
    bool IsNewDay()
    {
        // Days begin at 6 o'clock, as the periods and countdowns do, and the year counts too:
        // 18 hours on, 6 o'clock falls on midnight. Moving forward also works on an unset time.
        return DateTime.Now.AddHours(18).Date != LastDateTime.AddHours(18).Date;
    }
    void renewDailyRewards()
    {
        DailyRewards = new DailyRewards();
    }

    public void Cheat()
    {
        renewDailyRewards();
        m_IsNewChestPeriod = true;
        m_IsNewSenseiPeriod = true;
        m_Notify = IsAnyChestAvailable();
        SaveGameManager();
    }

    void CheckNewPeriods()
    {
        m_IsNewChestPeriod = false;
        m_IsNewSenseiPeriod = false;
        // For example, last seen at 23:00 on day 100 and now 07:00 on day 101: a later day at or
        // after 6 o'clock counts as a new chest period.
        if (DateTime.Now.Year > LastDateTime.Year ||
            (DateTime.Now.DayOfYear > LastDateTime.DayOfYear &&
            DateTime.Now.Hour >= 6))
        {
            m_IsNewChestPeriod = true;
        }


        //its like a new day
        if (LastDateTime.Hour < 6 && DateTime.Now.Hour >= 6)
        {
            m_IsNewChestPeriod = true;
            m_IsNewSenseiPeriod = true;
            DailyRewards = new DailyRewards();
            m_Notify = IsAnyChestAvailable();
        }
        //12pm
        if (LastDateTime.Hour < 12 && DateTime.Now.Hour >= 12)
        {
            m_IsNewChestPeriod = true;
            m_Notify = IsAnyChestAvailable();
        }
        //6pm
        if (LastDateTime.Hour < 18 && DateTime.Now.Hour >= 18)
        {
            m_IsNewChestPeriod = true;
            m_Notify = IsAnyChestAvailable();
        }
        if (m_Notify)
        {
            GameToastManager.Instance.AddChestAvailableToast();
            m_Notify = false;
        }
    }

    public GameChest[] GetChestsForCurrentPeriod()
    {
        // Hours 0 to 11 use period 0, hours 12 to 17 period 1 and hours 18 to 23 period 2.
        return DailyRewards.Schedule[(DateTime.Now.Hour < 12) ? 0 : ((DateTime.Now.Hour < 18) ? 1 : 2 )];
    }

    public string GetNextPartUnlockTime ()
    {
        int hours, minutes, seconds;
        int currentHour = DateTime.Now.Hour;
        // The next boundary is 12 in the morning, 18 in the afternoon and 6 in the evening or at
        // night.
        int nextPeriodHour = (currentHour >= 6 && currentHour < 18) ? ((currentHour < 12) ? 12 : 18) : 6;

        // Counts the whole hours left before the boundary, then the minutes and seconds left in
        // the current hour. At 14:20:30 the result is "03:39:29"; at 20:00:00 hours is 6 - 20 - 1
        // + 24 = 9.
        hours = nextPeriodHour - currentHour - 1;
        if (hours < 0)
        {
            hours += 24;
        }
        
        minutes = 59 - DateTime.Now.Minute;
        seconds = 59 - DateTime.Now.Second;

        return string.Format("{0}:{1}:{2}", hours.ToString("D2"), minutes.ToString("D2"), seconds.ToString("D2"));
    }
    public string GetNextSenseiUnlockTime()
    {
        int hours, minutes, seconds;

        // Counts down to 6 o'clock: at 08:15:00 hours is 5 - 8 + 24 = 21, giving "21:44:59".
        hours = 5 - DateTime.Now.Hour;
        if (hours < 0)
        {
            hours += 24;
        }

        minutes = 59 - DateTime.Now.Minute;
        seconds = 59 - DateTime.Now.Second;

        return string.Format("{0}:{1}:{2}", hours.ToString("D2"), minutes.ToString("D2"), seconds.ToString("D2"));
    }
    public void SetSenseiOpened()
    {
        DailyRewards.SenseiChestOpened = true;
        SaveGameManager();
    }

    public void SaveGameManager()
    {
        string persistentFilePath = Path.Combine(Application.persistentDataPath, GAME_MANAGER_SAVE_FILE_NAME);
        using (FileStream stream = File.Open(persistentFilePath, FileMode.Create))
        {
            using (StreamWriter streamWriter = new StreamWriter(stream))
            {
                // The line order must match LoadGameManager: file time, character flag, then the
                // type and opened flag of each of the six chests.
                streamWriter.WriteLine(DateTime.Now.ToFileTime().ToString());
                streamWriter.WriteLine(DailyRewards.SenseiChestOpened.ToString());
                for (int i = 0; i < 6; ++i)
                {
                    streamWriter.WriteLine(DailyRewards.Schedule[i / 2][i % 2].Type.ToString());
                    streamWriter.WriteLine(DailyRewards.Schedule[i / 2][i % 2].Opened.ToString());
                }               
                streamWriter.Close();
            }
        }
    }

    void LoadGameManager()
    {
        // Gives the loop below existing chests to fill, and is the state kept when no file exists.
        DailyRewards = new DailyRewards(); // use a fresh one in case no state saved        
        string persistentFilePath = Path.Combine(Application.persistentDataPath, GAME_MANAGER_SAVE_FILE_NAME);
        if (File.Exists(persistentFilePath))
        {

            FileStream stream = null;
            StreamReader streamReader = null;
            try
            {
                stream = File.Open(persistentFilePath, FileMode.Open);
                streamReader = new StreamReader(stream);

                long timeBinary = long.Parse(streamReader.ReadLine());
                LastDateTime = DateTime.FromFileTime(timeBinary);

                DailyRewards.SenseiChestOpened = bool.Parse(streamReader.ReadLine());
                for (int i = 0; i < 6; ++i)
                {
                    DailyRewards.Schedule[i/2][i%2].Type = (GameChestType) Enum.Parse(typeof(GameChestType),streamReader.ReadLine());
                    DailyRewards.Schedule[i/2][i%2].Opened = bool.Parse(streamReader.ReadLine());
                }
                stream.Close();
                streamReader.Close();

            }
            catch//reset all user progress
            {
                // Any read or parse error ends up here; LastDateTime may already hold the saved
                // time while the schedule is replaced below.
                if (stream != null)
                {
                    stream.Close();
                }
                if (streamReader != null)
                {
                    streamReader.Close();
                }
                Debug.LogError("Could not load GameManager. Resetting state.");

                DailyRewards = new DailyRewards();
            }

        }
        // Writes the state back in every case, which also stamps the current time.
        SaveGameManager();
    }

    public bool IsAnyChestAvailable()
    {
        GameChest[] curChests = GetChestsForCurrentPeriod();

        // Returns true if either current chest is unopened while some regular part is still
        // locked, or if the character chest is unopened while some character is still locked.
        if (!curChests[0].Opened || !curChests[1].Opened)
        {
            if (!UnlocksManager.Instance.CheckAllRegularPartsUnlocked())
            {
                return true;
            }
        }
        if(!DailyRewards.SenseiChestOpened)
        {
            if (!UnlocksManager.Instance.CheckAllSenseisUnlocked())
            {
                return true;
            }
        }
        return false;
    }

}

/*
 * Runs the live-stream feature. Once enabled, unlocked departments each grow stars on a cooldown,
 * and the player collects them into a saved total. Opening a stream spends ten stars and starts a
 * countdown during which no stars spawn. Per-department timers and star counts, the countdown and
 * the spawned star objects are not saved and start empty on every load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

/// <summary>
/// 直播方法
/// </summary>
public class DataLive : DataBase
{
    public static class EventType
    {
        public static string NUM_CHANGE = "NUM_CHANGE";
        public static string OPENLIVE = "OPENLIVE";
        public static string ISFIRSTOPEN = "ISFIRSTOPEN";

        public static string LOCK_CHANGE = "LOCK_CHANGE";
        public static string LIVE_END = "LIVE_END";
        public static string ClickLiveMoney = "ClickLiveMoney";
    }
    //摄影机上的星星
    int starsNum;
    public int StarsNum
    {
        get
        {
            return starsNum;
        }
    }
    //第一次开播
    bool isFirstOpen;
    public bool IsFirstOpen
    {
        get
        {
            return isFirstOpen;
        }
    }
    //陪产室的计时
    Dictionary<string, int> timeList = new Dictionary<string, int>();
    //陪产室产出的星
    Dictionary<string, int> numList = new Dictionary<string, int>();
    List<GameObject> StarsList = new List<GameObject>();

    //陪产室是否解锁
    bool isLock;
    public bool IsLock
    {
        get
        {
            return isLock;
        }
    }

    /// <summary>
    /// Remaining ticks of the running stream; zero means no stream is running.
    /// </summary>
    int OverallTime;

    public override void InitData(JToken dataInfo)
    {
        starsNum = dataInfo["StarsNum"] == null ? 0 : (int)dataInfo["StarsNum"];
        isFirstOpen = dataInfo["IsFirstOpen"] != null && (bool)dataInfo["IsFirstOpen"];
        isLock = dataInfo["IsLock"] != null && (bool)dataInfo["IsLock"];
    }

    JToken config;
    public override void InitRefresh()
    {
        this.config = Game.MyUtils.Config.Live;
        OverallTime = 0;
        JArray departments = (JArray)Game.MyUtils.Config.BaseValue["Department"];
        foreach (JToken item in departments)
        {
            string department = (string)item;
            // InitRefresh must run only once, because Add throws on a department name that is
            // already present.
            this.timeList.Add(department, 0);
            this.numList.Add(department, 0);
        }
    }

    public override void OnDayChange()
    {
    }


    public JToken GetInfo()
    {
        return this.config;
    }

    public int GetMaxNum()
    {
        return (int)this.config["NeedClickTimes"];
    }

    public void AddNum(string name)
    {
        starsNum++;
        // Collecting moves one star from the room's count to the total, and the room count stays
        // at zero or above.
        numList[name]--;
        if (numList[name] <= 0)
        {
            numList[name] = 0;
        }
        this.Emit(EventType.NUM_CHANGE, starsNum);
    }

    public void OpenLive()
    {
        // Ten stars are spent, and the total floors at zero instead of going negative.
        starsNum -= 10;
        if (starsNum <= 0)
        {
            starsNum = 0;
        }
        OverallTime = (int)config["OverallTime"];
        if (!isFirstOpen)
        {
            isFirstOpen = true;
            this.Emit(EventType.ISFIRSTOPEN, isFirstOpen);
        }
        // The keys are copied into a list so the values can be reset while looping.
        List<string> keyList = new List<string>(numList.Keys);
        for (int j = 0; j < keyList.Count; j++)
        {
            string department = keyList[j];
            numList[department] = 0;
        }
        foreach (var item in StarsList)
        {
            GameObject.Destroy(item);
        }
        StarsList.Clear();
        Emit(EventType.OPENLIVE, null);
    }
    public void Lock()
    {
        this.isLock = true;
        this.Emit(EventType.LOCK_CHANGE, isLock);
    }

    public BigNumber GetProfit()
    {
        BigNumber minuteRevenue = Game.DataManager.DataMap.GetMinuteRevenue(true);
        float per = (float)this.config["InComePer"];
        return minuteRevenue.Clone().Multi(per);
    }
    public BigNumber GetEndProfit(bool isAD = false)
    {
        // The ending reward is five times the per-minute profit, multiplied again for an ad:
        // profit 100 gives 500, and with Multiplier 3 it gives 1500.
        BigNumber profit = GetProfit().Clone().Multi(5);
        if (isAD)
        {
            int mul = (int)this.config["Multiplier"];
            profit.Multi(mul);
        }
        return profit;
    }
    public void ClickLiveMoney()
    {
        Emit(EventType.ClickLiveMoney, null);
    }



    public override void AddTick(long tick)
    {
        // Despite its name, isLock being true is the state in which stars spawn and the countdown
        // runs; Lock sets it.
        if (!isLock)
        {
            return;
        }
        if (OverallTime > 0)
        {
            this.OverallTime--;
            // The countdown ends the stream on the tick it reaches zero, and nothing spawns on
            // that tick.
            if (OverallTime <= 0)
            {
                OverallTime = 0;
                Emit(EventType.LIVE_END, null);
                return;
            }
        }
        else
        {
            List<string> keyList = new List<string>(timeList.Keys);
            List<string> readyRooms = new List<string>();
            for (int j = 0; j < keyList.Count; j++)
            {
                string department = keyList[j];
                // Only departments unlocked in the map accumulate time.
                if (Game.DataManager.DataMap.LockInfo[department])
                {
                    timeList[department]++;
                    int coolDownTime = (int)this.config["CoolDownTime"];
                    if (timeList[department] >= coolDownTime)
                    {
                        // A room at its VenueNum cap keeps its timer past the cooldown, so it
                        // becomes ready on the first tick after a star is collected there.
                        int num = (int)this.config["VenueNum"];
                        if (numList[department] < num)
                        {
                            timeList[department] = 0;
                            readyRooms.Add(department);
                        }
                    }
                }
            }
            if (readyRooms.Count > 0)
            {
                // Only one star spawns per tick. If two rooms are ready together, both timers
                // reset, but only one randomly chosen room gets the star and its object.
                int index = UnityEngine.Random.Range(0, readyRooms.Count);
                string department = readyRooms[index];
                numList[department]++;
                GameObject go = Game.MyUtils.Project.LoadStars(department);
                StarsList.Add(go);
            }
        }
    }
}

/*
 * Tracks each entrance gate's level and queue capacity in a saved list of dictionaries with keys
 * level and LineUpMax, one per row of the Gate lock config, where level 0 means locked. Level
 * values index the Gate info rows as level minus one. A separate unsaved counter tracks people
 * waiting. Changes are announced through LEVEL_CHANGE, carrying the gate index, and
 * WAITNUM_CHANGE, carrying the count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

/// <summary>
/// 入口方法
/// </summary>
public class DataGate : DataBase
{
    public static class EventType
    {
        public static string LEVEL_CHANGE = "LEVEL_CHANGE";
        public static string WAITNUM_CHANGE = "WAITNUM_CHANGE";
    }


    List<Dictionary<string, int>> info = new List<Dictionary<string, int>>();
    public List<Dictionary<string, int>> Info
    {
        get
        {
            return this.info;
        }
    }

    int waitNum;

    public override void InitData(JToken dataInfo)
    {
        if (dataInfo["Info"] != null)
        {
            // Round-trips the saved token through a JSON string to turn it into typed
            // dictionaries.
            string infoStr = JsonConvert.SerializeObject(dataInfo["Info"]);
            info = JsonConvert.DeserializeObject<List<Dictionary<string, int>>>(infoStr);
        }
    }

    public override void InitRefresh()
    {
        JToken config = Game.MyUtils.Config.Gate;
        // Only a fresh save builds the list: one locked entry per lock row, then gate 0 opened at
        // level 1 with its LineUpMax taken from info row 0.
        if (info.Count <= 0)
        {

            JArray locks = (JArray)config["lock"];
            for (int i = 0; i < locks.Count; i++)
            {
                Dictionary<string, int> gateInfo = new Dictionary<string, int>()
                {
                    {"level",0},
                    {"LineUpMax",0}
                };
                this.info.Add(gateInfo);
            }
            JArray levelConfig = (JArray)config["info"];
            info[0]["level"] = 1;
            this.info[0]["LineUpMax"] = (int)levelConfig[info[0]["level"] - 1]["LineUpMax"];
        }
    }

    public override void OnDayChange()
    {
    }

    public int GetWaitNum()
    {
        return waitNum;
    }

    public void AddWaitNum()
    {
        waitNum++;
        this.Emit(EventType.WAITNUM_CHANGE, waitNum);
    }

    public void SubWaitNum()
    {
        // The wait count never goes below zero and is not saved, so it starts at zero on each
        // load.
        waitNum--;
        if (waitNum <= 0)
        {
            waitNum = 0;
        }
        this.Emit(EventType.WAITNUM_CHANGE, waitNum);
    }

    public int GetPeopleNum()
    {
        int total = 0;
        foreach (var item in this.Info)
        {
            total += item["LineUpMax"];
        }
        return total;
    }

    public float GetMinVolume(int index)
    {
        JArray config = (JArray)Game.MyUtils.Config.Gate["info"];
        int level = info[index]["level"];
        if (level - 1 >= 0)
        {
            int num = (int)config[level - 1]["MinVolume"];

            // Converts a per-minute figure into seconds per person: MinVolume 30 gives 1 / 0.5 =
            // 2. A locked gate returns -1.
            return 1f / (num / 60.0f);
        }
        return -1;
    }

    public int GetMinPeople(int index)
    {
        JArray config = (JArray)Game.MyUtils.Config.Gate["info"];
        int level = info[index]["level"];
        if (level - 1 >= 0)
        {
            return (int)config[level - 1]["MinVolume"];
        }
        // A locked gate falls back to the level-1 row.
        return (int)config[0]["MinVolume"];
    }
    public int GetMaxPeople()
    {
        int total = 0;
        JArray config = (JArray)Game.MyUtils.Config.Gate["info"];
        foreach (var item in info)
        {
            int level = item["level"];
            // Locked gates add nothing to the total.
            if (level - 1 >= 0)
            {
                total += (int)config[level - 1]["MinVolume"];
            }
        }
        return total;
    }
    public BigNumber GetMoneyNum(int index)
    {
        BigNumber bigNumber = new BigNumber();
        JArray config = (JArray)Game.MyUtils.Config.Gate["info"];
        int level = info[index]["level"];
        if (level - 1 >= 0)
        {
            int gateNo = index + 1;
            // Reads a per-gate column from the gate's level row. For example, index 1 at level 3
            // reads info row 2, key Gate2Upgrade. A locked gate gets a new empty BigNumber.
            bigNumber = (BigNumber)config[level - 1]["Gate" + gateNo + "Upgrade"];
        }
        return bigNumber;
    }
    public BigNumber GetLockNum(int index)
    {
        JArray config = (JArray)Game.MyUtils.Config.Gate["lock"];
        return (BigNumber)config[index]["UnlockPrice"];
    }
    public void LevelUp(int index)
    {
        if (!IsMax(index))
        {
            // LineUpMax is set only in InitRefresh and UnLock, not here. The event fires even when
            // the gate is already at max.
            info[index]["level"]++;
        }
        this.Emit(EventType.LEVEL_CHANGE, index);
    }
    public void UnLock(int index)
    {
        info[index]["level"] = 1;
        JArray config = (JArray)Game.MyUtils.Config.Gate["info"];
        this.info[index]["LineUpMax"] = (int)config[info[index]["level"] - 1]["LineUpMax"];
        this.Emit(EventType.LEVEL_CHANGE, index);
    }



    public bool IsMax(int index)
    {
        JArray config = (JArray)Game.MyUtils.Config.Gate["info"];
        // A gate is at max once its level reaches the number of info rows.
        if (info[index]["level"] >= config.Count)
        {
            return true;
        }
        return false;
    }
    public override void AddTick(long tick)
    {

    }
}

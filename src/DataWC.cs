/*
 * Keeps the WC facility's upgrade state: a facility level and a time level, both 1-based, plus
 * in-use and waiting counters. InitData restores the two levels from saved JSON. InitRefresh must
 * run before GetInfo or any level-up call, because those index the WC config that InitRefresh
 * loads. Every Add, Sub and level-up call emits its matching event with the new value, so
 * listeners can react.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Umeng;

public class DataWC  : DataBase
{
    public static class EventType
    {
        public static string USEDNUM_CNANGE = "USEDNUM_CNANGE";
        public static string WAITNUM_CNANGE = "WAITNUM_CNANGE";
        public static string LEVEL_CHANGE = "LEVEL_CHANGE";
        public static string TIMELEVEL_CHANGE = "TIMELEVEL_CHANGE";
    }

    int level;
    public int Level
    {
        get { return level; }
    }
    int timeLevel;
    public int TimeLevel
    {
        get { return timeLevel; }
    }

    JToken config;
    public override void InitData(JToken dataInfo)
    {
        // A missing key falls back to level 1, which is the first config row.
        level = (dataInfo["Level"] == null) ? 1 : (int)dataInfo["Level"];
        timeLevel = (dataInfo["TimeLevel"] == null) ? 1 : (int)dataInfo["TimeLevel"];
    }

    public override void InitRefresh()
    {
        config = Game.MyUtils.Config.WC;
        usedNum = 0;
    }
    public override void OnDayChange()
    {
    }



    /// <summary>
    /// Merges the config row for the current level, info[level - 1], with the row for the current
    /// time level, time[timeLevel - 1]. For example, level 3 with time level 1 reads info[2] and
    /// time[0].
    /// </summary>
    public JToken GetInfo()
    {
        JArray info = (JArray)config["info"];
        JArray times = (JArray)config["time"];
        JToken l_info = info[level - 1];
        JToken l_times = times[timeLevel - 1];

        JObject ret = new JObject();

        ret.Add("Level", level);
        ret.Add("Desc", l_info["Des"]);
        ret.Add("Num", l_info["Num"]);
        ret.Add("QueueLength", l_info["QueueLength"]);
        ret.Add("CostCoins", l_info["CostCoins"]);

        ret.Add("TimeLevel", timeLevel);
        ret.Add("TimeDesc", l_times["Desc"]);
        ret.Add("ShittingTime", l_times["ShittingTime"]);
        ret.Add("TimeCostCoins", l_times["CostCoins"]);
        return ret;
    }

    private int usedNum;

    public int GetUsedNum()
    {
        return usedNum;
    }
    public void AddUsedNum()
    {
        usedNum ++;
        Emit(EventType.USEDNUM_CNANGE, usedNum);
    }
    public void SubUsedNum()
    {
        usedNum--;
        // Decrementing at 0 would give -1, so the counter is held at 0 and the event still fires.
        if (usedNum <= 0) { usedNum = 0; }
        Emit(EventType.USEDNUM_CNANGE, usedNum);
    }


    private int waitNum;

    public int GetWaitNum()
    {
        return waitNum;
    }
    public void AddWaitNum()
    {
        waitNum++;
        Emit(EventType.WAITNUM_CNANGE, waitNum);
    }
    public void SubWaitNum()
    {
        waitNum--;
        if (waitNum <= 0) { waitNum = 0; }
        Emit(EventType.WAITNUM_CNANGE, waitNum);
    }


    /// <summary>
    /// With five info rows, level 4 becomes 5, while level 5 would become 6 but is clamped back to
    /// 5. LEVEL_CHANGE is emitted in either case.
    /// </summary>
    public void LevelUp()
    {
        level++;
        if (IsMax())
        {
            JArray info = (JArray)config["info"];
            level = info.Count;
        }
        Emit(EventType.LEVEL_CHANGE, level);
    }
    public bool IsMax()
    {
        JArray info = (JArray)config["info"];
        if (level < info.Count)
        {
            return false;
        }
        return true;
    }

    public void TimeLevelUp()
    {
        timeLevel++;
        if (IsTimeMax())
        {
            JArray time = (JArray)config["time"];
            timeLevel = time.Count;
        }
        Emit(EventType.TIMELEVEL_CHANGE, timeLevel);
    }
    public bool IsTimeMax()
    {
        JArray time = (JArray)config["time"];
        if (timeLevel < time.Count)
        {
            return false;
        }
        return true;
    }

    public override void AddTick(long tick)
    {
    }
}

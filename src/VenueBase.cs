/*
 * Holds one venue's progression: level, capacity, time-consume and improve levels, the hired flag
 * and the display phase, all loaded from a save token in InitData. The config table is not set
 * here; a subclass assigns it in InitRefresh, as DataDeliveryRoom does, and most upgrades and
 * lookups read it, so it must be set first. Each upgrade raises its level, clamps it to the
 * matching config table, asks DataMap to recompute minute revenue and emits a change event. The
 * Get...Info methods turn the current levels into small JObjects, and GetTotalRevenue combines
 * them through FormulaUtils.
 */
using System;
using Newtonsoft.Json.Linq;
using static Game;
using UnityEngine;

public class VenueBase : DataBase
{
    public static class EventType
    {
        public static string LEVEL_CHANGE = "LEVEL_CHANGE";//等级改变了
        public static string CAPACITYLEVEL_CHANGE = "CAPACITYLEVEL_CHANGE";//容量改变了
        public static string TIMECONSUMELEVEL_CHANGE = "TIMECONSUMELEVEL_CHANGE";//制作周期改变了
        public static string USEDNUM_CHANGE = "USEDNUM_CHANGE";//占用量改变了
        public static string IMPROVELEVEL_CHANGE = "IMPROVELEVEL_CHANGE";//加工坊等级改变了
        public static string EMPLOY_CHANGE = "EMPLOY_CHANGE";//是否雇佣了月嫂
    }

    /// <summary>
    /// level counts from 1 and is matched against each info row's Lv. capacityLevel and
    /// timeConsumeLevel count from 1 and index their tables at level - 1. improveLevel counts from
    /// 0 and indexes its table directly. upPhase is a 0-based index into the upPhase table.
    /// </summary>
    protected long level;           //场馆等级
    protected int capacityLevel;    //容量升级
    protected int timeConsumeLevel; //制作周期
    protected int improveLevel;     //加工坊升级
    protected bool isEmploy;
    private int upPhase;
    protected JToken config;
    /// <summary>
    /// Not read by InitData, so it starts at 0 on each instance.
    /// </summary>
    protected int usedNum;//当前占用量
    protected string VenueName;//场馆的名称 用于查找场馆的升级配置表 


    public long Level { get { return level; } }
    public int CapacityLevel { get { return capacityLevel; } }
    public int TimeConsumeLevel { get { return timeConsumeLevel; } }
    public int ImproveLevel { get { return improveLevel; } }
    public bool IsEmploy { get { return isEmploy; } }
    public int UpPhase { get { return upPhase; } }

    public override void InitData(JToken dataInfo) {
        level = dataInfo["Level"] == null ? 1 : (long)dataInfo["Level"];
        capacityLevel = dataInfo["CapacityLevel"] == null ? 1 : (int)dataInfo["CapacityLevel"];
        timeConsumeLevel = dataInfo["TimeConsumeLevel"] == null ? 1 : (int)dataInfo["TimeConsumeLevel"];
        improveLevel = dataInfo["ImproveLevel"] == null ? 0 : (int)dataInfo["ImproveLevel"];
        isEmploy = dataInfo["IsEmploy"] == null ? false : (bool)dataInfo["IsEmploy"];
        upPhase = dataInfo["UpPhase"] == null ? 0 : (int)dataInfo["UpPhase"];
    }

    public override void InitRefresh() {
    }

    /// <summary>
    /// 跨日刷新
    /// </summary>
    public override void OnDayChange() {
    }

    /// <summary>
    /// 获取当前已使用量
    /// </summary>
    public int GetUsedNum() {
        return usedNum;
    }
    /// <summary>
    /// 增加使用量
    /// </summary>
    public void AddUsedNum() {
        usedNum += 1;
        Emit(EventType.USEDNUM_CHANGE, usedNum);
    }
    /// <summary>
    /// 减少使用量
    /// </summary>
    public void SubUsedNum() {
        usedNum -= 1;
        if (usedNum <= 0) { usedNum = 0; }
        Emit(EventType.USEDNUM_CHANGE, usedNum);
    }

    /// <summary>
    /// 等级提升
    /// </summary>
    public void LevelUp() {
        level += 1;
        // Caps level at the number of info rows, so with 20 rows a call at level 20 leaves it at
        // 20.
        if (IsMax()) {
            var info = (JArray)config["info"];
            level = info.Count;
        }
        //升级到下一阶段时 改变gif
        JArray phases = (JArray)config["upPhase"];
        // Picks the first phase whose MinLv..MaxLv range holds the new level and differs from the
        // current phase. With ranges 1-10 and 11-20 and upPhase 0, it switches to phase 1 when
        // level reaches 11 and reports the change through GA_SDK. With non-overlapping ranges, a
        // level that stays inside the current phase changes nothing.
        for (int i = 0; i < phases.Count; i++) {
            JToken phase = phases[i];
            var min = (int)phase["MinLv"];
            var max = (int)phase["MaxLv"];
            if (level >= min && level <= max && i != upPhase) {
                upPhase = i;
                MyUtils.GA_SDK.VenueStageLevel(VenueName, upPhase);
                break;
            }
        }
        // Revenue is recomputed before listeners hear of the new level.
        DataManager.DataMap.MinuteRevenue_Change();
        Emit(EventType.LEVEL_CHANGE, level);
    }

    /// <summary>
    /// 是不是 达到当前满级  
    /// </summary>
    public bool IsMax() {
        var table = config["info"];
        if (level < ((JArray)table).Count) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 容量提升
    /// </summary>
    public void CapacityUp() {
        capacityLevel += 1;
        if (IsCapacityMax()) {
            var info = (JArray)config["capacity"];
            capacityLevel = info.Count;
        }
        DataManager.DataMap.MinuteRevenue_Change();
        Emit(EventType.CAPACITYLEVEL_CHANGE, capacityLevel);
    }

    /// <summary>
    /// 是不是 达到当前满级  
    /// </summary>
    public bool IsCapacityMax() {
        var table = config["capacity"];
        if (capacityLevel < ((JArray)table).Count) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 制作周期
    /// </summary>
    public void TimeConsumeUp() {
        timeConsumeLevel += 1;
        if (IsTimeConsumeMax()) {
            var info = (JArray)config["timeConsume"];
            timeConsumeLevel = info.Count;
        }
        DataManager.DataMap.MinuteRevenue_Change();
        Emit(EventType.TIMECONSUMELEVEL_CHANGE, timeConsumeLevel);
    }

    /// <summary>
    /// 是不是 达到当前满级  
    /// </summary>
    public bool IsTimeConsumeMax() {
        var table = config["timeConsume"];
        if (timeConsumeLevel < ((JArray)table).Count) {
            return false;
        }
        return true;
    }


    /// <summary>
    /// 加工坊升级
    /// </summary>
    public void ImproveUp() {
        improveLevel += 1;
        if (IsImproveMax()) {
            var info = (JArray)config["improve"];
            // improve rows are 0-based, so the top level is Count - 1: with 4 rows the cap is 3,
            // and IsImproveMax is true from 3 on.
            improveLevel = info.Count - 1;
        }
        DataManager.DataMap.MinuteRevenue_Change();
        Emit(EventType.IMPROVELEVEL_CHANGE, improveLevel);
    }

    /// <summary>
    /// 是不是 达到当前满级  
    /// </summary>
    public bool IsImproveMax() {
        var table = config["improve"];
        if (improveLevel < ((JArray)table).Count - 1) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 雇佣月嫂
    /// </summary>
    public void EmployYuesao() {
        isEmploy = true;
        DataManager.DataMap.MinuteRevenue_Change();
        Emit(EventType.EMPLOY_CHANGE, isEmploy);
    }


    /// <summary>
    /// 获取当前等级升级配置
    /// </summary>
    public JToken GetLevelInfo() {
        JArray Info = (JArray)config["info"];
        JToken levelInfo = new JObject();
        // Scans every row and keeps the last one whose Lv equals level. If none match, levelInfo
        // stays an empty object.
        foreach (JToken item in Info) {
            if ((long)item["Lv"] == level) { levelInfo = item; }
        }
        var inter = new JObject();
        inter.Add("Level", level);
        // BaseProduction is stored as a float, which the BigNumber cast in GetTotalRevenue reads
        // through its plain-number path.
        inter.Add("BaseProduction", (float)levelInfo["BaseProduction"]);
        inter.Add("UpgradePrice", levelInfo["UpgradePrice"]);
        inter.Add("LevelMax", Info.Count);
        return inter;
    }

    /// <summary>
    /// 获取容量等级配置
    /// </summary>
    public JToken GetCapacityInfo() {
        JArray table = (JArray)config["capacity"];
        // Example: capacityLevel 2 reads table[1]. MaxNum comes from the last row, and SavePrice
        // and DeliverSuccessReward are added only when the current row has them.
        JToken CapacityLevelInfo = table[capacityLevel - 1];
        var inter = new JObject();
        inter.Add("Level", capacityLevel);
        inter.Add("Num", CapacityLevelInfo["Num"]);
        inter.Add("UseLevel", CapacityLevelInfo["Lv"]);
        inter.Add("UnlockPrice", CapacityLevelInfo["UnlockPrice"]);
        inter.Add("LevelMax", table.Count);
        inter.Add("MaxNum", table[table.Count - 1]["Num"]);
        if (CapacityLevelInfo["SavePrice"] != null) {
            inter.Add("SavePrice", CapacityLevelInfo["SavePrice"]);
        }
        if (CapacityLevelInfo["DeliverSuccessReward"] != null) {
            inter.Add("DeliverSuccessReward", CapacityLevelInfo["DeliverSuccessReward"]);
        }
        return inter;
    }

    /// <summary>
    /// 获取升级阶段配置
    /// </summary>
    public JToken GetUpPhaseInfo() {
        var upInfo = (JArray)config["upPhase"];
        JToken info = new JObject();
        foreach (var item in upInfo) {
            // Returns the first phase whose range includes level, or an empty JObject if none
            // does.
            var min = (int)item["MinLv"];
            var max = (int)item["MaxLv"];
            if (level >= min && level <= max) {
                info = item;
                break;
            }
        }
        return info;
    }

    /// <summary>
    /// 获取制作周期配置
    /// </summary>
    public JToken GetTimeConsumeInfo() {
        JArray table = (JArray)config["timeConsume"];
        JToken timeConsumeInfo = table[timeConsumeLevel - 1];
        var inter = new JObject();
        inter.Add("Level", timeConsumeLevel);
        inter.Add("UpgradePrice", timeConsumeInfo["UpgradePrice"]);
        inter.Add("Time", timeConsumeInfo["Time"]);
        inter.Add("LevelMax", table.Count);
        if (timeConsumeInfo["IntervalTime"] != null) {
            inter.Add("IntervalTime", timeConsumeInfo["IntervalTime"]);
        }
        return inter;
    }

    /// <summary>
    /// 获取加工坊信息
    /// </summary>
    public JToken GetImproveInfo() {
        JArray table = (JArray)config["improve"];
        // Indexed directly, unlike capacity and time consume, because improveLevel starts at 0.
        JToken info = table[improveLevel];
        var inter = new JObject();
        inter.Add("Level", improveLevel);
        inter.Add("Diamond", info["Diamond"]);
        inter.Add("Effect", info["Effect"]);
        inter.Add("NextEffect", info["NextEffect"]);
        inter.Add("LevelMax", table.Count);
        return inter;
    }

    public JToken GetEmployInfo(string name) {
        // Reads from the global BaseValue rather than from this venue's config.
        return MyUtils.Config.BaseValue["employ"][name];
    }

    /// <summary>
    ///获取场馆当前所有的累计升级费用
    /// </summary>
    public BigNumber GetTotalValue() {
        var num = new BigNumber();
        var table = (JArray)config["info"];
        // Sums UpgradePrice by position over rows 0 to level - 1, so level 3 adds the prices of
        // the first three rows.
        for (int i = 0; i < level; i++) {
            var price = (BigNumber)table[i]["UpgradePrice"];
            num.Add(price);
        }
        return num;
    }

    /// <summary>
    /// 返回队列长度
    /// </summary>
    public int GetQueueSize() {
        var QueueSize = (int)MyUtils.Config.BaseValue["QueueSize"];
        var CapacityInfo = GetCapacityInfo();
        // Example: QueueSize 3 and a capacity row with Num 2 give a queue of 5.
        return QueueSize + (int)CapacityInfo["Num"];
    }

    /// <summary>
    /// 单位时间效益
    /// </summary>
    public virtual BigNumber GetMinuteRevenue(string name) {
        // Uses the capacity row's Num as the number of working positions.
        int posNum = (int)GetCapacityInfo()["Num"];
        return GetTotalRevenue(name, posNum);
    }

    /// <summary>
    /// 获取倍率  场馆倍率 * 全图倍率
    /// </summary>
    public virtual BigNumber GetTotalDiv() {
        var info = GetUpPhaseInfo();
        var Div = (int)info["Multiple"];
        var TotalDiv = (BigNumber)info["TotalMultiple"];
        return FormulaUtils.VenueTotalDiv(Div, TotalDiv);
    }


    /// <summary>
    /// 单位时间总效益 包含加工坊效果
    /// </summary>
    public BigNumber GetTotalRevenue(string name, int posNum = 1) {
        var timeInfo = GetTimeConsumeInfo();    //时间
        var levelInfo = GetLevelInfo();         //等级信息
        var improveInfo = GetImproveInfo();
        var upPhaseInfo = GetUpPhaseInfo();     //阶段信息 

        // The cycle length is Time plus IntervalTime when the row has one, e.g. 5 and 1 give 6.
        float duration = (float)timeInfo["Time"];
        if (timeInfo["IntervalTime"] != null) {
            duration += (float)timeInfo["IntervalTime"];
        }

        BigNumber bp = (BigNumber)levelInfo["BaseProduction"];
        BigNumber div = (BigNumber)upPhaseInfo["TotalMultiple"];
        var improveEffect = (int)improveInfo["Effect"];
        // The employ effect is read from BaseValue employ[name] only while the venue is hired;
        // otherwise it is 1.
        var employEffect = isEmploy ? (int)MyUtils.Config.BaseValue["employ"][name]["Effect"] : 1;
        // GetMinuteRevenue passes the capacity Num as posNum; other callers get the default of 1.
        return FormulaUtils.VenueTotalRevenue(bp, div, duration, posNum, improveEffect, employEffect);
    }


    public override void AddTick(long tick) {
        
    }
}

/*
 * Controls a daily-limited lucky draw that becomes available once the fetal monitor room reaches a
 * configured level. The available flag and the remaining times are saved. Times default to the
 * Lucklimit value and are refilled to it each day.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

//幸运
public class DataLuck : DataBase
{

    public static class EventType
    {
        public static string LockChange = "LockChange";
        public static string TimesChange = "TimesChange";
    }
    //幸运
    bool isLock;
    public bool IsLock
    {
        get { return this.isLock; }
    }

    int times;
    public int Times
    {
        get
        {
            return times;
        }
    }


    public override void InitData(JToken dataInfo)
    {
        this.isLock = dataInfo["IsLock"] != null && ((bool)dataInfo["IsLock"]);
        times = dataInfo["Times"] == null ? (int)Game.MyUtils.Config.BaseValue["Lucklimit"] : (int)dataInfo["Times"];

    }

    JToken config;
    public override void InitRefresh()
    {
        this.config = Game.MyUtils.Config.BaseValue["Luck"];
        // OnLock runs only on level changes after load, so a save already past Lucklevel relies on
        // its saved IsLock flag.
        Game.DataManager.DataFetalMonitorRoom.On(VenueBase.EventType.LEVEL_CHANGE, OnLock);
    }

    public override void OnDayChange()
    {
        times = (int)Game.MyUtils.Config.BaseValue["Lucklimit"];
        Emit(EventType.TimesChange, null);
    }
    private void OnLock(object data)
    {
        int lucklevel = (int)Game.MyUtils.Config.BaseValue["Lucklevel"];
        // LockChange fires on every qualifying level change, not only the first.
        if (Game.DataManager.DataFetalMonitorRoom.Level >= lucklevel)
        {
            this.isLock = true;
            Emit(EventType.LockChange, null);
        }
    }





    public JToken GetInfo()
    {
        return this.config;
    }

    public void GetReward(int index)
    {
        JArray types = (JArray)this.config["Type"];
        JArray rewards = (JArray)this.config["Reward"];
        // Type 1 rewards diamonds equal to Reward[index]. Any other type pays that many minutes of
        // revenue; for example, Reward 30 at 200 per minute gives 6000.
        if ((int)types[index] == 1)//钻石
        {
            int num = (int)rewards[index];
            Game.DataManager.DataUser.AddDiamonds(num);
        }
        else
        {
            int value = (int)rewards[index];
            BigNumber money = Game.DataManager.DataMap.GetMinuteRevenue(true).Clone().Multi(value);
            Game.DataManager.DataUser.AddMoney(money);
        }

        //减少次数
        this.times--;
        Emit(EventType.TimesChange, null);
    }

    public override void AddTick(long tick)
    {

    }
}

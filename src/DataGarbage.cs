/*
 * Counts garbage piles that appear on a cooldown up to a configured cap, and prices clearing them
 * from current revenue. InitData does not restore the count, so it starts at zero on every load.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

/// <summary>
/// 垃圾方法
/// </summary>
public class DataGarbage : DataBase
{
    public override void InitData(JToken dataInfo)
    {
    }
    //垃圾数量
    int garbageNum;
    JToken config;
    public override void InitRefresh()
    {
        this.config = Game.MyUtils.Config.BaseValue["Garbage"];
    }

    public override void OnDayChange()
    {
    }

    public void AddNum()
    {
        garbageNum++;
        int max = (int)this.config["VenueNum"];
        if (garbageNum >= max)
        {
            garbageNum = max;
        }
    }

    public void SubNum()
    {
        garbageNum--;
        if (garbageNum <= 0)
        {
            garbageNum = 0;
        }
    }

    public BigNumber GetProfit()
    {
        BigNumber minuteRevenue = Game.DataManager.DataMap.GetMinuteRevenue(true);
        float per = (float)this.config["InComePer"];
        BigNumber profit = minuteRevenue.Clone().Multi(per);
        BigNumber min = (BigNumber)(int)this.config["MinProfit"];
        // Profit has a floor: revenue 1000 at InComePer 0.1 gives 100, and with MinProfit 200 the
        // method returns 200. A profit equal to the floor also returns the floor.
        if (!profit.Clone().Greater(min))
        {
            return min;
        }
        else
        {
            return profit;
        }
    }

    long time;
    public override void AddTick(long tick)
    {
        int max = (int)this.config["VenueNum"];
        if (garbageNum < max)
        {
            // Each AddTick call counts as one step whatever its tick argument is. The timer runs
            // only while the count is below VenueNum, and it resets after each spawn.
            time++;
            long coolDownTime = (long)this.config["CoolDownTime"];
            if (time >= coolDownTime)
            {
                AddNum();
                time = 0;
                Game.MyUtils.Project.LoadGarbage();
            }
        }
    }
}

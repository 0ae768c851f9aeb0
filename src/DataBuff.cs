/*
 * Owns three BuffBase instances and builds them in InitRefresh with cooldowns from config. It maps
 * buff indexes to them and forwards each tick to all three unless the guide is running.
 */
using Newtonsoft.Json.Linq;
using static Game;
using UnityEngine;

public class DataBuff : DataBase
{
    private BuffBase Investor;//投资人
    private BuffBase PainlessDelivery;   //无痛分娩
    private BuffBase SpecialCar;   //特快专车

    public override void InitData(JToken dataInfo) {
    }

    /// <summary>
    /// Each call creates new instances, so counters and listeners on earlier ones are dropped.
    /// AddTick needs this to have run first.
    /// </summary>
    public override void InitRefresh() {
        long investorCd = (long)MyUtils.Config.BaseValue["InvestorsCdTime"];
        // The investor buff has no duration, so its GetBuff always resets it and returns false.
        Investor = new BuffBase(false, investorCd, 1);
        long deliveryCd = (long)MyUtils.Config.BaseValue["DeliveryCdTime"];
        PainlessDelivery = new BuffBase(true, deliveryCd, (int)MySys.BuffType.Baoxiaosu);
        long specialCarCd = (long)MyUtils.Config.BaseValue["SpecialCarCdTime"];
        SpecialCar = new BuffBase(true, specialCarCd, 3);
    }

    public override void OnDayChange() {
    }

    /// <summary>
    /// 获取 各种buff
    /// </summary>
    public BuffBase GetBuff(int index) {
        switch (index) {
            case 1:
                return Investor;
            case (int)MySys.BuffType.Baoxiaosu:
                return PainlessDelivery;
            case 3:
                return SpecialCar;
            default: return null;
        }
    }

    public override void AddTick(long tick) {
        if (DataManager.DataGuide.IsGuide) { //引导时 buff系统不跑数据
            return;
        }
        Investor.AddTick(tick);
        PainlessDelivery.AddTick(tick);
        SpecialCar.AddTick(tick);
    }






}

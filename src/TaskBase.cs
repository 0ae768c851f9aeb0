/*
 * Base for a task: progress, goal and config index are read from a saved JSON token, and missing
 * keys default to 0. Subclasses hook data events through BindData and UnBindData. GetReward pays
 * the configured reward and then ends the task by emitting ON_END.
 */
using System;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using static Game;

/// <summary>
/// 任务底层逻辑
/// </summary>
public class TaskBase : EventBase
{
    public static class EventType
    {
        public static string ON_END = "ON_END";
        public static string CHANGE_VALUE = "CHANGE_VALUE";
    }

    private long nowVal;
    private long maxVal;
    private int index;

    public long NowVal {
        get { return nowVal; }
        set { nowVal = value; }
    }
    public long MaxVal {
        get { return maxVal; }
    }
    public int Index { get { return index; } }

    public TaskBase(JToken dataInfo) {
        nowVal = dataInfo["NowVal"] == null ? 0 : (long)dataInfo["NowVal"];
        maxVal = dataInfo["MaxVal"] == null ? 0 : (long)dataInfo["MaxVal"];
        index = dataInfo["Index"] == null ? 0 : (int)dataInfo["Index"];
    }

    public static explicit operator TaskBase(JToken v) {
        return new TaskBase(v);
    }

    public virtual void InitRefresh() {

    }

    /// <summary>
    /// 统一数据绑定接口
    /// </summary>
    /// <param name="dataBase">任务对应的数据核心类</param>
    /// <param name="EventName">监听的事件</param>
    /// <param name="call">对应的回调函数</param>
    protected void BindData(DataBase dataBase, string EventName, UnityAction<object> call) {
        // A null data object is only logged, so nothing is bound or unbound.
        if (dataBase != null) {
            dataBase.On(EventName, call);
        } else {
            UnityEngine.Debug.LogErrorFormat("不存在的数据对象", dataBase);
        }
    }
    /// <summary>
    /// 统一解绑
    /// </summary>
    protected void UnBindData(DataBase dataBase, string EventName, UnityAction<object> call) {
        if (dataBase != null) {
            dataBase.Off(EventName, call);
        } else {
            UnityEngine.Debug.LogErrorFormat("不存在的数据对象", dataBase);
        }
    }

    public void Destroy() {
        Emit(EventType.ON_END);
    }

    public void GetReward(int div = 1) {
        JToken TaskInfo = DataManager.DataTask.GetInfo(index.ToString());
        // RewardNum may be saved as an N/Exp object or as a plain number, and the BigNumber cast
        // reads both. Example: 5E3 with div 2 pays 1E4. Any type other than 1 or 2 pays nothing
        // but still ends the task.
        int type = (int)TaskInfo["RewardType"];
        BigNumber num = (BigNumber)TaskInfo["RewardNum"];
        num.Multi(div);
        switch (type) {
            case 1:  //金币
                DataManager.DataUser.AddMoney(num);
                break;
            case 2:
                DataManager.DataUser.AddDiamonds(num);
                break;
        }
        Destroy();
    }

}

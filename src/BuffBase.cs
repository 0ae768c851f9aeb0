/*
 * Runs one timed buff through three per-tick counters. A cooldown time climbs to maxTime and shows
 * the buff; a waitTime limits how long the shown button stays up without a click; and a duration
 * runs after GetBuff grants a buff that has one. Reaching any of these limits calls ResetTimers,
 * which restarts the cycle from the cooldown.
 */
using System;
using Newtonsoft.Json.Linq;
using static Game;
using UnityEngine;


public class BuffBase : DataBase
{
    public static class EventType
    {
        public static string BUFF_SHOW = "BUFF_SHOW";
        public static string DurationShow = "DurationShow";//通知可用时间
        public static string WAIT_TIME = "WAIT_TIME";
        public static string DURATION_CHANGE = "DURATION_CHANGE";
    }

    private long time;
    private long maxTime;
    private long duration;
    private long waitTime;
    private int index;
    private bool isClick;  //是否点击了
    private bool isDuration; //是否在持续时间内
    private bool isHaveDuration;//是否拥有持续时间

    public long Time { get { return time; } }
    public long MaxTime { get { return maxTime; } }
    public long Duration { get { return duration; } }
    public long WaitTime { get { return waitTime; } }
    public int Index { get { return index; } }

    public BuffBase(bool isHaveDuration, long maxTime, int index) {
        this.isHaveDuration = isHaveDuration;
        this.maxTime = maxTime;
        this.index = index;
    }

    public override void InitData(JToken dataInfo) {

    }

    public override void InitRefresh() {
        ResetTimers();
    }

    public override void OnDayChange() {
    }
    /// <summary>
    /// 是否点击了
    /// </summary>
    public void ClickBuff() {
        isClick = true;
    }

    /// <summary>
    /// 清除Buff
    /// </summary>
    public void ClearBuff() {
        ResetTimers();
    }

    /// <summary>
    /// 设置初始值
    /// </summary>
    private void ResetTimers() {
        // Clears the click and duration flags as well, so the next tick starts a fresh cooldown
        // from zero.
        time = duration = waitTime = 0;
        isClick = isDuration = false;
    }

    /// <summary>
    /// 是否可以获取Buff
    /// </summary>
    /// <returns></returns>
    public bool GetBuff() {
        // A buff without a duration grants nothing here: its counters reset and false is returned.
        if (isHaveDuration) {
            isDuration = true;
            Emit(BuffBase.EventType.DurationShow, index);
            return true;
        } else {
            ResetTimers(); return false;
        }
    }



    public override void AddTick(long tick) {
        //等待时间
        if (waitTime <= 0) {
            // The tick argument is ignored, so each call advances the counter by exactly one.
            time += 1;

            if (time >= maxTime) {
                //显示立即介入
                time = maxTime;
                Emit(BuffBase.EventType.BUFF_SHOW, index);
            }
        }
        //点击显示持续时间
        if (time == maxTime && !isClick) {
            waitTime += 1;
            Emit(BuffBase.EventType.WAIT_TIME, null);

            long ExisTime = (long)MyUtils.Config.BaseValue["BuffBtnExisTime"];
            if (waitTime >= ExisTime) {//按钮显示时间到了 消除该按钮 并且回到初始计时状态
                ResetTimers();
            }
        }
        //显示持续时间
        if (isDuration) {
            duration += 1;
            Emit(BuffBase.EventType.DURATION_CHANGE, null);
            // Example: with BuffDuration 30, the 30th tick after GetBuff resets the buff back to
            // cooldown.
            long DurationTime = (long)MyUtils.Config.BaseValue["BuffDuration"];
            if (duration >= DurationTime) {//持续时间到了 复位
                ResetTimers();
            }
        }
    }


}

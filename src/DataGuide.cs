/*
 * Steps through a tutorial whose steps sit in Guide config section 1, keyed by the step number as
 * a string. The step index and active flag are saved, defaulting to step 1 and active.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

/// <summary>
/// 引导方法
/// </summary>
public class DataGuide : DataBase
{
    public static class EventType
    {
        public static string GUIDE_CHANGE = "GUIDE_CHANGE";
        public static string GUIDE_COMPLETE = "GUIDE_COMPLETE";
    }

    bool isGuide;
    public bool IsGuide
    {
        get
        {
            return isGuide;
        }
    }
    int index;
    public int Index
    {
        get
        {
            return index;
        }
    }
    public override void InitData(JToken dataInfo)
    {
        isGuide = dataInfo["IsGuide"] == null ? true : (bool)dataInfo["IsGuide"];
        index = dataInfo["Index"] == null ? 1 : (int)dataInfo["Index"];
    }
    JToken config;
    public override void InitRefresh()
    {
        this.config = Game.MyUtils.Config.Guide["1"];
    }

    public override void OnDayChange()
    {
    }

    public JToken GetInfo()
    {
        // Yields null once index passes the last defined step key.
        return this.config[index.ToString()];
    }

    public void NextGuide()
    {
        // The finished step is reported before index advances. When the next key is missing, the
        // guide ends and GUIDE_COMPLETE fires, and GUIDE_CHANGE follows in every case.
        Game.MyUtils.GA_SDK.NoviceGuide(index);
        index++;
        if (GetInfo() == null)
        {
            this.isGuide = false;
            Emit(EventType.GUIDE_COMPLETE, null);
        }
        Emit(EventType.GUIDE_CHANGE, null);
    }

    public void SetGuide(int index)
    {
        this.index = index;
        Emit(EventType.GUIDE_CHANGE, null);
    }
    public override void AddTick(long tick)
    {

    }
}

/*
 * Runs a seven-day sign-in. day counts claimed rewards and indexes the SignIn config, and time
 * stores the moment of the last claim. On a day change, the SignIn panel opens only when four
 * things hold: day is under 7, the guide is not active, the garbage guide is done, and the last
 * claim was not on the same day as now. GetReward applies the reward for the current day and then
 * advances both day and time.
 */
using static Game;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using DG.Tweening;

public class DataSignIn : DataBase
{
    public static class EventType
    {
        public static string DayChange = "DayChange";
    }

    private int day;
    public int Day
    {
        get
        {
            return day;
        }
    }

    private bool isFlow;
    public bool IsFlow
    {
        get
        {
            return isFlow;
        }
    }

    private bool isProfit;
    public bool IsProfit
    {
        get
        {
            return isProfit;
        }
    }

    private DateTime time;
    public DateTime Time
    {
        get
        {
            return time;
        }
    }

    private bool isGarbageGuide;
    public bool IsGarbageGuide
    {
        get
        {
            return isGarbageGuide;
        }
    }

    private JArray config;

    public override void InitData(JToken dataInfo)
    {
        // Missing values start at day 0 with all flags false. time keeps its default when Time is
        // absent.
        day = dataInfo["Day"] == null ? 0 : (int)dataInfo["Day"];
        isFlow = dataInfo["IsFlow"] == null ? false : (bool)dataInfo["IsFlow"];
        isProfit = dataInfo["IsProfit"] == null ? false : (bool)dataInfo["IsProfit"];
        isGarbageGuide = dataInfo["IsGarbageGuide"] == null ? false : (bool)dataInfo["IsGarbageGuide"];
        if (dataInfo["Time"] != null)
        {
            time = (DateTime)dataInfo["Time"];
        }
    }

    public override void InitRefresh()
    {
        config = (JArray)MyUtils.Config.SignIn;
    }

    public override void OnDayChange()
    {
        ShowPanel();
    }

    private void ShowPanel(object data = null)
    {
        if (day >= 7)
        {
            return;
        }
        if (!DataManager.DataGuide.IsGuide && IsGarbageGuide)
		{
			if(!MyUtils.Tools.IsOneDay(DateTime.Now, time))
            {
                MyUtils.Cmps.LoadCmp("SignInPanel");
            }
        }
    }

    public void IsGarbageGuideOK()
    {
		isGarbageGuide = true;
		var panel = MyUtils.Cmps.LoadCmp("SignInPanel");
        panel.gameObject.SetActive(false);
        // The scale tween to 1 over 3 seconds acts as a delay: the panel loads hidden and is shown
        // only when the tween completes.
        panel.transform.DOScaleX(1, 3).OnComplete(() => { panel.gameObject.SetActive(true); });
	}

    public JToken GetInfo(int index)
    {
        return config[index];
    }

    /// <summary>
    /// Returns the row for the next claim, or null once day has passed the last row.
    /// </summary>
    public JToken GetInfo()
    {
		if (day < config.Count)
		{
			return config[day];
		}
		return null;
	}

    public void GetReward()
    {
        var info = GetInfo();
        if (info != null)
        {
            int type = (int)info["AwardParameter"];
            int num = (int)info["AwardDescription"];
            // AwardParameter picks the reward. 1 sets isFlow and 2 sets isProfit; 4 opens Yoga
            // through DataMap.Lock and then sets its capacity; any other type adds
            // AwardDescription diamonds.
            switch (type)
            {
                case 1:
                    isFlow = true;
                    break;
                case 2:
                    isProfit = true;
                    break;
                case 4:
                    DataManager.DataMap.Lock("Yoga");
                    DataManager.DataYoga.SetCapacity();
                    break;
                default:
                    DataManager.DataUser.AddDiamonds(num);
                    break;
            }
		}
        // Day and time advance even when GetInfo returned null. The revenue event is raised
        // because a Yoga lock changes DataMap's summed revenue.
        day++;
		time = DateTime.Now;
		DataManager.DataMap.MinuteRevenue_Change();
		Emit(EventType.DayChange, day);
    }

	public override void AddTick(long tick)
	{
		
	}
}

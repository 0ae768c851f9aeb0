/*
 * Turns wall-clock time into game ticks in whole seconds. While running, RunTick measures the
 * milliseconds since lastTime and emits TICKING with the whole seconds scaled by runrate. lastTime
 * moves only when AddTick consumes ticks, so any gap not consumed is reported again on the next
 * call. CheckDate compares only the day of the month.
 */
using System;
using static Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class DataTimeRun : DataBase
{
	public static class EventType
	{
		public static string TICKING = "TICKING";
		public static string DayChange = "DayChange";
	}

	private long lastTime;
	public long LastTime
    {
		get
        {
			return lastTime;
        }
    }

	private int lastDate;
	public int LastDate
    {
		get
        {
			return lastDate;
        }
    }

	private bool run;
	public bool Run
    {
        get
        {
			return run;
        }
    }

	private float runrate = 1;

	public override void InitData(JToken dataInfo)
	{
		// A new save starts from now. LastDate stays 0 when absent, and a saved value of 0 or less
		// becomes today.
		lastTime = dataInfo["LastTime"] == null ? MyUtils.Tools.GetTimeLikeJS() : (long)dataInfo["LastTime"];
		var savedDate = dataInfo["LastDate"];
		if(savedDate != null)
        {
            if ((int)savedDate <= 0)
            {
                lastDate = DateTime.Now.Day;
            }
            else
            {
                lastDate = (int)savedDate;
            }
        }
	}
	public override void InitRefresh()
	{
	}
	public override void OnDayChange()
	{

	}

    public void Start()
    {
		run = true;
    }

	public void Stop()
    {
		run = false;
    }

    public void RunTick()
    {
		if(run)
        {
			var nowTick = MyUtils.Tools.GetTimeLikeJS();
			var balanceTick = nowTick - lastTime;
			// The clock went backwards, so lastTime is resynced and this call emits nothing.
			if(balanceTick < 0)
            {
				lastTime = MyUtils.Tools.GetTimeLikeJS();
				return;
			}
			// Fires only above one second. For example, 3500 ms gives 3 seconds at rate 1.
			if (balanceTick > 1000)
			{
                var sec = balanceTick / 1000;
				if (runrate > 0)
				{
					sec = (long)(sec * runrate);
				}
				Emit(EventType.TICKING, sec);
			}
        }
    }

    public void CheckDate()
    {
		int nowDate = DateTime.Now.Day;
		if(nowDate != lastDate)
        {
			lastDate = nowDate;
			Emit(EventType.DayChange, null);
		}
    }
	
	public override void AddTick(long tick)
	{
		if (runrate > 0)
		{
			// Undoes the runrate scaling so that lastTime moves by real time. AddTick(3) at rate 1
			// adds 3000 ms, which leaves 500 ms of a 3500 ms gap for the next call.
			tick = (long)(tick / runrate);
		}
		lastTime += tick * 1000;
	}
}

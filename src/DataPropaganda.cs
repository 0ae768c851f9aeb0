/*
 * Tracks a 1-based level into the configured info list and one timed activity, whose remaining
 * time counts down in AddTick. A value of -1 in ActivityTime and ActivityIndex means there is no
 * activity, and both return to -1 when the countdown ends.
 */
using System;
using System.Linq;
using UnityEngine;
using static Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class DataPropaganda : DataBase
{
	public static class EventType
	{
		public static string LEVEL_CHANGE = "LEVEL_CHANGE";
		public static string ACTIVITYTIME_CHANGE = "ACTIVITYTIME_CHANGE";
	}

	private long activityTime;
	public long ActivityTime
    {
        get
        {
			return activityTime;
        }
    }


	private int activityIndex;
	public int ActivityIndex
    {
        get
        {
			return activityIndex;
        }
    }


	private int level;
	public int Level
    {
        get
        {
			return level;
        }
    }

	private JToken config;

	public override void InitData(JToken dataInfo)
	{
		// Missing values mean no activity (-1) and level 1.
		activityTime = dataInfo["ActivityTime"] == null ? -1 : (long)dataInfo["ActivityTime"];
		activityIndex = dataInfo["ActivityIndex"] == null ? -1 : (int)dataInfo["ActivityIndex"];
		level = dataInfo["Level"] == null ? 1 : (int)dataInfo["Level"];
	}
	public override void InitRefresh()
	{
		config = MyUtils.Config.Propaganda;
	}
	public override void OnDayChange()
	{

	}



	public JToken GetInfo()
    {
		var info = (JArray)config["info"];
		// Because level is 1-based, level 1 reads info[0]. maxLevel is the row count.
		var levelInfo = info[level - 1];
		JObject result = new JObject();
		result.Add("activity", config["activity"]);
		result.Add("info", levelInfo);
		result.Add("maxLevel", info.Count);
		return result;
    }

	public void LevelUp()
    {
		level++;
		// Clamps to the last row: with 5 rows, LevelUp at level 5 moves to 6 and comes back to 5,
		// and LEVEL_CHANGE fires either way.
		if(IsMax())
        {
			var info = (JArray)config["info"];
			level = info.Count;
		}
		Emit(EventType.LEVEL_CHANGE, level);
	}

	public bool IsMax()
    {
		var info = (JArray)config["info"];
		if(level >= info.Count)
        {
			return true;
        }
		return false;
    }

	public void SetActivity(int index)
    {
		// The activity's duration is taken from its Time field.
		var activity = config["activity"][index];
		activityTime = (long)activity["Time"];
		activityIndex = index;
		Emit(EventType.ACTIVITYTIME_CHANGE, activityTime);
	}


	public override void AddTick(long tick)
	{
		// Counts down only while the time is positive and emits the remaining time each tick. For
		// example, 5 minus a tick of 3 leaves 2; a further tick of 3 ends the activity, and the
		// reset value -1 is emitted.
		if(activityTime > 0)
        {
			activityTime -= tick;
			if(activityTime <= 0)
            {
				activityTime = -1;
				activityIndex = -1;
			}
			Emit(EventType.ACTIVITYTIME_CHANGE, activityTime);
		}
	}

}

/*
 * Tracks the sickbed level, 1-based into the Sickbed config rows, and a count of beds in use.
 * Level comes from the save, but usedNum is not read from it, so usedNum starts at 0 on every
 * load.
 */
using System;
using System.Linq;
using UnityEngine;
using static Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class DataWard : DataBase
{
	public static class EventType
	{
		public static string LEVEL_CHANGE = "LEVEL_CHANGE";
		public static string USEDNUM_CHANGE = "USEDNUM_CHANGE";
	}

	private int level;
	public int Level
    {
		get
        {
			return level;
        }
    }

	private JArray config;

	private int usedNum;

	public override void InitData(JToken dataInfo)
	{
		level = dataInfo["Level"] == null ? 1 : (int)dataInfo["Level"];
	}
	public override void InitRefresh()
	{
		config = (JArray)MyUtils.Config.Sickbed;
	}
	public override void OnDayChange()
	{
	}

	public int GetUsedNum()
	{
		return usedNum;
	}

	public void AddUsedNum()
    {
		usedNum++;
		Emit(EventType.USEDNUM_CHANGE, usedNum);
	}

	public void SubUsedNum()
    {
		usedNum--;
		// Floors at 0, so extra calls still emit 0.
		if(usedNum <= 0)
        {
			usedNum = 0;
        }
		Emit(EventType.USEDNUM_CHANGE, usedNum);
	}

	public JToken GetInfo()
    {
		// Level 1 reads row 0. The result copies four fields from the row and adds MaxLevel and
		// IsMax.
		var row = config[level - 1];
		JObject info = new JObject();
		info.Add("Level", row["Lv"]);
		info.Add("Num", row["Num"]);
		info.Add("UpgradePrice", row["UpgradePrice"]);
		info.Add("EntityLv", row["EntityLv"]);
		info.Add("MaxLevel", config.Count);
		info.Add("IsMax", IsMax());
		return info;
    }

	public void LevelUp()
    {
		level++;
		// Clamps to the last row, so a call at the top level leaves the level unchanged but still
		// emits LEVEL_CHANGE.
		if(IsMax())
        {
			level = config.Count;
		}
		Emit(EventType.LEVEL_CHANGE, level);
    }

	public bool IsMax()
    {
		if(level < config.Count)
        {
			return false;
        }
		return true;
    }

	public override void AddTick(long tick)
	{
		
	}

}

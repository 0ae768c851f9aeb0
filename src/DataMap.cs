/*
 * Keeps a flag per department name, filled from saved data or from the configured Department list,
 * and derives values from the flags that are true: the count, the summed minute revenue, and the
 * highest and lowest earners. Lock does four things in order: it sets a flag, adds a vending
 * machine on each odd count, locks the live data for Yoga, and raises the revenue event and then
 * LOCK_CHANGE. Venue navigation only emits GOTOVENUE with a payload dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DG.Tweening;

public class DataMap : DataBase
{
	public static class EventType
	{
		public static string LOCK_CHANGE = "LOCK_CHANGE";
		public static string VenueMinuteRevenue_Change = "VenueMinuteRevenue_Change";
		public static string GOTOVENUE = "GOTOVENUE";
	}


	/// <summary>
	/// Maps department name to flag. Only entries set to true count in GetLockNum, in the revenue
	/// sum and in the profit ranking.
	/// </summary>
	private Dictionary<string, bool> lockInfo = new Dictionary<string, bool>();
	public Dictionary<string, bool> LockInfo
	{
		get
		{
			return lockInfo;
		}
	}

	public override void InitData(JToken dataInfo)
	{
		if (dataInfo["LockInfo"] != null)
		{
            // LockInfo arrives as a JToken, so it is written back to JSON text and read as a typed
            // dictionary. When it is absent the dictionary stays empty and InitRefresh fills it.
            var json = JsonConvert.SerializeObject(dataInfo["LockInfo"]);
            lockInfo = JsonConvert.DeserializeObject<Dictionary<string, bool>>(json);
        }
    }
	public override void InitRefresh()
    {
		// This runs only for a save with no flags. Every configured department gets an entry set
		// to false, except FetalMonitorRoom, which starts true and is passed to GA_SDK.VenueLock
		// just as Lock does.
		if(lockInfo.Count <= 0)
        {
			JArray departments = (JArray)MyUtils.Config.BaseValue["Department"];
			foreach (JToken item in departments)
			{
				var department = (string)item;
				if(department == MySys.VenueName.FetalMonitorRoom)
				{
					lockInfo.Add(department, true);
					MyUtils.GA_SDK.VenueLock(MySys.VenueName.FetalMonitorRoom);
				}
				else
                {
					lockInfo.Add(department, false);
				}
			}
        }
	}
	public override void OnDayChange()
	{

	}

	public int GetLockNum()
	{
		int n = 0;
		foreach (var item in lockInfo)
		{
			if(item.Value)
            {
				n++;
            }
		}
		return n;
	}

	public void Lock(string name)
	{
		lockInfo[name] = true;
		MyUtils.GA_SDK.VenueLock(name);
		// Vending machines follow odd counts: reaching the 1st, 3rd and 5th true entry each calls
		// LockVending, which matches the rebuild in DataVending.InitRefresh.
		if (GetLockNum() % 2 != 0)
        {
			DataManager.DataVending.LockVending();
        }
		if(name == "Yoga")
        {
			DataManager.DataLive.Lock();
        }
		MinuteRevenue_Change();
		Emit(EventType.LOCK_CHANGE, name);
	}

	/// <summary>
	/// Returns the key before nowName in key enumeration order, or null when nowName is first or
	/// absent. With keys A, B, C, it returns null for A and A for B.
	/// </summary>
	public string GetPreviousName(string nowName)
	{
		string preName = null;
		List<string> names = new List<string>(lockInfo.Keys);
		for (int i = 0; i < names.Count; i++)
		{
			var name = names[i];
			if(nowName == name)
			{
				if(i - 1 < 0)
                {
					break;
                }
				preName = names[i - 1];
				break;
            }
        }
		return preName;
	}

	/// <summary>
	/// Mirrors GetPreviousName: with keys A, B, C, B gives C, while C or an unknown name gives
	/// null.
	/// </summary>
	public string GetNextName(string nowName)
	{
		string nextName = null;
		List<string> names = new List<string>(lockInfo.Keys);
		for (int i = 0; i < names.Count; i++)
		{
			var name = names[i];
			if (nowName == name)
			{
				if (i + 1 >= names.Count)
				{
					break;
				}
				nextName = names[i + 1];
				break;
			}
		}
		return nextName;
	}

	/// <summary>
	/// Returns the first key whose flag is false, or null once every flag is true.
	/// </summary>
	public string GetNextLockName()
    {
		string lockedName = null;
		foreach (var item in lockInfo)
		{
			if(item.Value == false)
            {
				lockedName = item.Key;
				break;
            }
		}
		return lockedName;
	}

	public void MinuteRevenue_Change()
	{
		Emit(EventType.VenueMinuteRevenue_Change, null);
	}

	/// <summary>
	/// Sums GetMinuteRevenue from the data object that each true key maps to in DataManager.
	/// isCustom adds FormulaUtils.Custom on top.
	/// </summary>
	public BigNumber GetMinuteRevenue(bool isCustom = true)
	{
		BigNumber bigNumber = new BigNumber();
		foreach (var item in lockInfo)
		{
			if(item.Value)
			{
				var data = DataManager.GetData(item.Key);
				var revenue = data.GetMinuteRevenue(item.Key);
				bigNumber.Add(revenue);
			}
		}
		if(isCustom)
        {
			var revenue = FormulaUtils.Custom();
			bigNumber.Add(revenue);
		}
		return bigNumber;
	}

	/// <summary>
	/// The payload always has name, but only this overload adds isExit, so listeners can tell the
	/// two calls apart by that key.
	/// </summary>
	public void GoToVenue(string name, bool isExit)
	{
		var data = new Dictionary<string, object>()
		{
			{"name", name},
			{"isExit", isExit}
		};
		Emit(EventType.GOTOVENUE, data);
	}

	public void GoToVenue(string name)
	{
		var data = new Dictionary<string, object>()
		{
			{"name", name}
		};
		Emit(EventType.GOTOVENUE, data);
	}

	/// <summary>
	/// Each true entry becomes a one-property JObject mapping its name to its serialized revenue.
	/// After a descending sort, the result holds the highest earner first and, with two or more
	/// entries, the lowest second. For example, A 50, B 10, C 30 gives A then B.
	/// </summary>
	public List<string> GetMinProfitAndMaxProfit()
    {
		var rewardAll = new List<JObject>();
		foreach (var item in lockInfo)
		{
			if (item.Value)
			{
				var data = DataManager.GetData(item.Key);
				var revenue = data.GetMinuteRevenue(item.Key);
				var entry = new JObject();
				entry.Add(item.Key, JsonConvert.SerializeObject(revenue));
				rewardAll.Add(entry);
			}
		}
		rewardAll.Sort(new MyComparer());
		var names = new List<string>();
		foreach (var item in rewardAll[0])
		{
			names.Add(item.Key);
		}
		if (rewardAll.Count > 1)
        {
			foreach (var item in rewardAll[rewardAll.Count - 1])
			{
				names.Add(item.Key);
			}
        }
		return names;
	}

	/// <summary>
	/// Parses the single property of each object back into a BigNumber and returns -1 for the
	/// greater value, which puts it first.
	/// </summary>
	private class MyComparer : IComparer<JObject>
	{
		public int Compare(JObject x, JObject y)
		{
			var val1 = new BigNumber();
			foreach (var item in x)
			{
				val1 = (BigNumber)JToken.Parse(item.Value.ToString());
			}
			var val2 = new BigNumber();
			foreach(var item in y)
			{
				val2 = (BigNumber)JToken.Parse(item.Value.ToString());
			}
			if (val1.Greater(val2))
			{
				return -1;
			}
			else
			{
				return 1;
			}
		}
	}

	public override void AddTick(long tick)
	{

	}

}

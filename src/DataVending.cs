/*
 * Tracks vending machines: num is how many are open, and info holds one elapsed counter per slot.
 * AddTick advances the counter of each open slot, CollectProfit resets a slot to zero, and
 * GetProfit turns a counter into a payout scaled from DataMap's minute revenue. DataMap.Lock
 * raises num through LockVending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class DataVending : DataBase
{
	public static class EventType
	{
		public static string NUM_CHANGE = "NUM_CHANGE";
		public static string COLLECTPROFIT = "COLLECTPROFIT";
	}

	private int num;
	public int Num
	{
		get
		{
			return num;
		}
	}

	private List<long> info = new List<long>();
	public List<long> Info
	{
		get
		{
			return info;
		}
	}

	public override void InitData(JToken dataInfo)
	{
		if (dataInfo["Info"] == null)
        {
			// A new save gets three zero counters, and that count also caps num.
			for (int i = 0; i < 3; i++)
			{
				info.Add(0);
			}
		}
		else
        {
			info = JsonConvert.DeserializeObject<List<long>>(dataInfo["Info"].ToString());
		}

		num = dataInfo["Num"] == null ? 0 : (int)dataInfo["Num"];
	}
	public override void InitRefresh()
	{
		// Rebuilds the count from open departments: one machine per odd count, e.g. 5 open gives
		// 3, never more than the slots.
		if(num == 0)
        {
			// Reads DataMap's flags as they stand at this moment.
			int lockNum = DataManager.DataMap.GetLockNum();
			int n = 0;
			for (int i = 1; i <= lockNum; i++)
			{
				if(i % 2 != 0)
                {
					n++;
				}
			}
			num = Math.Min(n, info.Count);
		}
	}
	public override void OnDayChange()
	{

	}

	public void LockVending()
    {
		num++;
		// Clamps num to the slot count. NUM_CHANGE fires even when num is already at the cap.
		if(num >= info.Count)
        {
			num = info.Count;
        }
		Emit(EventType.NUM_CHANGE, null);
	}

	public void CollectProfit(int index)
    {
		info[index] = 0;
		Emit(EventType.COLLECTPROFIT, null);
	}

	public BigNumber GetProfit(int index)
    {
		var elapsed = info[index];
		var Vendingtime = MyUtils.Config.BaseValue["Vendingtime"];
		var Vendingnum = MyUtils.Config.BaseValue["Vendingnum"];
		var minuteRevenue = DataManager.DataMap.GetMinuteRevenue(true);
		var limit = (BigNumber)MyUtils.Config.BaseValue["Vendingmin"];
		// Below Vendingtime[0], the payout is the Vendingmin floor. From Vendingtime[0] up to
		// Vendingtime[1] it is minute revenue times Vendingnum[0], and after that minute revenue
		// times Vendingnum[1], never below the floor.
		if (elapsed < (int)Vendingtime[0])
		{
			return limit;
		}
		else if(elapsed >= (int)Vendingtime[0] && elapsed < (int)Vendingtime[1])
        {
			var profit = minuteRevenue.Clone().Multi((float)Vendingnum[0]);
			if (!profit.Greater(limit))
			{
				return limit;
			}
			return profit;
		}
		else
		{
			var profit = minuteRevenue.Clone().Multi((float)Vendingnum[1]);
			if (!profit.Greater(limit))
			{
				return limit;
			}
			return profit;

		}
	}

	public override void AddTick(long tick)
    {
		// Each call adds 1 to each open slot, whatever the tick value is.
		for (int i = 0; i < num; i++)
		{
			info[i]++;
		}
	}

}

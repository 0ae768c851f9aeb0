/*
 * Holds money and diamonds as BigNumber values, plus an ad counter. Money starts at the configured
 * Initialmoney and diamonds at 0. Each add or subtract changes the stored value and emits
 * MONEY_CHANGE or DIAMONDS_CHANGE with it; the ad counter changes without any event.
 */
using UnityEngine;
using static Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class DataUser : DataBase
{
	public static class EventType
	{
		public static string MONEY_CHANGE = "MONEY_CHANGE";
		public static string DIAMONDS_CHANGE = "DIAMONDS_CHANGE";
	}

	private BigNumber money;
	public BigNumber Money
	{
		get
		{
			return money;
		}
	}

	private BigNumber diamonds;
	public BigNumber Diamonds
    {
		get
        {
			return diamonds;
        }
    }

	private int adNum;
	public int ADNum
    {
        get
        {
			return adNum;
        }
    }

	public override void InitData(JToken dataInfo)
	{
		money = dataInfo["Money"] == null ? (BigNumber)MyUtils.Config.BaseValue["Initialmoney"] : (BigNumber)dataInfo["Money"];
		diamonds = dataInfo["Diamonds"] == null ? (BigNumber)0 : (BigNumber)dataInfo["Diamonds"];
		adNum = dataInfo["ADNum"] == null ? 0 : (int)dataInfo["ADNum"];
	}
	public override void InitRefresh()
	{
		
	}
	public override void OnDayChange()
	{

	}


	public void AddMoney<T>(T num)
	{
		money.Add(num);
		Emit(EventType.MONEY_CHANGE, money);
	}


	public void SubMoney<T>(T num)
	{
		// No balance check happens here; HasMoney is the separate test for that.
		money.Sub(num);
		Emit(EventType.MONEY_CHANGE, money);
	}

	public bool HasMoney<T>(T num)
	{
		// Returns true unless money is less than num, so an equal amount is enough.
		return money.Less(num) == false;
	}
	public void AddDiamonds<T>(T num)
	{
		diamonds.Add(num);
		Emit(EventType.DIAMONDS_CHANGE, diamonds);
	}
	public void SubDiamonds<T>(T num)
	{
		diamonds.Sub(num);
		Emit(EventType.DIAMONDS_CHANGE, diamonds);
	}
	public bool HasDiamonds<T>(T num)
	{
		// Follows the same rule as HasMoney: an equal diamond count passes.
		return diamonds.Less(num) == false;
	}
    public void AddADNum()
    {
		adNum++;
	}
    public override void AddTick(long tick)
	{

	}

}

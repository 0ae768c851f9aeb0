using static Game;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;

public class DataPeople : DataBase
{
	/// <summary>
	/// Keyed by PeopleBase.PeopleId; GetPeople and FinishNowAct throw for an id that was never
	/// added or was already removed.
	/// </summary>
	private Dictionary<string, PeopleBase> peopList = new Dictionary<string, PeopleBase>();

	public override void InitData(JToken dataInfo)
	{

	}

	public override void InitRefresh()
	{
	}

	public override void OnDayChange()
	{

	}

	public string AddPople()
    {
		var aaa = new PeopleBase();
		peopList.Add(aaa.PeopleId, aaa);
		return aaa.PeopleId;
	}

	public PeopleBase GetPeople(string peopleid)
    {
		return peopList[peopleid];
    }

	public bool FinishNowAct(string peopleid)
    {
		return peopList[peopleid].FinishNowAct();
	}

	public void FinishAct(string peopleid)
    {
		var aaa = peopList[peopleid];
		peopList.Remove(peopleid);
	}

	public float GetFirstflow()
    {
		var tmp = FormulaUtils.GetFirstflow();
		// Converts a seconds-per-visitor interval into visitors per second? Example: 30 gives 1 /
		// (30 / 60) = 2; a value of 0 gives infinity.
		return 1 / (tmp / 60);
	}


	public override void AddTick(long tick)
	{

	}

}

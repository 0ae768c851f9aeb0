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
	private Dictionary<string, PeopleBase> peopleList = new Dictionary<string, PeopleBase>();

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
		var people = new PeopleBase();
		peopleList.Add(people.PeopleId, people);
		return people.PeopleId;
	}

	public PeopleBase GetPeople(string peopleid)
    {
		return peopleList[peopleid];
    }

	public bool FinishNowAct(string peopleid)
    {
		return peopleList[peopleid].FinishNowAct();
	}

	public void FinishAct(string peopleid)
    {
		var people = peopleList[peopleid];
		peopleList.Remove(peopleid);
	}

	public float GetFirstflow()
    {
		var firstflow = FormulaUtils.GetFirstflow();
		// Turns visitors per minute into seconds per visitor (60 / x), which BornPoint uses as its
		// spawn interval. Example: 30 gives 1 / (30 / 60) = 2; a value of 0 gives infinity.
		return 1 / (firstflow / 60);
	}


	public override void AddTick(long tick)
	{

	}

}

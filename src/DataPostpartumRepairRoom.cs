/*
 * Sets up the postpartum repair room venue: the name is set before the shared VenueBase refresh
 * runs, and its own config section is set after it.
 */
using UnityEngine;
using static Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class DataPostpartumRepairRoom : VenueBase
{
	public override void InitRefresh()
	{
		VenueName = MySys.VenueName.PostpartumRepairRoom;
		base.InitRefresh();
		config = MyUtils.Config.PostpartumRepairRoom;
	}
}

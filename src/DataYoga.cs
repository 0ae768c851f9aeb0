/*
 * Sets up the Yoga venue and loads its config after the base refresh. SetCapacity calls the map's
 * Lock for Yoga, sets capacityLevel to the capacity entry count, refreshes minute revenue and
 * emits the change.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class DataYoga  : VenueBase
{
    public override void InitRefresh()
    {
        VenueName = "Yoga";
        base.InitRefresh();
        config = Game.MyUtils.Config.Yoga;
    }
    public void  SetCapacity ()
    {
        Game.DataManager.DataMap.Lock ("Yoga");
        JArray capacitys = (JArray)config["capacity"];
        capacityLevel = capacitys.Count;

        Game.DataManager.DataMap.MinuteRevenue_Change();
        Emit(EventType.CAPACITYLEVEL_CHANGE, capacityLevel);
    }
}

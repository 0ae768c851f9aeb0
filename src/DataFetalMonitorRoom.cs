/*
 * Sets the venue name before calling VenueBase.InitRefresh, then takes its config from the
 * FetalMonitorRoom section.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 胎监室方法
/// </summary>
public class DataFetalMonitorRoom : VenueBase
{
    public override void InitRefresh()
    {
        VenueName = MySys.VenueName.FetalMonitorRoom;
        base.InitRefresh();
        config = Game.MyUtils.Config.FetalMonitorRoom;
    }

}

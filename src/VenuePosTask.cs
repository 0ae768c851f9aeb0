/*
 * Tracks a venue's capacity count as task progress: the venue comes from the task's BuildId, and
 * the value is refreshed at start and on each CAPACITYLEVEL_CHANGE.
 */
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

//场馆产床
public class VenuePosTask : TaskBase
{
	private VenueBase Data;
	public VenuePosTask(JToken dataInfo) : base(dataInfo)
	{
	}

	public override void InitRefresh()
	{
		string tk_BuildId = (string)Game.DataManager.DataTask.GetInfo(Index.ToString())["BuildId"];
		// Looked up before binding, since OnChange reads Data.
		Data = Game.DataManager.GetData(tk_BuildId);

		//绑定事件
		BindData(Data, VenueBase.EventType.CAPACITYLEVEL_CHANGE, OnChange);
		OnChange();
	}
	private void OnChange(object data = null)
    {
		//获取当前等级容量信息
		JToken _capacityLevelInfo = Data.GetCapacityInfo();
		//设置值
		NowVal = (int)_capacityLevelInfo["Num"];
		//触发更新事件
		Emit(EventType.CHANGE_VALUE);
	}
}

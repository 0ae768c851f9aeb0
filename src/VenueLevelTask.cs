/*
 * Tracks a venue's level as task progress, finding the venue through the task's BuildId.
 */
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

//升级场馆
public class VenueLevelTask : TaskBase
{
	private VenueBase Data;
	public VenueLevelTask(JToken dataInfo) : base(dataInfo)
	{
	}

	public override void InitRefresh()
	{
		string tk_BuildId = (string)Game.DataManager.DataTask.GetInfo(Index.ToString())["BuildId"];
		// Data must be set before OnChange runs, since OnChange reads Data.Level.
		Data = Game.DataManager.GetData(tk_BuildId);

		//绑定事件
		BindData(Data, VenueBase.EventType.LEVEL_CHANGE, OnChange);
		OnChange();
	}
	public void OnChange(object data = null)
    {
		//设置值
		NowVal = Data.Level;
		//触发更新事件
		Emit(EventType.CHANGE_VALUE);
	}
}

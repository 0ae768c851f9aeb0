/*
 * Mirrors the ward level into task progress, reading it at start and again on every LEVEL_CHANGE
 * event.
 */
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using UnityEngine.Scripting;

public class WardTask : TaskBase
{
	public WardTask(JToken dataInfo) : base(dataInfo)
	{
	}

	public override void InitRefresh()
	{
		//绑定事件
		BindData(Game.DataManager.DataWard, DataWard.EventType.LEVEL_CHANGE, OnChange);
		OnChange();
	}
	private void OnChange(object data = null)
    {
		//设置值
		NowVal = Game.DataManager.DataWard.Level;
		//触发更新事件
		Emit(EventType.CHANGE_VALUE);
	}
}

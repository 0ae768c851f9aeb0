/*
 * Mirrors the propaganda level into task progress, reading it at start and on every LEVEL_CHANGE
 * event.
 */
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

//广告公司
public class PropagandaTask : TaskBase
{
	public PropagandaTask(JToken dataInfo) : base(dataInfo)
	{
	}

	public override void InitRefresh()
	{
		BindData(Game.DataManager.DataPropaganda, DataPropaganda.EventType.LEVEL_CHANGE, OnChange);
		OnChange();
	}

    private void OnChange(object data = null)
    {
		//设置值
		NowVal = Game.DataManager.DataPropaganda.Level;
		//触发更新事件
		Emit(EventType.CHANGE_VALUE);
	}
}

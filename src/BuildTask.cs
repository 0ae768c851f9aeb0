/*
 * Marks a build task done once its building unlocks, checking the map's lock table at start and on
 * every LOCK_CHANGE event.
 */
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

//产床
public class BuildTask : TaskBase
{
	public BuildTask(JToken dataInfo) : base(dataInfo)
	{
	}
	public override void InitRefresh()
	{
		//绑定事件
		BindData(Game.DataManager.DataMap, DataMap.EventType.LOCK_CHANGE, OnChange);
		OnChange();
	}
    private void OnChange(object data = null)
    {
		//获取地图解锁信息
		var LockInfo = Game.DataManager.DataMap.LockInfo;
		//获取任务BuildId
		string tk_BuildId = (string)Game.DataManager.DataTask.GetInfo(Index.ToString())["BuildId"];
		//设置值
		if (LockInfo[tk_BuildId])
		{
			// Only ever set to 1; a false lock entry leaves NowVal as it was.
			NowVal = 1;
		}
		//触发更新事件
		Emit(EventType.CHANGE_VALUE);
	}	
}

/*
 * Mirrors the extension level into the task's progress value, reading it once at start and again
 * on every LEVEL_CHANGE event.
 */
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

//拉伸间
public class ExtensionTask : TaskBase
{
	public ExtensionTask(JToken dataInfo) : base(dataInfo)
	{
	}
	public override void InitRefresh()
	{
		//绑定事件
		BindData(Game.DataManager.DataExtension, DataExtension.EventType.LEVEL_CHANGE, OnChange);
		OnChange();
	}
	private void OnChange(object data = null)
    {
		//设置值
		NowVal = Game.DataManager.DataExtension.Level;
		//触发更新事件
		Emit(EventType.CHANGE_VALUE);
	}
}

using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine;

//大门
public class GateTask : TaskBase
{
	public GateTask(JToken dataInfo) : base(dataInfo)
	{
	}
	public override void InitRefresh()
	{
		//绑定事件
		BindData(Game.DataManager.DataGate, DataGate.EventType.LEVEL_CHANGE, OnChange);
		OnChange();
	}
    private void OnChange(object data = null)
    {
		//获取gate数据
		List<Dictionary<string, int>> gateInfo = Game.DataManager.DataGate.Info;
		//总数
		int _num = 0;
        // Counts the gates at level 1 or higher. Every gate entry must have a "level" key.
        foreach (var i in gateInfo)
        {
            if (i["level"] > 0)
            {
				_num++;
			}
        }
		//设置值
		NowVal = _num;
		//触发更新事件
		Emit(EventType.CHANGE_VALUE);
	}
}

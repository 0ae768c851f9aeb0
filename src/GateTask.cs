/*
 * Counts how many gates are unlocked and uses that count as the task's progress, recounting at
 * start and on each gate LEVEL_CHANGE event.
 */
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
		int unlockedNum = 0;
        foreach (var gate in gateInfo)
        {
            // A gate counts as unlocked once its level is above 0.
            if (gate["level"] > 0)
            {
				unlockedNum++;
			}
        }
		//设置值
		NowVal = unlockedNum;
		//触发更新事件
		Emit(EventType.CHANGE_VALUE);
	}
}

/*
 * Accumulates delivery room usage as task progress.
 */
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using UnityEngine;

public class OperationTask : TaskBase
{
	public OperationTask(JToken dataInfo) : base(dataInfo)
	{
	}

	public override void InitRefresh()
	{
		BindData(Game.DataManager.DataDeliveryRoom, DataDeliveryRoom.EType.DeliveryCompleted, OnChange);
	}

    private void OnChange(object data =null)
    {
		int usedNum = Game.DataManager.DataDeliveryRoom.GetUsedNum();
		// Each DeliveryCompleted adds the current GetUsedNum; with no initial call, progress
		// starts at the base value.
		NowVal = NowVal + usedNum ;

		Emit(EventType.CHANGE_VALUE);
	}
}

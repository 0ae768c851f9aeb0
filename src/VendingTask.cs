/*
 * Counts vending profit collections, adding 1 per COLLECTPROFIT event; with no initial call,
 * counting starts from the base value.
 */
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

//自动售货机
public class VendingTask : TaskBase
{
	public VendingTask(JToken dataInfo) : base(dataInfo)
	{
	}

	public override void InitRefresh()
	{
		BindData(Game.DataManager.DataVending, DataVending.EventType.COLLECTPROFIT, OnChange);
	}

    private void OnChange(object data = null)
    {
		NowVal = NowVal + 1;

		Emit(EventType.CHANGE_VALUE);
	}
}

/*
 * MonoBehaviour base that subscribes callbacks to DataBase events and records every subscription
 * made through BindData. OnDestroy then calls Off for each recorded subscription when the object
 * is destroyed, so derived classes such as CmpBase and ModelClick get this cleanup by binding
 * through BindData.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class DataManagerBase : MonoBehaviour
{
    // 记录被绑定事件（数据对象，事件名，方法）
    readonly List<EventData> boundEvents = new List<EventData>();

    public void BindData(DataBase dataBase, string EventName, UnityAction<object> call)
    {
        if (dataBase != null)
        {
            dataBase.On(EventName, call);
            var binding = new EventData(dataBase, EventName, call);
            // Each call adds a record, even for a duplicate binding, so a callback bound twice is
            // also unbound twice on destroy.
            boundEvents.Add(binding);
        }
        else
        {
            Debug.LogErrorFormat("不存在的数据对象", dataBase);
        }
    }

    public void UnBindData(DataBase dataBase, string EventName, UnityAction<object> call)
    {
        if (dataBase != null)
        {
            dataBase.Off(EventName, call);
        }
        else
        {
            Debug.LogErrorFormat("不存在的数据对象", dataBase);
        }
    }
    protected void OnDestroy()
    {
        //解除绑定
        if (boundEvents.Count > 0)
        {
            foreach (var binding in boundEvents)
            {
                UnBindData(binding.Data, binding.EventName, binding.Call);
            }

            boundEvents.Clear();
        }
    }
    /// <summary>
    /// Record of one subscription, holding the same three values that are later passed back to Off.
    /// </summary>
    class EventData
    {
        public DataBase Data { get; set; }
        public string EventName { get; set; }
        public UnityAction<object> Call { get; set; }
        public EventData(DataBase dataBase, string EventName, UnityAction<object> call)
        {
            this.Data = dataBase;
            this.EventName = EventName;
            this.Call = call;
        }
    }
}

/*
 * A keyed event hub. On creates one UnityEvent per key on first use and adds the listener; Emit
 * invokes it with an optional payload and does nothing for unknown keys; Off removes one listener;
 * ClearEvent drops every listener and key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventBase
{
    /// <summary>
    /// 事件派发
    /// </summary>
    protected class EventCall : UnityEvent<object>
    { }

    protected Dictionary<string, EventCall> Event = new Dictionary<string, EventCall>();
    public void On(string eventKey, UnityAction<object> call) {
        // A null key or callback is logged and ignored.
        if (eventKey == null || call == null) {
            UnityEngine.Debug.LogErrorFormat("绑定事件失败，{0}，{1}", eventKey, call);
            return;
        }
        EventCall ec;
        if (Event.TryGetValue(eventKey, out ec)) {
            ec.AddListener(call);
        } else {
            ec = new EventCall();
            ec.AddListener(call);
            Event.Add(eventKey, ec);
        }
    }
    public void Emit(string eventKey, object data = null) {
        EventCall ec;
        if (Event.TryGetValue(eventKey, out ec)) {
            ec.Invoke(data);
        }
    }
    public void Off(string eventKey, UnityAction<object> call) {
        EventCall ec;
        if (Event.TryGetValue(eventKey, out ec)) {
            ec.RemoveListener(call);
        }
    }
    /// <summary>
    /// Off leaves emptied keys in place, so only this method removes entries.
    /// </summary>
    public void ClearEvent() {
        foreach (var item in Event) {
            item.Value.RemoveAllListeners();
        }
        Event.Clear();
    }
}

/*
 * Holds patients waiting for the delivery room in the QueueUp on the first child. Every frame, it
 * hands the front patient to the BuildDeliveryRoom found under ModelClick, but only when that room
 * is not being cleaned and its used count is below the Num capacity. New patients join through
 * PutQueue.
 */
using UnityEngine;

public class DeliveryRoom : MonoBehaviour
{
    private QueueUp queue;
    private BuildDeliveryRoom deliveryRoom;

    private void Start()
    {
        queue = transform.GetChild(0).GetComponent<QueueUp>();
        deliveryRoom = GameObject.Find("ModelClick/DeliveryRoom").GetComponent<BuildDeliveryRoom>();
    }

    private void Update()
    {
        int num = (int)Game.DataManager.DataDeliveryRoom.GetCapacityInfo()["Num"];
        int usedNum = Game.DataManager.DataDeliveryRoom.GetUsedNum();
        if (!deliveryRoom.isClean && usedNum < num && queue.queueArrays.Count > 0)
        {
            GameObject obj = queue.queueArrays[0];
            // If the room already holds the front patient, nothing is removed this frame, and the
            // line waits until the room no longer contains it.
            if (!deliveryRoom.IsContains(obj))
            {
                deliveryRoom.PutQueue(queue.RemoveQueue());
            }
        }
    }

    /// <summary>
    /// 放入队列中
    /// </summary>
    /// <param name="obj">对象</param>
    /// <returns>放入成功或失败</returns>
    public bool PutQueue(GameObject obj)
    {
        int queueNum = Game.DataManager.DataDeliveryRoom.GetQueueSize();
        // Two limits apply: the queue size from DataDeliveryRoom and the QueueUp's own slot count.
        // Failing either returns false without queuing.
        if (queue.queueArrays.Count < queueNum)
        {
            if (!queue.QueueFull())
            {
                queue.PutQueue(obj);
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// 是否包含指定对象
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool IsContains(GameObject obj)
    {
        return queue.IsContains(obj);
    }
}

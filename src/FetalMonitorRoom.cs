/*
 * Holds patients waiting for the fetal monitor room in the first child's QueueUp. Every frame,
 * while the room's used count is below its Num capacity, it passes the front patient to the
 * BuildFetalMonitorRoom found under ModelClick. Unlike the delivery room, there is no cleaning
 * check here.
 */
using UnityEngine;

public class FetalMonitorRoom : MonoBehaviour
{
    private QueueUp queue;
    private BuildFetalMonitorRoom monitorRoom;

    private void Start()
    {
        queue = transform.GetChild(0).GetComponent<QueueUp>();
        monitorRoom = GameObject.Find("ModelClick/FetalMonitorRoom").GetComponent<BuildFetalMonitorRoom>();
    }

    private void Update()
    {
        int num = (int)Game.DataManager.DataFetalMonitorRoom.GetCapacityInfo()["Num"];
        if (Game.DataManager.DataFetalMonitorRoom.GetUsedNum() < num && queue.queueArrays.Count > 0)
        {
            GameObject obj = queue.queueArrays[0];
            // A front patient the room already holds is left in place, which blocks the line until
            // the room no longer contains it.
            if (!monitorRoom.IsContains(obj))
            {
                monitorRoom.PutQueue(queue.RemoveQueue());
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
        int queueNum = Game.DataManager.DataFetalMonitorRoom.GetQueueSize();
        // The line is capped both by the queue size from DataFetalMonitorRoom and by the QueueUp's
        // own slots; exceeding either returns false.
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

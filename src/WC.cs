/*
 * Queues patients for the WC in the first child's QueueUp and keeps DataWC's wait count in step
 * with the line. PutQueue adds to the count on a successful enqueue. Update subtracts from it when
 * the front patient is handed to BuildWC while used places are below Num. Both capacity and queue
 * length come from DataWC.GetInfo.
 */
using UnityEngine;

public class WC : MonoBehaviour
{
    private QueueUp queue;
    private BuildWC buildWC;

    private void Start()
    {
        queue = transform.GetChild(0).GetComponent<QueueUp>();
        buildWC = GameObject.Find("ModelClick/WC").GetComponent<BuildWC>();
    }

    private void Update()
    {
        int num = (int)Game.DataManager.DataWC.GetInfo()["Num"];
        int usedNum = Game.DataManager.DataWC.GetUsedNum();
        if (queue.queueArrays.Count > 0 && usedNum < num)
        {
            GameObject obj = queue.queueArrays[0];
            // A patient the WC already holds is not removed, and the wait count is left unchanged.
            if (!buildWC.IsContains(obj))
            {
                GameObject _obj = queue.RemoveQueue();
                // The count drops as soon as the patient leaves the line, before BuildWC.PutQueue
                // runs.
                Game.DataManager.DataWC.SubWaitNum();
                buildWC.PutQueue(_obj);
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
        // The QueueLength entry caps the line together with the QueueUp's own slots.
        int queueNum = (int)Game.DataManager.DataWC.GetInfo()["QueueLength"];
        if (queue.queueArrays.Count < queueNum)
        {
            if (!queue.QueueFull())
            {
                queue.PutQueue(obj);
                Game.DataManager.DataWC.AddWaitNum();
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

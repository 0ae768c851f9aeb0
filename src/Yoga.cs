/*
 * Holds patients waiting for yoga in the first child's QueueUp. Every frame, it passes the front
 * patient to the BuildYoga under ModelClick when that venue is not being cleaned and its used
 * count is below Num. PutQueue limits how many can wait.
 */
using UnityEngine;

public class Yoga : MonoBehaviour
{
    private QueueUp queue;
    private BuildYoga yoga;

    private void Start()
    {
        queue = transform.GetChild(0).GetComponent<QueueUp>();
        yoga = GameObject.Find("ModelClick/Yoga").GetComponent<BuildYoga>();
    }

    private void Update()
    {
        int num = (int)Game.DataManager.DataYoga.GetCapacityInfo()["Num"];
        int usedNum = Game.DataManager.DataYoga.GetUsedNum();
        if (!yoga.isClean && usedNum < num && queue.queueArrays.Count > 0)
        {
            GameObject obj = queue.queueArrays[0];
            // A front patient the venue already holds stays queued, blocking the line until the
            // venue no longer contains it.
            if (!yoga.IsContains(obj))
            {
                yoga.PutQueue(queue.RemoveQueue());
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
        int queueNum = Game.DataManager.DataYoga.GetQueueSize();
        // Queuing needs room under both the DataYoga queue size and the QueueUp's slots; failing
        // either returns false.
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

/*
 * Holds patients waiting for the postpartum repair room in the first child's QueueUp. Every frame,
 * it passes the front patient to the BuildPostpartumRepairRoom under ModelClick, but only while
 * that room is not being cleaned and its used count is below Num. Patients are queued through
 * PutQueue.
 */
using UnityEngine;

public class PostpartumRepairRoom : MonoBehaviour
{
    private QueueUp queue;
    private BuildPostpartumRepairRoom repairRoom;

    private void Start()
    {
        queue = transform.GetChild(0).GetComponent<QueueUp>();
        repairRoom = GameObject.Find("ModelClick/PostpartumRepairRoom").GetComponent<BuildPostpartumRepairRoom>();
    }

    private void Update()
    {
        int num = (int)Game.DataManager.DataPostpartumRepairRoom.GetCapacityInfo()["Num"];
        int usedNum = Game.DataManager.DataPostpartumRepairRoom.GetUsedNum();
        if (!repairRoom.isClean && usedNum < num && queue.queueArrays.Count > 0)
        {
            GameObject obj = queue.queueArrays[0];
            // A front patient the room already holds stays queued, so the line waits until the
            // room no longer contains it.
            if (!repairRoom.IsContains(obj))
            {
                repairRoom.PutQueue(queue.RemoveQueue());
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
        int queueNum = Game.DataManager.DataPostpartumRepairRoom.GetQueueSize();
        // Queuing needs room under both the DataPostpartumRepairRoom queue size and the QueueUp's
        // slots. On success, HideBady is called on the patient's animation as it joins.
        if (queue.queueArrays.Count < queueNum)
        {
            if (!queue.QueueFull())
            {
                queue.PutQueue(obj);
                obj.GetComponent<PeopleCollision>().peopleAnim.HideBady();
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

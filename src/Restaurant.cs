/*
 * Holds patients waiting for the restaurant in the first child's QueueUp. Every frame, while the
 * restaurant's used count is below its Num capacity, it passes the front patient to the
 * BuildRestaurant under ModelClick. There is no cleaning check here.
 */
using UnityEngine;

public class Restaurant : MonoBehaviour
{
    private QueueUp queue;
    private BuildRestaurant buildRestaurant;

    private void Start()
    {
        queue = transform.GetChild(0).GetComponent<QueueUp>();
        buildRestaurant = GameObject.Find("ModelClick/Restaurant").GetComponent<BuildRestaurant>();
    }

    private void Update()
    {
        int num = (int)Game.DataManager.DataRestaurant.GetCapacityInfo()["Num"];
        if (Game.DataManager.DataRestaurant.GetUsedNum() < num && queue.queueArrays.Count > 0)
        {
            GameObject obj = queue.queueArrays[0];
            // If the restaurant already holds the front patient, nothing moves this frame and the
            // line stays blocked.
            if (!buildRestaurant.IsContains(obj))
            {
                buildRestaurant.PutQueue(queue.RemoveQueue());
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
        int queueNum = Game.DataManager.DataRestaurant.GetQueueSize();
        // A patient is queued only under both the DataRestaurant queue size and the QueueUp's
        // slots. HideBady is then called on its animation; otherwise the result is false.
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

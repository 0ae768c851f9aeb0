/*
 * Holds patients for the ward in the first child's QueueUp. Every frame, while the ward's used
 * count is below Num, it passes the front patient to the BuildWard under ModelClick unless the
 * ward already holds it.
 */
using UnityEngine;

public class Ward : MonoBehaviour
{
    private QueueUp queue;
    private BuildWard buildWard;

    private void Start()
    {
        queue = transform.GetChild(0).GetComponent<QueueUp>();
        buildWard = GameObject.Find("ModelClick/Ward").GetComponent<BuildWard>();
    }

    private void Update()
    {
        int num = (int)Game.DataManager.DataWard.GetInfo()["Num"];
        if (Game.DataManager.DataWard.GetUsedNum() < num && queue.queueArrays.Count > 0)
        {
            GameObject obj = queue.queueArrays[0];
            if (!buildWard.IsContains(obj))
            {
                buildWard.PutQueue(queue.RemoveQueue());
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
        // Unlike the other rooms, the line has no configured size from data; only the QueueUp's
        // slots limit it.
        if (!queue.QueueFull())
        {
            queue.PutQueue(obj);
            return true;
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

/*
 * Keeps a line of slot objects and a list of queued objects, where the i-th queued object is sent
 * to the i-th slot. Slots come either from children tagged "queue" or, when start is set, from
 * startLength copies of start spaced along local z. PutQueue and RemoveQueue change the line, then
 * UpdateQueue moves everyone whose slot is more than 0.16 units away. PutQueue does not check
 * capacity, so QueueFull tells whether a slot is free.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class QueueUp : MonoBehaviour
{
    /// <summary>
    /// 队伍起始站位
    /// </summary>
    public GameObject start;
    /// <summary>
    /// 起始时生成站位长度
    /// </summary>
    public int startLength;
    /// <summary>
    /// 站位间隔
    /// </summary>
    public float interval;

    public List<GameObject> positionArrays = new List<GameObject>();

    public List<GameObject> queueArrays = new List<GameObject>();

    private void Awake()
    {
        if (start == null)
        {
            // GetComponentsInChildren includes this object itself, so it also becomes a slot if it
            // is tagged.
            Transform[] allChild = GetComponentsInChildren<Transform>();
            foreach (Transform kid in allChild)
            {
                if(kid.tag == "queue")
                    positionArrays.Add(kid.gameObject);
            }
        }
        else
        {
            for (int i = 0; i < startLength; i++)
            {
                AddQueue();
            }
        }
    }

    /// <summary>
    /// 增加队列
    /// </summary>
    public void AddQueue()
    {
        // The first slot is start itself; later slots are clones of it.
        GameObject newEndPoint = start;

        if (positionArrays.Count > 0)
        {
            newEndPoint = Instantiate(start);
        }

        newEndPoint.transform.parent = transform;

        // Slot n sits at z = n * interval in local space; for example, interval 1.5 gives 0, 1.5
        // and 3 for three slots.
        float zOffset = positionArrays.Count * interval;

        newEndPoint.transform.localPosition = new Vector3(0, 0, zOffset);

        newEndPoint.transform.localScale = start.transform.localScale;

        newEndPoint.transform.localRotation = start.transform.localRotation;

        positionArrays.Add(newEndPoint);
    }

    /// <summary>
    /// 排队上位
    /// </summary>
    /// <param name="obj"></param>
    public void PutQueue(GameObject obj)
    {
        queueArrays.Add(obj);

        UpdateQueue();
    }

    /// <summary>
    /// 是否包含此obj
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool IsContains(GameObject obj)
    {
        return queueArrays.Contains(obj);
    }

    /// <summary>
    /// 队列是否满
    /// </summary>
    /// <returns></returns>
    public bool QueueFull()
    {
        if (queueArrays.Count < positionArrays.Count)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 下位
    /// </summary>
    /// <returns></returns>
    public GameObject RemoveQueue()
    {
        // Removes the front of the line; on an empty queue the List indexer throws
        // ArgumentOutOfRangeException. Everyone left shifts one slot forward in UpdateQueue.
        GameObject obj = queueArrays[0];

        queueArrays.RemoveAt(0);

        UpdateQueue();

        return obj;
    }

    /// <summary>
    /// 更新队列
    /// </summary>
    public void UpdateQueue()
    {
        for (int i = 0; i < queueArrays.Count; i++)
        {
            GameObject obj = queueArrays[i];
            // Needs at least as many slots as queued objects, or this indexer throws.
            GameObject target = positionArrays[i];
            PeopleCollision collision = obj.GetComponent<PeopleCollision>();
            // Objects already within 0.16 units of their slot get no new path. PeopleCollision is
            // used only for objects farther away than that.
            if (Vector3.Distance(target.transform.position, obj.transform.position) > 0.16f)
            {
                collision.SetQueuePathfinding(target);
            }
        }
    }
}

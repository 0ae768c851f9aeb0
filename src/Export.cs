/*
 * Lets patients out through the exit door. Each frame, it checks whether the front patient of the
 * first child's QueueUp is within 0.16 units of the first spot and the door's IsAnimStart holds.
 * If so, the door opens, and its callback dequeues the patient, calls EndPathfinding and closes
 * the door through a coroutine. Unlike the other queues, PutQueue never refuses a patient.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Export : MonoBehaviour
{
    private GameObject exportDoor;
    private QueueUp queue;

    private void Start()
    {
        exportDoor = GameObject.Find("map(clone)/map/hs_men/men_01/men_01_L1");
        queue = transform.GetChild(0).GetComponent<QueueUp>();
    }

    private void Update()
    {
        if (queue.queueArrays.Count > 0)
        {
            PeopleCollision people = queue.queueArrays[0].GetComponent<PeopleCollision>();
            float distance = Vector3.Distance(queue.positionArrays[0].transform.position, people.nav.nextPosition);
            Door door = exportDoor.GetComponent<Door>();
            if (distance <= 0.16f && door.IsAnimStart())
            {
                door.SwitchAnim("isOpen", true, () =>
                {
                    queue.RemoveQueue().GetComponent<PeopleCollision>().EndPathfinding();
                    StartCoroutine(CloseDoorLater(door));
                });
            }
        }
    }

    /// <summary>
    /// 放入队列中
    /// </summary>
    /// <param name="obj">对象</param>
    public void PutQueue(GameObject obj)
    {
        // A full queue is grown with AddQueue before the patient is added, so the exit line has no
        // fixed length here.
        if (queue.QueueFull())
        {
            queue.AddQueue();
        }

        queue.PutQueue(obj);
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

    /// <summary>
    /// 关门动画
    /// </summary>
    private IEnumerator CloseDoorLater(Door door)
    {
        // The close runs through a coroutine with a zero-second wait instead of directly inside
        // the open callback.
        yield return new WaitForSeconds(0f);
        door.DoorClose();
    }
}

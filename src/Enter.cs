/*
 * Lets patients in through the entrance door one at a time. Each frame, it checks whether the
 * front patient of the first child's QueueUp has reached the first queue spot and the door reports
 * IsAnimStart. If so, the door opens; its callback dequeues the patient, sends it to its next path
 * and starts a coroutine that closes the door 0.3 s later. PutQueue admits patients only below the
 * gate's people limit and while the queue has slots.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Enter : MonoBehaviour
{
    private GameObject enterDoor;
    private QueueUp queue;

    private void Start()
    {
        enterDoor = GameObject.Find("map(clone)/map/hs_men/men_01/men_01_L");
        queue = transform.GetChild(0).GetComponent<QueueUp>();
    }

    private void Update()
    {
        if (queue.queueArrays.Count > 0)
        {
            PeopleCollision people = queue.queueArrays[0].GetComponent<PeopleCollision>();
            // Arrival is judged from the agent's nextPosition against the first queue spot; within
            // 0.16 units counts as arrived.
            float distance = Vector3.Distance(queue.positionArrays[0].transform.position, people.nav.nextPosition);
            Door door = enterDoor.GetComponent<Door>();
            if (distance <= 0.16f && door.IsAnimStart())
            {
                door.SwitchAnim("isOpen", true, () =>
                {
                    // The patient leaves the queue inside the door callback, not at the moment the
                    // door is asked to open.
                    queue.RemoveQueue().GetComponent<PeopleCollision>().NextPathfinding();
                    StartCoroutine(CloseDoorLater(door));
                });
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
        // New patients are refused once the gate's wait count reaches its people limit. This
        // method reads that count but does not change it.
        int num = Game.DataManager.DataGate.GetPeopleNum();
        if (Game.DataManager.DataGate.GetWaitNum() >= num)
        {
            return false;
        }

        if (queue.QueueFull())
        {
            return false;
        }

        queue.PutQueue(obj);
        return true;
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
        yield return new WaitForSeconds(0.3f);
        door.DoorClose();
    }
}

/*
 * Tracks seats at children tagged "queue". Seat numbers 0 to n-1 map to a seated object or null,
 * with a parallel leave flag. PutSeat fills the first free seat it finds and sends the object
 * there by pathfinding. RemoveSeat frees a seat and clears its flag, while LeaveSeat only marks
 * the flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeatUp : MonoBehaviour
{
    public List<GameObject> positionArrays = new List<GameObject>();
    public List<bool> leaveArrays = new List<bool>();
    /// <summary>
    /// Keys are seat numbers matching positionArrays indices; a null value is a free seat.
    /// </summary>
    [SerializeField] public Dictionary<int, GameObject> seatArrays = new Dictionary<int, GameObject>();

    private void Awake()
    {
        Transform[] allChild = GetComponentsInChildren<Transform>();
        foreach (Transform kid in allChild)
        {
            if (kid.tag == "queue")
            {
                positionArrays.Add(kid.gameObject);
            }
        }

        // All seats start free and not leaving, one per position found above.
        for (int i = 0; i < positionArrays.Count; i++)
        {
            seatArrays.Add(i,null);
            leaveArrays.Add(false);
        }
    }

    /// <summary>
    /// Returns the seat number taken, or -1 when every seat is occupied; for example, with three
    /// seats of which only seat 1 is free, it returns 1.
    /// </summary>
    public int PutSeat(GameObject obj)
    {
        int seatI = -1;

        foreach (KeyValuePair<int, GameObject> item in seatArrays)
        {
            if (null == item.Value)
            {
                seatArrays[item.Key] = obj;

                UpdateSeat(item.Key);

                seatI = item.Key;
                // Stops at the first free seat so one object takes only one seat.
                break;
            }
        }

        return seatI;
    }

    public bool IsContains(GameObject obj)
    {
        return seatArrays.ContainsValue(obj);
    }

    public bool SeatFull()
    {
        bool isFull = true;
        foreach (KeyValuePair<int, GameObject> item in seatArrays)
        {
            if (null == item.Value)
            {
                isFull = false;
                break;
            }
        }
        return isFull;
    }

    /// <summary>
    /// 清除座位上的人
    /// </summary>
    /// <param name="index">座位号</param>
    /// <returns></returns>
    public GameObject RemoveSeat(int index)
    {
        // Seat numbers outside 0 to n-1 throw KeyNotFoundException from the dictionary.
        GameObject obj = seatArrays[index];

        seatArrays[index] = null;
        leaveArrays[index] = false;

        return obj;
    }

    /// <summary>
    /// 得到座位位置信息
    /// </summary>
    /// <param name="index">座位号</param>
    /// <returns></returns>
    public GameObject GetPos(int index)
    {
        return positionArrays[index];
    }

    public void LeaveSeat(int index)
    {
        // Only sets the flag; the seat stays occupied until RemoveSeat is called.
        leaveArrays[index] = true;

    }

    /// <summary>
    /// 更新座位
    /// </summary>
    private void UpdateSeat(int index)
    {
        GameObject obj = seatArrays[index];
        GameObject target = positionArrays[index];

        float distance = Vector3.Distance(target.transform.position, obj.transform.position);

        // Sends the object to its seat whatever the distance, unlike the queue, which skips nearby
        // objects.
        obj.GetComponent<PeopleCollision>().SetQueuePathfinding(target);
    }
}

/*
 * Runs the reception desk. Each child QueueUp is one line, served by the Reception staff member
 * with the same index. PutQueue places new patients round robin and counts them into the gate's
 * wait number. Each frame, every line whose front patient has reached the first spot builds up
 * service time, shown on a round progress bar, until the line's minimum volume is reached. The
 * patient is then released to its next path, and the wait number drops. gate, waitTime and
 * progressbars share one index per line.
 */
using System.Collections.Generic;
using UnityEngine;
using static Game;

public class Nurse : MonoBehaviour
{
    /// <summary>
    /// Seconds the current front patient of each line has been served. It is reset to 0 only when
    /// that patient is released.
    /// </summary>
    private List<float> waitTime = new List<float>();
    private List<QueueUp> gate;
    private Transform tipsPanel;
    private Reception reception;

    /// <summary>
    /// 当前叫号的下标，保持轮询机制
    /// </summary>
    private int index;

    /// <summary>
    /// One bar per line, parented to TipsPanel and anchored at that line's first queue spot.
    /// </summary>
    private List<RoundProgressbar> progressbars = new List<RoundProgressbar>();

    private void Start()
    {
        index = 0;
        // Line order follows the hierarchy order of the child QueueUp components. That index is
        // reused for the Reception staff, DataGate entries and the bar names nurse0, nurse1 and so
        // on.
        gate = new List<QueueUp>(GetComponentsInChildren<QueueUp>());
        tipsPanel = GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel");
        reception = GameObject.Find("ModelClick/Reception").GetComponent<Reception>();

        for (int i = 0; i < gate.Count; i++)
        {
            waitTime.Add(0f);
            RoundProgressbar progressbar = Cmps.LoadCmp("RoundProgressbar") as RoundProgressbar;
            progressbar.transform.SetParent(tipsPanel);
            GameObject frontSpot = gate[i].positionArrays[0];
            progressbar.Init(frontSpot, "nurse" + i);
            progressbars.Add(progressbar);
        }
    }

    private void Update()
    {
        for (int i = 0; i < gate.Count; i++)
        {
            QueueUp queue = gate[i];
            if (queue.queueArrays.Count > 0)
            {
                PeopleCollision people = queue.queueArrays[0].GetComponent<PeopleCollision>();
                float distance = Vector3.Distance(queue.positionArrays[0].transform.position, people.nav.nextPosition);

                // Service starts only once the front patient is within 0.16 units of the first
                // spot; before that the timer does not advance.
                if (distance <= 0.16f)
                {
                    NpcAnim npcAnim = reception.GetNpcAnim(i);
                    npcAnim.SetQiantai();

                    waitTime[i] += Time.deltaTime;

                    // minVolume is the service time in seconds for this line, and an active
                    // Baoxiaosu buff halves it. For example, 4 s becomes 2 s, so after 1 s of
                    // service the bar shows 0.5.
                    float minVolume = Game.DataManager.DataGate.GetMinVolume(i);
                    if (Game.DataManager.DataBuff.GetBuff((int)MySys.BuffType.Baoxiaosu).Duration > 0)
                    {
                        minVolume /= 2;
                    }
                    progressbars[i].gameObject.SetActive(true);
                    BigNumber giveNum = FormulaUtils.Custom();
                    progressbars[i].Show(giveNum);
                    progressbars[i].progressbar.Value = waitTime[i] / minVolume;

                    // On completion the timer resets and the receptionist returns to default. The
                    // patient shows an expression and moves on, and SubWaitNum balances the
                    // AddWaitNum made when the patient was queued.
                    if (waitTime[i] >= minVolume)
                    {
                        waitTime[i] = 0f;
                        npcAnim.SetDefault();
                        GameObject servedPeople = queue.RemoveQueue();
                        servedPeople.GetComponent<PeopleCollision>().Expression();
                        servedPeople.GetComponent<PeopleCollision>().NextPathfinding();
                        Game.DataManager.DataGate.SubWaitNum();
                    }
                }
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
        int num = DataManager.DataGate.GetPeopleNum();
        // Refused outright while the gate's wait count is at its people limit.
        if (Game.DataManager.DataGate.GetWaitNum() >= num)
        {
            return false;
        }

        // Only the line at index is tried. If it is full, the patient is refused even when other
        // lines have room.
        QueueUp queue = gate[index];

        bool suc = false;
        if (!queue.QueueFull())
        {
            suc = true;
            queue.PutQueue(obj);
            Game.DataManager.DataGate.AddWaitNum();
        }

        // index advances after every attempt, successful or not. It wraps to 0 past the last
        // DataGate entry or at an entry whose level is 0 or less. For example, with three entries
        // and the third at level 0, lines are tried in the order 0, 1, 0, 1. DataGate.Info.Count
        // must not exceed the number of lines, or gate[index] throws.
        index += 1;
        if (index >= DataManager.DataGate.Info.Count)
        {
            index = 0;
        }
        else if (DataManager.DataGate.Info[index]["level"] <= 0)
        {
            index = 0;
        }
        return suc;
    }

    /// <summary>
    /// 是否包含指定对象
    /// </summary>
    /// <param name="obj">指定对象</param>
    /// <returns></returns>
    public bool IsContains(GameObject obj)
    {
        bool result = false;
        for (int i = 0; i < gate.Count; i++)
        {
            if (gate[i].IsContains(obj))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 获取
    /// </summary>
    public QueueUp GetQueueUp(int index)
    {
        return gate[index];
    }
}

/*
 * Runs a restroom venue in which each seat slot of the child SeatUp has its own timer and round
 * progress bar. Every frame, a seated occupant who is no longer walking advances toward the
 * configured use time, which is halved under the Baoxiaosu buff. When the use time is reached, the
 * seat is freed, the used count drops and the person walks to the WcEnd point. PutQueue is the
 * only place that seats someone and raises the used count, so it pairs with the decrement in
 * Update.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Game;

public class BuildWC : ModelClick
{
    private SeatUp seat;
    private List<RoundProgressbar> progressbars = new List<RoundProgressbar>();
    private Transform tipsPanel;
    /// <summary>
    /// One entry per seat position, added in Start alongside each progress bar, so waitTime,
    /// progressbars and seat slots share the same index.
    /// </summary>
    private List<float> waitTime = new List<float>();
    private GameObject end;
    void Start()
    {
        base.Start();
        fieldOfView = 10;
        clickPos = new Vector3(15.45556f, 35.80746f, -11.82705f);
        exitPos = new Vector3(clickPos.x, clickPos.y + 3, clickPos.z);
        end = GameObject.Find("OtherRoute/WcEnd");
        seat = transform.GetChild(0).GetComponent<SeatUp>();
        tipsPanel = GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel");
        for (int i = 0; i < seat.positionArrays.Count; i++)
        {
            waitTime.Add(0);
            RoundProgressbar pb= (RoundProgressbar)MyUtils.Cmps.LoadCmp("RoundProgressbar");
            pb.transform.SetParent(tipsPanel);
            var target = seat.positionArrays[i];
            pb.Init(target, "WC" + i);
            progressbars.Add(pb);
        }
    }
    protected override void LoadCmp(UnityAction call)
    {
        WcPanel panel = (WcPanel)MyUtils.Cmps.LoadCmp("WcPanel");
        panel.Show(call);
    }
    void Update()
    {
        for (int i = 0; i < seat.seatArrays.Count; i++)
        {
            var item = seat.seatArrays[i];
            // Empty slots and people still running are skipped, and their timers keep their
            // current value rather than advancing.
            if (item == null || item.GetComponent<PeopleCollision>().isRun)
                continue;
            float TotalTime = (float)DataManager.DataWC.GetInfo()["ShittingTime"];
            waitTime[i] += Time.deltaTime;
            var buff = DataManager.DataBuff.GetBuff((int)MySys.BuffType.Baoxiaosu);
            // While the Baoxiaosu buff lasts the use time is halved; e.g. 10 s becomes 5 s.
            if (buff.Duration > 0)
            {
                TotalTime /= 2;
            }
            progressbars[i].gameObject.SetActive(true);
            // The fill is the elapsed fraction; with TotalTime 10 and waitTime 2.5 the bar shows
            // 0.25.
            progressbars[i].progressbar.Value = waitTime[i] / TotalTime;
            if (waitTime[i] >= TotalTime)
            {
                // The timer is zeroed before the seat is released so the slot's next occupant
                // starts from zero.
                waitTime[i] = 0;
                DataManager.DataWC.SubUsedNum();
                var obj = seat.RemoveSeat(i);
                obj.GetComponent<PeopleCollision>().Expression();
                obj.layer = LayerMask.NameToLayer("WcEnd");
                obj.GetComponent<PeopleCollision>().Pathfinding(end);
            }
        }
    }
    public bool PutQueue(GameObject obj)
    {
        // Seats the person only when a slot is free; otherwise returns false and changes no count.
        if (seat.SeatFull() == false)
        {
            seat.PutSeat(obj);
            DataManager.DataWC.AddUsedNum();
            return true;
        }
        return false;
    }
    public bool IsContains(GameObject obj)
    {
        return seat.IsContains(obj);
    }
}

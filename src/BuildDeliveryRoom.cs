/*
 * Runs the delivery room's repeating operation cycle. PutQueue seats patients and counts them as
 * used. While isClean is false, Update counts waitTime down. Once waitTime is zero, every seated
 * patient has reached its seat and the used count is positive, it starts an operation timed by
 * `time`. When that timer ends, each occupied seat shows a revenue popup and ReleaseSeat frees it.
 * Start reads the camera target from config and binds capacity, lock and level events to Refrsh,
 * RefreshLock and RefreshLevel.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using static Game;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class BuildDeliveryRoom : ModelClick
{

    /// <summary>
    /// Taken from the first child. Update reads its seatArrays (patients by seat index) and
    /// positionArrays (seat transforms) to decide when an operation can start.
    /// </summary>
    private SeatUp seat;

    public IntervalTime intervalTime;

    private Transform tipsPanel;

    /// <summary>
    /// Gap between operations. It is set to the interval when an operation starts, but only counts
    /// down after isClean goes false again. It starts at 0, so the first readiness check runs at
    /// once.
    /// </summary>
    private float waitTime;

    /// <summary>
    /// Remaining operation seconds, counted down only while isClean is true. isClean is the phase
    /// flag: true means an operation is running.
    /// </summary>
    public float time;
    public bool isClean;

    private GameObject end;

    /// <summary>
    /// Parallel per-slot station objects. Refrsh indexes list1 with list's indices, so list1 needs
    /// at least as many entries as list.
    /// </summary>
    public List<GameObject> list;
    public List<GameObject> list1;

    public GameObject Lock;

    public GameObject unlock;

    private Transform effect_shengji;

    private MidwiferyInfoPanel midwiferyInfoPanel;

    public Transform row;

    private void Awake()
    {
        effect_shengji = transform.Find("effect_shengji");
        // Kept hidden until RefreshLock plays it for 2 seconds on unlock.
        effect_shengji.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        JToken info = MyUtils.Config.BaseValue["venuePos"]["DeliveryRoom"];
        JToken pos = info["pos"];
        clickPos = new Vector3((float)pos["x"], (float)pos["y"], (float)pos["z"]);
        fieldOfView = (float)info["fieldOfView"];
        // exitPos is the click position raised 3 units on y.
        exitPos = new Vector3(clickPos.x, clickPos.y + 3, clickPos.z);

        end = GameObject.Find("OtherRoute/DeliveryRoomEnd");
        seat = transform.GetChild(0).GetComponent<SeatUp>();

        // Parent for the revenue popups created when an operation ends.
        tipsPanel = GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel");

        // Applied once before binding so the current capacity is visible without waiting for an
        // event.
        Refrsh();

        bool isUnlocked = Game.DataManager.DataMap.LockInfo["DeliveryRoom"];
        Lock.SetActive(!isUnlocked);
        unlock.SetActive(isUnlocked);
        isMoveCamera = isUnlocked;

        BindData(Game.DataManager.DataDeliveryRoom, VenueBase.EventType.CAPACITYLEVEL_CHANGE, Refrsh);

        BindData(Game.DataManager.DataMap, DataMap.EventType.LOCK_CHANGE, RefreshLock);

        BindData(Game.DataManager.DataDeliveryRoom, VenueBase.EventType.LEVEL_CHANGE, RefreshLevel);
    }

    void Refrsh(object data = null)
    {
        // E.g. Num 2 with four slots shows indices 0 and 1 in both lists and hides 2 and 3.
        int num = (int)Game.DataManager.DataDeliveryRoom.GetCapacityInfo()["Num"];
        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetActive(i < num);
            list1[i].SetActive(i < num);
        }
    }

    void RefreshLock(object data = null)
    {
        if (data != null)
        {
            // Only lock changes naming this room react, and the payload is cast to string.
            if ((string)data == "DeliveryRoom")
            {
                bool isUnlocked = Game.DataManager.DataMap.LockInfo["DeliveryRoom"];

                isMoveCamera = isUnlocked;
                effect_shengji.gameObject.SetActive(true);
                // isMoveCamera changes immediately, but the lock visuals swap only after the
                // effect has played for 2 seconds. The coroutine uses the unlock state captured
                // here.
                StartCoroutine(DelayShowLock());

                IEnumerator DelayShowLock()
                {
                    yield return new WaitForSeconds(2);
                    effect_shengji.gameObject.SetActive(false);
                    Lock.SetActive(!isUnlocked);
                    unlock.SetActive(isUnlocked);
                }
            }
        }
    }

    void RefreshLevel(object data = null)
    {
        GameObject go = MyUtils.Project.GetParticle("effect_dianjiguang 2");
        // A pooled particle is reparented and reset to this room's local origin on every level
        // change.
        GameObject used = SingletonManger.Instance.GetPool(go, PoolType.UpEffects);
        used.transform.parent = transform;
        used.transform.localPosition = new Vector3(0, 0, 0);
        used.transform.localScale = new Vector3(0.1f, 0.1f, 1);
        used.transform.Find("fang").localScale = new Vector3(2.2f, 1.8f, 1.8f);
        used.SetActive(true);
        used.GetComponent<ParticlePoolManager>().Play();

        // isTween stops overlapping pulses. The row's y scale goes to 1.3 over 0.12 s, then back
        // to 1 over 0.12–0.24 s. The appended 0.24 s interval makes the sequence 0.36 s long, so a
        // level change within that window plays only the particle.
        if (!isTween)
        {
            isTween = true;
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(row.DOScaleY(1.3f, 0.12f));
            mySequence.AppendInterval(0.24f);
            mySequence.Insert(0.12f, row.DOScaleY(1, 0.12f));
            mySequence.OnComplete(() =>
            {
                isTween = false;
            });
        }
    }

    bool isTween;

    protected override void LoadCmp(UnityEngine.Events.UnityAction call)
    {
        bool isUnlocked = Game.DataManager.DataMap.LockInfo["DeliveryRoom"];
        // A locked room opens ManagePanel in map mode instead of the venue panel.
        if (isUnlocked)
        {
            var cmp = (VenuePanel)MyUtils.Cmps.LoadCmp("VenuePanel");
            cmp.Init("DeliveryRoom", call);
        }
        else
        {
            var cmp = (ManagePanel)MyUtils.Cmps.LoadCmp("ManagePanel");
            cmp.Init((int)MySys.OpenType.Map);
        }
    }

    private void Update()
    {
        // Both durations are read every frame but only take effect where an operation starts. A
        // buff that starts or ends mid-cycle therefore changes only the next operation.
        JToken json = Game.DataManager.DataDeliveryRoom.GetTimeConsumeInfo();
        float intervalTm = (float)json["IntervalTime"];
        float procTm = (float)json["Time"];

        if (Game.DataManager.DataBuff.GetBuff((int)MySys.BuffType.Baoxiaosu).Duration > 0)
        {
            // The Baoxiaosu buff halves both, e.g. a 10 s interval and 30 s delivery become 5 s
            // and 15 s.
            intervalTm = intervalTm / 2;
            procTm = procTm / 2;
        }

        // The timer display follows the unlocked visuals, so it stays hidden during the 2 s unlock
        // effect.
        intervalTime.gameObject.SetActive(unlock.activeSelf);
        Transform panelNode = null;
        if (panelNode == null)
        {
            panelNode = GameObject.Find(MySys.CanvasNodePath).transform.Find("MidwiferyInfoPanel(Clone)");
        }
        if (!isClean)
        {
            if (panelNode != null)
            {
                midwiferyInfoPanel = panelNode.GetComponent<MidwiferyInfoPanel>();
                // While idle, the midwifery panel's flags are reset every frame.
                midwiferyInfoPanel.isStop = false;
                midwiferyInfoPanel.isTime = false;
                midwiferyInfoPanel.isWin = null;
            }
            if (waitTime <= 0)
            {
                waitTime = 0;
                intervalTime.Show(waitTime, IntervalTime.DescType.Clean);

                bool allSeated = true;

                foreach (var item in seat.seatArrays)
                {
                    if (item.Value != null)
                    {
                        PeopleCollision people = item.Value.GetComponent<PeopleCollision>();
                        // A patient counts as seated once its navigation position is within 0.2
                        // units of its seat. Any patient farther away delays the start, and the
                        // check repeats next frame.
                        if (Vector3.Distance(seat.positionArrays[item.Key].transform.position, people.nav.nextPosition) > 0.2f)
                        {
                            allSeated = false;
                        }
                    }
                }
                // Prevents an operation from starting with no patients.
                if (Game.DataManager.DataDeliveryRoom.GetUsedNum() <= 0)
                {
                    allSeated = false;
                }
                if (allSeated)
                {
                    isClean = true;
                    waitTime = intervalTm;
                    time = procTm;

                    foreach (var item in seat.seatArrays)
                    {
                        if (item.Value != null)
                        {
                            item.Value.GetComponent<PeopleCollision>().yan.SetActive(true);
                            // Each occupied seat gets its own 0.2 s delayed coroutine, and the
                            // local function uses that iteration's item.
                            StartCoroutine(DelayStartOperation());

                            IEnumerator DelayStartOperation()
                            {
                                yield return new WaitForSeconds(0.2f);
                                item.Value.GetComponent<PeopleCollision>().peopleAnim.SetNoWearBigBelly();
                                item.Value.GetComponent<PeopleCollision>().SetLie(true);
                                list[item.Key].transform.Find("npc_hushi_01_0").GetComponent<NpcAnim>().SetShoushu();
                                list1[0].transform.Find("npc_hushi_01_0").GetComponent<NpcAnim>().SetShoushu();
                            }
                        }
                    }
                }
            }
            else
            {
                waitTime -= Time.deltaTime;
                intervalTime.Show(waitTime, IntervalTime.DescType.Clean);
            }
        }
        else
        {
            // 停止计时
            if (panelNode != null)
            {
                midwiferyInfoPanel = panelNode.GetComponent<MidwiferyInfoPanel>();
                // isWin is nullable; only a true result cuts the operation short, by zeroing time
                // so it ends this frame.
                if (midwiferyInfoPanel.isWin != null && (bool)midwiferyInfoPanel.isWin)
                {
                    time = 0;
                }
            }

            time -= Time.deltaTime;
            intervalTime.Show(time, IntervalTime.DescType.Operation);

            if (time <= 0)
            {
                time = 0;
                // Seats are read by integer index 0..Count-1. Each occupied one pays
                // GetTotalRevenue("DeliveryRoom", 1) and is released by its own coroutine.
                for (int i = 0; i < seat.seatArrays.Count; i++)
                {
                    GameObject go = seat.seatArrays[i];
                    if (go != null)
                    {
                        // 产生分红
                        BigNumber totalRevenue = Game.DataManager.DataDeliveryRoom.GetTotalRevenue("DeliveryRoom", 1);
                        ProfitAni ani = (ProfitAni)MyUtils.Cmps.LoadCmp("profitAni");
                        ani.transform.SetParent(tipsPanel);
                        ani.Show<BigNumber>(totalRevenue, go, true);
                        list[i].transform.Find("npc_hushi_01_0").GetComponent<NpcAnim>().SetDefault();
                        go.GetComponent<PeopleCollision>().yan.SetActive(true);
                        StartCoroutine(ReleaseSeat(i));
                    }
                }
                // Cleared before the 0.5 s releases finish, so the interval countdown (waitTime)
                // starts immediately.
                isClean = false;
            }
        }
    }

    public bool PutQueue(GameObject obj)
    {
        // Seating and AddUsedNum go together, as do RemoveSeat and SubUsedNum in ReleaseSeat. This
        // keeps the used count matching the occupied seats. Returns false and does nothing when
        // full.
        if (!seat.SeatFull())
        {
            seat.PutSeat(obj);
            Game.DataManager.DataDeliveryRoom.AddUsedNum();
            return true;
        }
        return false;
    }

    public bool IsContains(GameObject obj)
    {
        return seat.IsContains(obj);
    }

    IEnumerator ReleaseSeat(int index)
    {
        yield return new WaitForSeconds(0.5f);
        // After the 0.5 s delay the patient is unseated, marked IsDeliveryRoomOK and reset. It is
        // moved to the DeliveryRoomEnd layer and sent toward the end object.
        GameObject go = seat.RemoveSeat(index);
        go.GetComponent<PeopleCollision>().IsDeliveryRoomOK = true;
        go.GetComponent<PeopleCollision>().SetDefault();
        go.GetComponent<PeopleCollision>().peopleAnim.SetBasics();
        go.GetComponent<PeopleCollision>().Expression();
        IEnumerator DelaySpeak()
        {
            yield return new WaitForSeconds(2);
            float sayRate = (float)Game.MyUtils.Config.BaseValue["DeliveryCustomerSayRate"];
            go.GetComponent<PeopleCollision>().SpeakAndNext(sayRate);
        }
        // The speech runs 2 seconds later, using DeliveryCustomerSayRate from config.
        StartCoroutine(DelaySpeak());

        go.GetComponent<PeopleCollision>().isProduction = true;
        go.layer = LayerMask.NameToLayer("DeliveryRoomEnd");
        go.GetComponent<PeopleCollision>().Pathfinding(end);
        Game.DataManager.DataDeliveryRoom.SubUsedNum();
    }
}

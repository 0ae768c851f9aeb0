/*
 * Runs a venue that serves all seated customers together in one session. Update cycles through
 * three phases: waiting until the room is occupied and every occupant has reached its seat, a
 * session lasting serviceTime, then a cooldown of IntervalT before the next readiness check. When
 * a session ends, each occupant gets a profit popup and leaves through OutPath 0.5 s later.
 * PutQueue raises the used count and OutPath lowers it. The lock state in DataMap and the
 * extension level in DataExtension decide camera movement and which panel a click opens. Capacity
 * and level events show stations and play an upgrade effect.
 */
using System.Collections;
using System.Collections.Generic;
using static Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class BuildPostpartumRepairRoom : ModelClick
{
    private SeatUp seat;
    /// <summary>
    /// The countdown display, shown only while the unlocked model is active.
    /// </summary>
    public IntervalTime intervalTime;
    private Transform tipsPanel;
    /// <summary>
    /// Cooldown left after a session; at 0 or below, Update checks whether a new session can start.
    /// </summary>
    private float waitTime;
    /// <summary>
    /// Seconds left in the running session.
    /// </summary>
    private float time;//服务时间
    /// <summary>
    /// True while a session runs; Update then counts down time instead of waitTime.
    /// </summary>
    public bool isClean;
    private GameObject end;
    public List<GameObject> list;//随等级打开的列表
    //锁
    public GameObject Lock;
    public GameObject unlock;
    private Transform effect_shengji;
    public Transform row;//经营列表
    private bool isTween = false;
    private void Awake()
    {
        // Hidden before Start runs; RefreshLock shows it for 2 s when this venue's lock changes.
        effect_shengji = this.transform.Find("effect_shengji");
        effect_shengji.gameObject.SetActive(false);
    }
    void Start()
    {
        base.Start();
        //从配置文件中读取
        var info = MyUtils.Config.BaseValue["venuePos"]["PostpartumRepairRoom"];
        var pos = info["pos"];
        clickPos = new Vector3((float)pos["x"], (float)pos["y"], (float)pos["z"]);
        fieldOfView = (float)info["fieldOfView"];
        exitPos = new Vector3(clickPos.x, clickPos.y + 3, clickPos.z);
        seat = this.transform.GetChild(0).GetComponent<SeatUp>();
        end = GameObject.Find("OtherRoute/PostpartumRepairRoomEnd");
        tipsPanel = GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel");
        Refrsh();
        RefreshLock();
        //锁状态
        bool isUnlocked = Game.DataManager.DataMap.LockInfo[MySys.VenueName.PostpartumRepairRoom];
        this.isMoveCamera = isUnlocked;
        Lock.SetActive(!isUnlocked);
        unlock.SetActive(isUnlocked);
        //事件监听
        OnExtension();
        //添加事件
        BindData(Game.DataManager.DataPostpartumRepairRoom, VenueBase.EventType.CAPACITYLEVEL_CHANGE, Refrsh);
        BindData(Game.DataManager.DataMap, DataMap.EventType.LOCK_CHANGE, RefreshLock);
        BindData(Game.DataManager.DataPostpartumRepairRoom, VenueBase.EventType.LEVEL_CHANGE, RefreshLevel);
        BindData(Game.DataManager.DataExtension, DataExtension.EventType.LEVEL_CHANGE, OnExtension);
    }

    /// <summary>
    /// 刷新容量
    /// </summary>
    private void Refrsh(object data = null)
    {
        var num = (int)Game.DataManager.DataPostpartumRepairRoom.GetCapacityInfo()["Num"];
        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetActive(i < num);
        }

    }
    /// <summary>
    /// 锁状态
    /// </summary>
    private void RefreshLock(object data = null)
    {
        // LOCK_CHANGE carries a venue name; a null payload or another venue's name is ignored.
        if (data != null && (string)data == MySys.VenueName.PostpartumRepairRoom)
        {
            Dictionary<string, bool> lockInfo = Game.DataManager.DataMap.LockInfo;
            bool isUnlocked = lockInfo[MySys.VenueName.PostpartumRepairRoom];
            // Camera movement needs both the unlock and extension level 2 or higher, the same rule
            // OnExtension applies.
            this.isMoveCamera = isUnlocked && Game.DataManager.DataExtension.Level >= 2;
            effect_shengji.gameObject.SetActive(true);
            StartCoroutine(ShowLockState());
            // isUnlocked is captured when the event fires; the Lock and unlock models swap only
            // after the 2 s effect has played.
            IEnumerator ShowLockState()
            {
                yield return new WaitForSeconds(2);
                effect_shengji.gameObject.SetActive(false);
                Lock.SetActive(!isUnlocked);
                unlock.SetActive(isUnlocked);
            }
        }
    }

    private void RefreshLevel(object data = null)
    {
        // Same upgrade effect and 0.36 s row bounce as the other venues, but the particle and its
        // "fang" child are scaled to this room's footprint.
        var pfb = MyUtils.Project.GetParticle("effect_dianjiguang 2");
        var effect = SingletonManger.Instance.GetPool(pfb, PoolType.UpEffects);
        effect.transform.parent = this.transform;
        effect.transform.localPosition =new Vector3(0, 0, 0);
        effect.transform.localScale = new Vector3(0.06f, 0.1f, 1);
        effect.transform.Find("fang").localScale = new Vector3(4.2f, 2f, 1.8f);
        effect.SetActive(true);
        effect.GetComponent<ParticlePoolManager>().Play();
        //动态调整放大
        if (!isTween)
        {
            isTween = true;
            Sequence s = DOTween.Sequence();
            s.Append(row.DOScaleY(1.3f, 0.12f));
            s.AppendInterval(0.12f * 2);
            s.Insert(0.12f, row.DOScaleY(1, 0.12f));
            s.OnComplete(() =>{
                isTween = false;
            });
        }
        
    }

    /// <summary>
    /// Below extension level 2 the camera never moves for this venue, whatever the lock says.
    /// </summary>
    private void OnExtension(object data = null)
    {
        if (Game.DataManager.DataExtension.Level >= 2)
        {
            bool isUnlocked = Game.DataManager.DataMap.LockInfo[MySys.VenueName.PostpartumRepairRoom];
            this.isMoveCamera = isUnlocked;
        }
        else
        {
            this.isMoveCamera = false;
        }
    }

    /// <summary>
    /// Clicks are ignored below extension level 2; an unlocked venue opens its build panel, and a
    /// locked one opens the manage panel in Map mode.
    /// </summary>
    protected override void LoadCmp(UnityAction call)
    {
        if (Game.DataManager.DataExtension.Level < 2)
        {
            return;
        }
        if (Game.DataManager.DataMap.LockInfo[MySys.VenueName.PostpartumRepairRoom])
        {
            var panel = (VenuePanel)MyUtils.Cmps.LoadCmp("VenuePanel");
            //传入提示类型
            panel.Init(MySys.VenueName.PostpartumRepairRoom, call);
        }
        else
        {
            var panel = (ManagePanel)MyUtils.Cmps.LoadCmp("ManagePanel");
            panel.Init((int)MySys.OpenType.Map);
        }
    }

    void Update()
    {
        // Both durations are read each frame, and the Baoxiaosu buff halves both, e.g. an interval
        // of 6 and a time of 10 become 3 and 5.
        var info = Game.DataManager.DataPostpartumRepairRoom.GetTimeConsumeInfo();
        var IntervalT = (float)info["IntervalTime"];
        var serviceTime = (float)info["Time"];
        if (Game.DataManager.DataBuff.GetBuff((int)MySys.BuffType.Baoxiaosu).Duration > 0)
        {
            IntervalT /= 2;
            serviceTime /= 2;
        }

        intervalTime.gameObject.SetActive(unlock.activeSelf);
        if (!isClean)
        {
            if (waitTime <= 0)
            {
                waitTime = 0;
                intervalTime.Show(waitTime, IntervalTime.DescType.Clean);
                //开始服务
                bool canStart = true;
                // Any occupant whose navigation agent's nextPosition is more than 0.2 from its
                // seat point blocks the start, so a session waits until everyone has arrived.
                foreach (KeyValuePair<int, GameObject> item in seat.seatArrays)
                {
                    if (item.Value != null)
                    {
                        PeopleCollision pc = item.Value.GetComponent<PeopleCollision>();
                        if (Vector3.Distance(seat.positionArrays[item.Key].transform.position, pc.nav.nextPosition) > 0.2f)
                        {
                            canStart = false;
                        }
                    }
                }
                //没有座位？？
                if (Game.DataManager.DataPostpartumRepairRoom.GetUsedNum() <= 0)
                {
                    // With no seats in use, the room stays idle instead of starting an empty
                    // session.
                    canStart = false;
                }
                if (canStart)
                {
                    // waitTime is loaded with the interval now, so the cooldown runs only after
                    // the session ends.
                    isClean = true;
                    waitTime = IntervalT;
                    time = serviceTime;
                    foreach (var item in seat.seatArrays)
                    {
                        if (item.Value != null)
                        {
                            // Each occupant shows smoke, and 0.2 s later changes to the NoWear
                            // look and yoga pose; each loop pass has its own item, so each
                            // coroutine acts on its own customer.
                            item.Value.GetComponent<PeopleCollision>().yan.SetActive(true);
                            StartCoroutine(StartYoga());
                            IEnumerator StartYoga()
                            {
                                yield return new WaitForSeconds(0.2f);
                                item.Value.GetComponent<PeopleCollision>().peopleAnim.SetNoWear();
                                item.Value.GetComponent<PeopleCollision>().SetYoga();
                            }
                        }
                    }
                }
            }
            else
            {
                // Cooldown phase; Update re-checks readiness only when this reaches 0.
                waitTime -= Time.deltaTime;
                intervalTime.Show(waitTime, IntervalTime.DescType.Clean);
            }
        }
        else
        {
            // Session phase: the countdown is shown with the PhysicalExercise label.
            time -= Time.deltaTime;
            intervalTime.Show(time, IntervalTime.DescType.PhysicalExercise);
            if (time <= 0)
            {
                time = 0;
                // Each occupied seat index gets a profit popup, a 0.2 s smoke puff and a delayed
                // exit. isClean is cleared in the same frame, so the next frame enters the
                // cooldown that was loaded when the session started.
                for (int i = 0; i < seat.seatArrays.Count; i++)
                {
                    GameObject item = seat.seatArrays[i];
                    if (item != null)
                    {
                        BigNumber profit = Game.DataManager.DataPostpartumRepairRoom.GetTotalRevenue(MySys.VenueName.PostpartumRepairRoom, 1);
                        var aniProfit = (ProfitAni)MyUtils.Cmps.LoadCmp("profitAni");
                        aniProfit.transform.SetParent(tipsPanel);
                        aniProfit.Show(profit, item, true);
                        item.GetComponent<PeopleCollision>().yan.SetActive(true);
                        StartCoroutine(HideSmoke());
                        IEnumerator HideSmoke()
                        {
                            yield return new WaitForSeconds(0.2f);
                            item.GetComponent<PeopleCollision>().yan.SetActive(false);
                        }
                        // i is passed by value, so each coroutine removes its own seat index.
                        StartCoroutine(OutPath(i));
                    }
                }
                isClean = false;
            }
        }
    }

    /// <summary>
    /// Frees the seat 0.5 s after the session ends, resets the customer's animation and body,
    /// schedules speech using ZumbaCustomerSayRate, and sends the customer to the end marker. The
    /// used count drops last, after the seat is removed.
    /// </summary>
    IEnumerator OutPath(int index)
    {
        yield return new WaitForSeconds(0.5f);
        var _npc = seat.RemoveSeat(index);
        _npc.GetComponent<PeopleCollision>().peopleAnim.SetBasics();
        _npc.GetComponent<PeopleCollision>().SetDefault();
        _npc.GetComponent<PeopleCollision>().peopleAnim.ShowBady();
        _npc.GetComponent<PeopleCollision>().Expression();
        StartCoroutine(SpeakLater());
        IEnumerator SpeakLater()
        {
            yield return new WaitForSeconds(2);
            // The customer may be destroyed during the 2 s wait; Unity's null check then skips the
            // speech.
            if (_npc != null)
            {
                float audioTime = (float)MyUtils.Config.BaseValue["ZumbaCustomerSayRate"];
                _npc.GetComponent<PeopleCollision>().SpeakAndNext(audioTime);
            }
        }
        _npc.layer = LayerMask.NameToLayer("PostpartumRepairRoomEnd");
        _npc.GetComponent<PeopleCollision>().Pathfinding(end);
        Game.DataManager.DataPostpartumRepairRoom.SubUsedNum();
    }

    /// <summary>
    /// 放入座位就行了，自动转换状态
    /// </summary>
    public bool PutQueue(GameObject obj)
    {
        // A full room returns false and changes nothing; otherwise AddUsedNum is balanced by
        // SubUsedNum in OutPath.
        if (!seat.SeatFull())
        {
            seat.PutSeat(obj);
            Game.DataManager.DataPostpartumRepairRoom.AddUsedNum();
            return true;
        }
        return false;
    }

    public bool IsContains(GameObject obj)
    {
        return seat.IsContains(obj);
    }
}

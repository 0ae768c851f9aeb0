/*
 * Runs a venue where each seat eats on its own timer. Start builds one progress bar and one zero
 * timer per seat position and applies capacity and lock state. DataMap's lock and DataExtension's
 * level decide camera movement and the panel a click opens. Each frame, Update snaps a newly
 * settled customer into the eating pose, advances its timer and bar, and when the timer reaches
 * the meal time frees the seat, lowers the used count and sends the customer to the end marker.
 * PutQueue seats customers and raises the count.
 */
using System.Collections;
using System.Collections.Generic;
using static Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using System.Transactions;

public class BuildRestaurant : ModelClick
{
    /// <summary>
    /// Elapsed meal seconds per seat index; 0 means the meal has not begun, which Update uses to
    /// place the customer in the eating pose.
    /// </summary>
    private List<float> waitTime = new List<float>();
    private SeatUp seat;
    private List<RoundProgressbar> progressbars = new List<RoundProgressbar>();
    private Transform tipsPanel;
    private GameObject end;
    public List<GameObject> list;//随等级打开的列表
    //锁
    public GameObject Lock;
    public GameObject unlock;
    private Transform effect_shengji;
    public Transform row;// 经营列表
    private bool isTween = false;
    private void Awake()
    {
        effect_shengji = this.transform.Find("effect_shengji");
        effect_shengji.gameObject.SetActive(false);
    }
    void Start()
    {
        base.Start();
        //从配置文件中读取
        var info = MyUtils.Config.BaseValue["venuePos"]["Restaurant"];
        var pos = info["pos"];
        clickPos = new Vector3((float)pos["x"], (float)pos["y"], (float)pos["z"]);
        fieldOfView = (float)info["fieldOfView"];
        exitPos = new Vector3(clickPos.x, clickPos.y + 3, clickPos.z);
        seat = this.transform.GetChild(0).GetComponent<SeatUp>();
        tipsPanel = GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel");
        end = GameObject.Find("OtherRoute/RestaurantEnd");

        // One zero timer and one bar per seat position, keyed "restaurant0", "restaurant1", and so
        // on, so indices match the seat indices Update uses.
        for (int i = 0; i < seat.positionArrays.Count; i++)
        {
            waitTime.Add(0);
            RoundProgressbar roundProgressbar = (RoundProgressbar)MyUtils.Cmps.LoadCmp("RoundProgressbar");
            roundProgressbar.transform.SetParent(tipsPanel);
            roundProgressbar.Init(seat.positionArrays[i], "restaurant" + i);
            progressbars.Add(roundProgressbar);
        }
        // Applies the current capacity once, because the binding below only reacts to later
        // changes.
        Refrsh();
        //锁状态
        bool isUnlocked = Game.DataManager.DataMap.LockInfo[MySys.VenueName.Restaurant];
        this.isMoveCamera = isUnlocked;
        Lock.SetActive(!isUnlocked);
        unlock.SetActive(isUnlocked);
        //事件监听
        OnExtension();

        //添加事件
        BindData(Game.DataManager.DataRestaurant, VenueBase.EventType.CAPACITYLEVEL_CHANGE, Refrsh);
        BindData(Game.DataManager.DataMap, DataMap.EventType.LOCK_CHANGE, RefreshLock);
        BindData(Game.DataManager.DataRestaurant, VenueBase.EventType.LEVEL_CHANGE, RefreshLevel);

        //扩建
        BindData(Game.DataManager.DataExtension, DataExtension.EventType.LEVEL_CHANGE, OnExtension);
    }

    /// <summary>
    /// 刷新容量
    /// </summary>
    private void Refrsh(object data = null)
    {
        var num = (int)Game.DataManager.DataRestaurant.GetCapacityInfo()["Num"];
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
        // Only a LOCK_CHANGE whose payload is this venue's name is handled; the lock and unlock
        // models swap after the 2 s effect.
        if (data != null && (string)data == MySys.VenueName.Restaurant)
        {
            Dictionary<string, bool> lockInfo = Game.DataManager.DataMap.LockInfo;
            bool isUnlocked = lockInfo[MySys.VenueName.Restaurant];
            // Camera movement needs both the unlock and extension level 2 or higher, matching
            // OnExtension.
            this.isMoveCamera = isUnlocked && Game.DataManager.DataExtension.Level >= 2;
            effect_shengji.gameObject.SetActive(true);
            StartCoroutine(ShowLockState());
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
        // Plays the pooled upgrade particle, with scales fitted to this room, and the same 0.36 s
        // row bounce guarded by isTween.
        var pfb = MyUtils.Project.GetParticle("effect_dianjiguang 2");
        var effect = SingletonManger.Instance.GetPool(pfb, PoolType.UpEffects);
        effect.transform.parent = this.transform;
        effect.transform.localPosition =new Vector3(0, 0, 0);
        effect.transform.localScale = new Vector3(0.1f, 0.06f, 1);
        effect.transform.Find("fang").localScale = new Vector3(2.4f, 2.9f, 1.8f);
        effect.SetActive(true);
        effect.GetComponent<ParticlePoolManager>().Play();
        //动态调整放大
        if (!isTween)
        {
            isTween = true;
            Sequence s = DOTween.Sequence();
            s.Append(row.DOScaleY(1.3f, 0.12f));
            s.AppendInterval(0.12f * 2);
            s.Insert(0.12f,row.DOScaleY(1, 0.12f));
            s.OnComplete(() =>
            {
                isTween = false;
            });
        }
    }
    /// <summary>
    /// Below extension level 2 the camera never moves here, whatever the lock says.
    /// </summary>
    private void OnExtension(object data = null)
    {
        if (Game.DataManager.DataExtension.Level >= 2)
        {
            bool isUnlocked = Game.DataManager.DataMap.LockInfo[MySys.VenueName.Restaurant];
            this.isMoveCamera = isUnlocked;
        }
        else
        {
            this.isMoveCamera = false;
        }
    }
    /// <summary>
    /// Ignored below extension level 2; an unlocked venue opens the build panel, and a locked one
    /// opens the manage panel in Map mode.
    /// </summary>
    protected override void LoadCmp(UnityAction call)
    {
        if (Game.DataManager.DataExtension.Level < 2)
        {
            return;
        }
        if (Game.DataManager.DataMap.LockInfo[MySys.VenueName.Restaurant])
        {
            var panel = (VenuePanel)MyUtils.Cmps.LoadCmp("VenuePanel");
            //传入提示类型
            panel.Init(MySys.VenueName.Restaurant, call);
        }
        else
        {
            var panel = (ManagePanel)MyUtils.Cmps.LoadCmp("ManagePanel");
            panel.Init((int)MySys.OpenType.Map);
        }
    }

    void Update()
    {
        for (int i = 0; i < seat.seatArrays.Count; i++)
        {
            GameObject npc = seat.seatArrays[i];
            if (npc != null)
            {
                PeopleCollision pc = npc.GetComponent<PeopleCollision>();
                if (!pc.isRun)
                {
                    // On the first frame at the seat, while the timer is still 0, the customer is
                    // snapped to the seat point's position and facing, its model is offset to
                    // (-1.1, 0.05, 0.6) locally, and the eat animation starts. After that the
                    // timer is above 0, so this runs once per customer.
                    if (waitTime[i] <= 0)
                    {
                        //其他都拉近一些，npc就不会动
                        //简单的方式就是同步位置与方向，保存没了
                        var pos = seat.positionArrays[i];
                        npc.transform.forward = pos.transform.forward;
                        npc.transform.position = pos.transform.position;

                        var eatOffset = new Vector3(-1.1f, 0.05f, 0.6f);
                        pc.peopleAnim.transform.localPosition = eatOffset;
                        pc.SetEat();
                    }
                    // Meal time is read each frame, and the Baoxiaosu buff halves it, e.g. Time 8
                    // becomes 4, so 2 s elapsed shows the bar at 0.5.
                    var info = Game.DataManager.DataRestaurant.GetTimeConsumeInfo();
                    var time = (float)info["Time"];
                    waitTime[i] += Time.deltaTime;
                    if (Game.DataManager.DataBuff.GetBuff((int)MySys.BuffType.Baoxiaosu).Duration > 0)
                    {
                        time /= 2;
                    }
                    progressbars[i].gameObject.SetActive(true);
                    BigNumber profit = Game.DataManager.DataRestaurant.GetTotalRevenue(MySys.VenueName.Restaurant, 1);
                    progressbars[i].Show(profit);
                    progressbars[i].progressbar.Value = waitTime[i] / time;
                    // Finish: the timer resets for the next customer, the used count drops to
                    // match the seat RemoveSeat frees, and the customer shows its body, schedules
                    // speech using RestaurantCustomerSayRate and walks to the end marker on the
                    // RestaurantEnd layer.
                    if (waitTime[i] >= time)
                    {
                        waitTime[i] = 0;
                        Game.DataManager.DataRestaurant.SubUsedNum();
                        GameObject _npc = seat.RemoveSeat(i);
                        _npc.GetComponent<PeopleCollision>().SetDefault();
                        _npc.GetComponent<PeopleCollision>().peopleAnim.ShowBady();
                        _npc.GetComponent<PeopleCollision>().Expression();
                        StartCoroutine(SpeakLater());
                        IEnumerator SpeakLater()
                        {
                            yield return new WaitForSeconds(2);
                            // The customer may be destroyed during the 2 s wait; Unity's null
                            // check then skips the speech.
                            if (_npc != null)
                            {
                                float audioTime = (float)MyUtils.Config.BaseValue["RestaurantCustomerSayRate"];
                                _npc.GetComponent<PeopleCollision>().SpeakAndNext(audioTime);
                            }
                        }
                        _npc.layer = LayerMask.NameToLayer("RestaurantEnd");
                        _npc.GetComponent<PeopleCollision>().Pathfinding(end);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 放入座位就行了，自动转换状态
    /// </summary>
    public bool PutQueue(GameObject obj)
    {
        // A full room returns false and changes nothing; otherwise AddUsedNum is balanced by
        // SubUsedNum in Update when the meal ends.
        if (!seat.SeatFull())
        {
            seat.PutSeat(obj);
            Game.DataManager.DataRestaurant.AddUsedNum();
            return true;
        }
        return false;
    }

    public bool IsContains(GameObject obj)
    {
        return seat.IsContains(obj);
    }

}

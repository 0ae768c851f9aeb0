/*
 * Runs a venue where each seat has its own service timer. Start reads the camera position from
 * config, takes the seat layout from the first child's SeatUp, and creates one round progress bar
 * and one zero timer per seat position. Each frame, Update advances the timer of each occupied
 * seat whose customer has stopped running, and updates that seat's bar and doctor animation. When
 * the timer reaches the service time, Update frees the seat, lowers the used count and sends the
 * customer to the end marker. PutQueue seats customers and raises the count. Capacity and level
 * events show stations and play an upgrade effect.
 */
using System.Collections;
using System.Collections.Generic;
using static Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using System.Transactions;

public class BuildFetalMonitorRoom : ModelClick
{
    /// <summary>
    /// Elapsed service seconds per seat index, kept parallel to progressbars and
    /// seat.positionArrays; an entry goes back to 0 when its customer finishes.
    /// </summary>
    private List<float> waitTime = new List<float>();
    private SeatUp seat;
    private List<RoundProgressbar> progressbars = new List<RoundProgressbar>();
    private Transform tipsPanel;
    private GameObject end;
    /// <summary>
    /// Refrsh shows the first Num entries, and Update looks up the doctor under list[i] for seat i,
    /// so list order must match seat order.
    /// </summary>
    public List<GameObject> list;//随等级打开的列表
    public Transform row;//经营列表
    /// <summary>
    /// Set while the row bounce runs, so a level change during the bounce does not start a second
    /// sequence.
    /// </summary>
    private bool isTween = false;
    void Start()
    {
        base.Start();
        //从配置文件中读取
        var info = MyUtils.Config.BaseValue["venuePos"]["FetalMonitorRoom"];
        var pos = info["pos"];
        clickPos = new Vector3((float)pos["x"], (float)pos["y"], (float)pos["z"]);
        fieldOfView = (float)info["fieldOfView"];
        // The exit view sits 3 units above the click view, e.g. a click position of (10, 2, 5)
        // gives an exit position of (10, 5, 5).
        exitPos = new Vector3(clickPos.x, clickPos.y + 3, clickPos.z);
        // The rest of Start and all of Update dereference seat, so the first child must carry a
        // SeatUp.
        seat = this.transform.GetChild(0).GetComponent<SeatUp>();
        tipsPanel = GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel");
        end = GameObject.Find("OtherRoute/FetalMonitorRoomEnd");
        // One timer and one bar per seat position, so indices in waitTime and progressbars line up
        // with the seat indices Update uses; bar keys run "monitorRoom0", "monitorRoom1", and so
        // on.
        for (int i = 0; i < seat.positionArrays.Count; i++)
        {
            waitTime.Add(0);
            RoundProgressbar roundProgressbar = (RoundProgressbar)MyUtils.Cmps.LoadCmp("RoundProgressbar");
            roundProgressbar.transform.SetParent(tipsPanel);
            roundProgressbar.Init(seat.positionArrays[i], "monitorRoom" + i);
            progressbars.Add(roundProgressbar);
        }
        // Applies the current capacity once, because the bindings below only react to later
        // changes.
        Refrsh();
        //添加事件
        BindData(Game.DataManager.DataFetalMonitorRoom, VenueBase.EventType.CAPACITYLEVEL_CHANGE, Refrsh);
        BindData(Game.DataManager.DataFetalMonitorRoom, VenueBase.EventType.LEVEL_CHANGE, RefreshLevel);
    }

    /// <summary>
    /// 刷新容量
    /// </summary>
    private void Refrsh(object data = null)
    {
        // Entries with an index below Num are shown, e.g. Num 2 with four entries shows entries 0
        // and 1; Num 0 hides them all.
        var num = (int)Game.DataManager.DataFetalMonitorRoom.GetCapacityInfo()["Num"];
        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetActive(i < num);
        }

    }

    private void RefreshLevel(object data = null)
    {
        // Plays a pooled upgrade particle at this venue's local origin, then bounces row: scale Y
        // rises to 1.3 over 0.12 s, a tween inserted at 0.12 s brings it back to 1 by 0.24 s, and
        // the interval pads the sequence to 0.36 s before OnComplete clears isTween.
        var pfb = MyUtils.Project.GetParticle("effect_dianjiguang 2");
        var effect = SingletonManger.Instance.GetPool(pfb, PoolType.UpEffects);
        effect.transform.parent = this.transform;
        effect.transform.localPosition =new Vector3(0, 0, 0);
        effect.transform.localScale = new Vector3(0.128f, 0.1f, 1);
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
    /// 加载建造界面
    /// </summary>
    /// <param name="call"></param>
    protected override void LoadCmp(UnityAction call)
    {
        // Opens the build panel for this venue on every click, with no lock or extension check.
        var panel = (VenuePanel)MyUtils.Cmps.LoadCmp("VenuePanel");
        //传入提示类型
        panel.Init(MySys.VenueName.FetalMonitorRoom, call);
    }

    void Update()
    {
        // A seat advances only if it has an occupant and that occupant's isRun is false, so a
        // customer still walking in keeps its timer frozen at its current value.
        for (int i = 0; i < seat.seatArrays.Count; i++)
        {
            GameObject npc = seat.seatArrays[i];
            if (npc != null)
            {
                PeopleCollision pc = npc.GetComponent<PeopleCollision>();
                if (!pc.isRun)
                {
                    // Service time is read again each frame, so level changes apply mid-service;
                    // while the Baoxiaosu buff lasts it is halved, e.g. Time 10 becomes 5, and 2.5
                    // s elapsed shows the bar at 0.5.
                    var info = Game.DataManager.DataFetalMonitorRoom.GetTimeConsumeInfo();
                    var time = (float)info["Time"];
                    waitTime[i] += Time.deltaTime;
                    if (Game.DataManager.DataBuff.GetBuff((int)MySys.BuffType.Baoxiaosu).Duration > 0)
                    {
                        time /= 2;
                    }
                    progressbars[i].gameObject.SetActive(true);
                    BigNumber profit = Game.DataManager.DataFetalMonitorRoom.GetTotalRevenue(MySys.VenueName.FetalMonitorRoom, 1);
                    progressbars[i].Show(profit);
                    progressbars[i].progressbar.Value = waitTime[i] / time;
                    // The doctor under this seat's station switches to the Tiaixin animation and
                    // its local Y is set to 0.00516 while serving; the finish branch restores the
                    // default animation and a Y of 0.003274074.
                    var _anim = list[i].transform.Find("npc_doctor_01").GetComponent<NpcAnim>();
                    _anim.SetTiaixin();
                    var pos1 = new Vector3(_anim.transform.localPosition.x, 0.00516f, _anim.transform.localPosition.z);
                    _anim.transform.localPosition = pos1;
                    // Finish: the timer resets for the next customer, the used count drops to
                    // match the freed seat, RemoveSeat returns the occupant, and the occupant is
                    // moved to the FetalMonitorRoomEnd layer and sent to the end marker.
                    if (waitTime[i] >= time)
                    {
                        waitTime[i] = 0;
                        Game.DataManager.DataFetalMonitorRoom.SubUsedNum();
                        _anim.SetDefault();
                        var pos = new Vector3(_anim.transform.localPosition.x, 0.003274074f, _anim.transform.localPosition.z);
                        _anim.transform.localPosition = pos;
                        GameObject _npc = seat.RemoveSeat(i);
                        _npc.GetComponent<PeopleCollision>().SetDefault();
                        _npc.GetComponent<PeopleCollision>().Expression();
                        StartCoroutine(SpeakLater());
                        IEnumerator SpeakLater()
                        {
                            yield return new WaitForSeconds(2);
                            // The customer may be destroyed during the 2 s wait; Unity's
                            // overloaded null check skips speaking in that case.
                            if (_npc != null)
                            {
                                float audioTime = (float)MyUtils.Config.BaseValue["CustomerSayRate"];
                                _npc.GetComponent<PeopleCollision>().SpeakAndNext(audioTime);
                            }
                        }
                        _npc.layer = LayerMask.NameToLayer("FetalMonitorRoomEnd");
                        _npc.GetComponent<PeopleCollision>().Pathfinding(end);
                        _npc.GetComponent<PeopleCollision>().IsFetalmonitorRoomOK = true;
                    }
                    else
                    {
                        // Not done yet, so the lying state is reapplied every frame.
                        pc.SetLie(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 放入座位就行了，自动转换状态,返回是否成功
    /// </summary>
    public bool PutQueue(GameObject obj)
    {
        // A full room returns false and changes nothing; otherwise AddUsedNum here is balanced by
        // the SubUsedNum call in Update when service ends.
        if (!seat.SeatFull())
        {
            seat.PutSeat(obj);
            Game.DataManager.DataFetalMonitorRoom.AddUsedNum();
            return true;
        }
        return false;
    }

    public bool IsContains(GameObject obj)
    {
        return seat.IsContains(obj);
    }

}

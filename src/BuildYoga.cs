/*
 * Runs a yoga venue as a repeating cycle. A wait countdown runs first. When it ends, a session
 * starts only if the yoga used count is above zero and every seated person is within reach of
 * their spot. An exercise countdown then runs, after which each occupant is paid, changed back
 * into sick clothes and sent to the YogaEnd point. isClean selects the phase, while waitTime and
 * time hold the two countdowns, both read from the yoga time data and halved under the Baoxiaosu
 * buff. Capacity, lock and level change events update the visuals through bound handlers.
 */
using DG.Tweening;
using static Game;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BuildYoga : ModelClick
{
    private SeatUp seat;
    public IntervalTime intervalTime;
    private Transform tipsPanel;
    private float waitTime;
    private float time;
    /// <summary>
    /// False during the wait phase, true while a session's exercise countdown runs.
    /// </summary>
    public bool isClean;
    private GameObject end;
    public List<GameObject> list;
    public List<GameObject> list1;
    public GameObject Lock;
    public GameObject unlock;
    /// <summary>
    /// Awake hides the upgrade effect before Start, so it appears only when an unlock event
    /// arrives.
    /// </summary>
    private Transform effect_shengji;
    public Transform row;
    private bool isTween;
    private void Awake()
    {
        effect_shengji = transform.Find("effect_shengji");
        effect_shengji.gameObject.SetActive(false);
    }
    void Start()
    {
        base.Start();
        // The click position and field of view come from config under venuePos.Yoga.
        JToken info = MyUtils.Config.BaseValue["venuePos"]["Yoga"];
        JToken posInfo = info["pos"];
        clickPos = new Vector3((float)posInfo["x"], (float)posInfo["y"], (float)posInfo["z"]);
        fieldOfView = (float)info["fieldOfView"];
        exitPos = new Vector3(clickPos.x, clickPos.y + 3, clickPos.z);
        seat = transform.GetChild(0).GetComponent<SeatUp>();
        end = GameObject.Find("OtherRoute/YogaEnd");
        tipsPanel = GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel");
        Refrsh();
        RefreshLock();
        // The initial lock state is applied directly without the effect, because RefreshLock
        // returns early on null data.
        bool isUnlocked = DataManager.DataMap.LockInfo["Yoga"];
        isMoveCamera = isUnlocked;
        Lock.SetActive(!isUnlocked);
        unlock.SetActive(isUnlocked);
        BindData(DataManager.DataYoga, VenueBase.EventType.CAPACITYLEVEL_CHANGE, Refrsh);
        BindData(DataManager.DataMap, DataMap.EventType.LOCK_CHANGE, RefreshLock);
        BindData(DataManager.DataYoga, VenueBase.EventType.LEVEL_CHANGE, RefreshLevel);
    }
    private void Refrsh(object data = null)
    {
        // list and list1 are read at the same index, so list1 must be at least as long as list.
        int num = (int)DataManager.DataYoga.GetCapacityInfo()["Num"];
        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetActive(i < num);
            list1[i].SetActive(i < num);
        }
    }
    private void RefreshLock(object data = null)
    {
        // Only lock change events whose payload is the string "Yoga" are handled; events for other
        // venues return here.
        if (data == null || (string)data != "Yoga")
            return;
        var isUnlocked = DataManager.DataMap.LockInfo["Yoga"];
        isMoveCamera = isUnlocked;
        effect_shengji.gameObject.SetActive(true);
        StartCoroutine(Delay());
        // The lock swap waits for the 2-second effect and uses the unlock value read when the
        // event arrived.
        IEnumerator Delay()
        {
            yield return new WaitForSeconds(2);
            effect_shengji.gameObject.SetActive(false);
            Lock.SetActive(!isUnlocked);
            unlock.SetActive(isUnlocked);
        }
    }
    private void RefreshLevel(object data = null)
    {
        // Every level change plays a pooled particle at the venue's origin, then bumps row if no
        // bump is already running.
        var prefab = MyUtils.Project.GetParticle("effect_dianjiguang 2");
        GameObject effect = SingletonManger.Instance.GetPool(prefab, PoolType.UpEffects);
        effect.transform.parent = transform;
        effect.transform.localPosition = new Vector3(0, 0, 0);
        effect.transform.localScale = new Vector3(0.065f, 0.1f, 1);
        effect.transform.Find("fang").localScale = new Vector3(3.2f, 1.8f, 1.8f);
        effect.SetActive(true);
        effect.GetComponent<ParticlePoolManager>().Play();
        if (!isTween)
        {
            isTween = true;
            // Row scales to 1.3 over 0.12 s and back to 1 from 0.12 s to 0.24 s; the appended
            // interval makes the sequence 0.36 s long, and isTween blocks overlapping bumps until
            // it completes.
            var mySeq = DOTween.Sequence();
            mySeq.Append(row.DOScaleY(1.3f, 0.12f));
            mySeq.AppendInterval(0.24f);
            mySeq.Insert(0.12f, row.DOScaleY(1, 0.12f));
            mySeq.OnComplete(() =>
            {
                isTween = false;
            });
        }
    }
    protected override void LoadCmp(UnityAction call)
    {
        // When unlocked, the click opens the venue panel; when locked, it opens the management
        // panel on the map tab.
        if (DataManager.DataMap.LockInfo["Yoga"] == true)
        {
            VenuePanel panel = (VenuePanel)MyUtils.Cmps.LoadCmp("VenuePanel");
            panel.Init("Yoga", call);
        }
        else
        {
            ManagePanel panel = (ManagePanel)MyUtils.Cmps.LoadCmp("ManagePanel");
            panel.Init((int)MySys.OpenType.Map);
        }
    }
    void Update()
    {
        var TimeInfo = DataManager.DataYoga.GetTimeConsumeInfo();
        float interval = (float)TimeInfo["IntervalTime"];
        float physical = (float)TimeInfo["Time"];
        var buff = DataManager.DataBuff.GetBuff((int)MySys.BuffType.Baoxiaosu);
        // The Baoxiaosu buff halves both the wait and the exercise time.
        if (buff.Duration > 0)
        {
            interval /= 2;
            physical /= 2;
        }
        // The countdown display is shown only while the unlocked visuals are active.
        intervalTime.gameObject.SetActive(unlock.activeSelf);
        if (isClean == false)
        {
            // The wait is over: the countdown is clamped to zero and the start conditions are
            // checked each frame until they hold.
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
                        var target = seat.positionArrays[item.Key];
                        // A person counts as in place when the nav agent's next position is within
                        // 0.2 units of their slot.
                        float distance = Vector3.Distance(target.transform.position, people.nav.nextPosition);
                        if (distance > 0.2f)
                        {
                            allSeated = false;
                        }
                    }
                }
                // With no seats in use no session starts, so the wait phase stays at zero.
                if (DataManager.DataYoga.GetUsedNum() <= 0)
                {
                    allSeated = false;
                }
                if (allSeated)
                {
                    isClean = true;
                    // Both countdowns are set together, so the next wait already has its length
                    // when this session ends.
                    waitTime = interval;
                    time = physical;
                    foreach (var item in seat.seatArrays)
                    {
                        if (item.Value != null)
                        {
                            item.Value.GetComponent<PeopleCollision>().yan.SetActive(true);
                            // Each occupant gets its own coroutine capturing its entry; the outfit
                            // change comes 0.2 s after the smoke appears.
                            StartCoroutine(StartYoga());
                            IEnumerator StartYoga()
                            {
                                yield return new WaitForSeconds(0.2f);
                                //更换运动服
                                item.Value.GetComponent<PeopleCollision>().peopleAnim.SetNoWearBigBelly();
                                item.Value.GetComponent<PeopleCollision>().SetYoga();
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
            time -= Time.deltaTime;
            intervalTime.Show(time, IntervalTime.DescType.PhysicalExercise);
            if (time <= 0)
            {
                time = 0;
                for (int i = 0; i < seat.seatArrays.Count; i++)
                {
                    var item = seat.seatArrays[i];
                    if (item != null)
                    {
                        //金币
                        BigNumber profit = DataManager.DataYoga.GetTotalRevenue("Yoga", 1);
                        ProfitAni profitAni = (ProfitAni)MyUtils.Cmps.LoadCmp("profitAni");
                        profitAni.transform.SetParent(tipsPanel);
                        profitAni.Show(profit, item, true);
                        item.GetComponent<PeopleCollision>().yan.SetActive(true);
                        StartCoroutine(HideSmoke());
                        IEnumerator HideSmoke()
                        {
                            yield return new WaitForSeconds(0.2f);
                            item.GetComponent<PeopleCollision>().yan.SetActive(false);
                        }
                        //更换病号服
                        StartCoroutine(ChangeFinesh(i));
                    }
                }
                isClean = false;
            }
        }
    }
    
    /// <summary>
    /// After 0.5 s, frees the slot at index, restores sick clothes and default state, sends the
    /// person to YogaEnd and lowers the used count; the speech check runs 2 s later with the
    /// configured rate.
    /// </summary>
    private IEnumerator ChangeFinesh(int index)
    {
        yield return new WaitForSeconds(0.5f);
        var obj = seat.RemoveSeat(index);
        obj.GetComponent<PeopleCollision>().peopleAnim.SetWearSickClothes();
        obj.GetComponent<PeopleCollision>().SetDefault();
        obj.GetComponent<PeopleCollision>().Expression();
        StartCoroutine(SpeakLater());
        IEnumerator SpeakLater()
        {
            yield return new WaitForSeconds(2);
            float sayRate = (float)MyUtils.Config.BaseValue["YogaCustomerSayRate"];
            obj.GetComponent<PeopleCollision>().SpeakAndNext(sayRate);
        }
        obj.layer = LayerMask.NameToLayer("YogaEnd");
        obj.GetComponent<PeopleCollision>().Pathfinding(end);
        DataManager.DataYoga.SubUsedNum();
    }
    /// <summary>
    /// Seats the person only when a slot is free, raising the used count that the session start
    /// check reads.
    /// </summary>
    public bool PutQueue(GameObject obj)
    {
        if (seat.SeatFull() == false)
        {
            seat.PutSeat(obj);
            DataManager.DataYoga.AddUsedNum();
            return true;
        }
        return false;
    }
    public bool IsContains(GameObject obj)
    {
        return seat.IsContains(obj);
    }
}

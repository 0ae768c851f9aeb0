/*
 * Builds and keeps up to date the list of entrance gates. EnterPanel creates one EnterItem for
 * each entry in DataGate.Info, and each item shows its gate's level, rate and queue size, plus
 * either an upgrade cost or an unlock cost. Clicks on an item spend money through DataUser and
 * change the gate through DataGate. The panel's bound handlers redraw the items when money, gate
 * levels or waiting counts change. The item for gate i is shown only while gate i-1 has a level
 * above zero, so each gate appears once the one before it is unlocked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// One row of the list, tied to a gate by the index given to Init. Every refresh reads DataGate,
/// DataUser and the nurse queue afresh instead of keeping copies.
/// </summary>
public class EnterItem : MonoBehaviour
{
    /// <summary>
    /// /////////////等级显示
    /// </summary>
    public Text level;
    /// <summary>
    /// /////////排序显示
    /// </summary>
    public Text indexText;
    /// <summary>
    /// ////////////房间排队人数少
    /// </summary>
    public GameObject happy;
    /// <summary>
    /// ///////////房间排队人数多
    /// </summary>
    public GameObject sorry;
    /// <summary>
    /// ////////////当前排队人数
    /// </summary>
    public Text peopleNum;
    /// <summary>
    /// //////解锁或升级描述文字
    /// </summary>
    public Text upDesc;
    /// <summary>
    /// //////文字“进场速度”
    /// </summary>
    public Text speed;
    
    /// <summary>
    /// ////////升级按钮
    /// </summary>
    public ButtonMove btUp;
    /// <summary>
    /// ////////升级按钮的解锁花费金钱文字
    /// </summary>
    public Text upMoney;

    /// <summary>
    /// //////////////////解锁时的UI
    /// </summary>
    public GameObject unLock;
    /// <summary>
    /// //////////没有解锁的UI
    /// </summary>
    public GameObject @lock;
    /// <summary>
    /// //////没有解锁时的下一关等级文字
    /// </summary>
    public Text lockDesc;
    /// <summary>
    /// /////没有解锁时的解锁按钮
    /// </summary>
    public ButtonMove btLock;
    /// <summary>
    /// ///没有解锁时解锁按钮的消费文字
    /// </summary>
    public Text lockMoney;

    // 护士站
    private Nurse nurse;

    // 序列号
    private int index;

    void Awake()
    {
        // Awake runs during Instantiate, so this lookup is done before EnterPanel calls Init,
        // whose RefreshPeople already reads the nurse queue.
        nurse = GameObject.Find("RouteList/Nurse").GetComponent<Nurse>();
    }

    void Start()
    {
        // Listeners are added in Start, which runs after Init, so clicks only reach handlers once
        // index is set.
        btUp.onClick.AddListener(OnClickUp);
        btLock.onClick.AddListener(OnClickLock);
    }

    /// <summary>
    /// 初始化,在DataGate.Info的下标
    /// </summary>
    /// <param name="index"></param>
    public void Init(int index)
    {
        this.index = index;
        upDesc.text = Game.MyUtils.Project.GetDescText(1002);
        lockDesc.text = Game.MyUtils.Project.GetDescText(1003);

        // index is set first because all three refreshes read the data managers through it.
        Refresh();
        RefreshBut();
        RefreshPeople();
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    public void Refresh()
    {
        // A level of 0 means the gate is still locked, which selects the branch below.
        var nowLevel = Game.DataManager.DataGate.Info[index]["level"];
        level.text = nowLevel.ToString();
        // The shown number is 1-based, so index 0 is shown as "1".
        indexText.text = (index + 1).ToString();

        // 速度
        var minPeople = Game.DataManager.DataGate.GetMinPeople(index);
        // "f1" keeps one decimal, so a rate of 2.5 reads "2.5/分钟".
        speed.text = minPeople.ToString("f1") + "/分钟";

        if (nowLevel > 0) // 已解锁
        {
            // 升级按钮设置
            var isMax = Game.DataManager.DataGate.IsMax(index);
            Game.MyUtils.Project.ButtonMax(isMax, btUp);

            unLock.SetActive(true);
            @lock.SetActive(false);

            BigNumber upNum = Game.DataManager.DataGate.GetMoneyNum(index);
            upMoney.text = upNum.ToString(2);
        }
        else
        {
            // In the locked branch the level text set above is replaced with nowLevel + 1, so a
            // level-0 gate shows 1, the level it would have once unlocked.
            unLock.SetActive(false);
            @lock.SetActive(true);

            // 文字显示下一级
            level.text = (nowLevel + 1).ToString();

            // 需要解锁的钱
            BigNumber lockNum = Game.DataManager.DataGate.GetLockNum(index);

            lockMoney.text = lockNum.ToString(2);
        }
    }

    /// <summary>
    /// 刷新人数
    /// </summary>
    public void RefreshPeople()
    {
        var queueUp = nurse.GetQueueUp(index);
        peopleNum.text = queueUp.queueArrays.Count.ToString();

        // Both faces are reset first so that a queue which has shrunk turns sorry back into happy.
        happy.SetActive(true);
        sorry.SetActive(false);

        // The sorry face starts at four people: a count of 3 still shows happy, and 4 shows sorry.
        if (queueUp.queueArrays.Count > 3)
        {
            // 等待太久
            happy.SetActive(false);
            sorry.SetActive(true);
        }
    }

    /// <summary>
    /// 刷新按钮显示
    /// </summary>
    public void RefreshBut()
    {
        #region 升级
        var hasMax = Game.DataManager.DataGate.IsMax(index);
        BigNumber upNum = Game.DataManager.DataGate.GetMoneyNum(index);

        btUp.interactable = false;
        // Upgrading needs two things: enough money, and a gate not yet at its maximum level.
        if (Game.DataManager.DataUser.HasMoney(upNum) && !hasMax)
        {
            btUp.interactable = true;
        }
        // The "mask" child is shown exactly when the button is not interactable, so the two stay
        // in step.
        btUp.GetComponent<RectTransform>().Find("mask").gameObject.SetActive(!btUp.interactable);
        #endregion

        #region 解锁
        BigNumber lockNum = Game.DataManager.DataGate.GetLockNum(index);

        btLock.interactable = false;

        // The unlock button checks only money; for an unlocked gate it sits in the lock UI, which
        // Refresh hides.
        if (Game.DataManager.DataUser.HasMoney(lockNum))
        {
            btLock.interactable = true;
        }
        btLock.GetComponent<RectTransform>().Find("mask").gameObject.SetActive(!btLock.interactable);
        #endregion
    }

    /// <summary>
    /// 设置显示隐藏
    /// </summary>
    /// <param name="isShow"></param>
    public void SetShow(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    void OnClickUp()
    {
        BigNumber upNum = Game.DataManager.DataGate.GetMoneyNum(index);

        // Money is checked again at click time, so the spend is guarded whatever state the button
        // shows.
        if (Game.DataManager.DataUser.HasMoney(upNum))
        {
            // 扣钱
            Game.DataManager.DataUser.SubMoney(upNum);

            // 升级
            Game.DataManager.DataGate.LevelUp(index);

            // Only the buttons are redrawn here; RefreshBut does not touch the item's texts.
            RefreshBut();
        }
    }

    private void OnClickLock()
    {
        // Works like OnClickUp, but spends the unlock price and calls UnLock.
        BigNumber lockNum = Game.DataManager.DataGate.GetLockNum(index);

        if (Game.DataManager.DataUser.HasMoney(lockNum))
        {
            // 扣钱
            Game.DataManager.DataUser.SubMoney(lockNum);

            // 升级
            Game.DataManager.DataGate.UnLock(index);

            RefreshBut();
        }
    }
}

/// <summary>
/// Owns the item list. The handlers bound in Start keep the items in step with money, gate levels
/// and waiting counts.
/// </summary>
public class EnterPanel : CmpBase
{
    // 描述文字
    public Text desc;

    // 总收益
    public Text moneyNum;
    // 总速度
    public Text speed;

    public Transform content;

    // 子物体
    public GameObject enterItem;

    void Start()
    {
        base.Start();

        desc.text = Game.MyUtils.Project.GetDescText(1001);

        // 初始化列表
        InitList();

        // Runs right after InitList so each item's visibility follows its predecessor's level from
        // the start, instead of waiting for the next change in waiting count.
        RefreshCmp();

        // 钱刷新
        BindData(Game.DataManager.DataUser, DataUser.EventType.MONEY_CHANGE, RefreshCmpBut);

        // 有升级刷新
        BindData(Game.DataManager.DataGate, DataGate.EventType.LEVEL_CHANGE, Refresh);

        // 有人排队刷新
        BindData(Game.DataManager.DataGate, DataGate.EventType.WAITNUM_CHANGE, RefreshCmp);
    }


    // 页面出现,为关闭的时候调用的东西
    public void Init(UnityAction call)
    {
        this.call = call;
        
        // RefreshInfo runs on every Init, so the totals are current each time the panel is opened.
        RefreshInfo();
    }


    private void InitList()
    {
        var data = Game.DataManager.DataGate.Info;

        // The items are added in Info order, so an item's position in cmpList equals its gate
        // index.
        for (int i = 0; i < data.Count; i++)
        {
            var comp = Instantiate(enterItem, content).GetComponent<EnterItem>();
            comp.Init(i);
            cmpList.Add(comp);
        }
    }

    /// <summary>
    /// Refresh looks items up by the gate index it receives, which depends on the matching order
    /// set up in InitList.
    /// </summary>
    private List<EnterItem> cmpList = new List<EnterItem>();

    // 有升级刷新
    private void Refresh(object index)
    {
        // 刷新当前的
        cmpList[(int)index].Refresh();

        // 下一个也刷新
        if ((int)index < cmpList.Count - 1)
        {
            // The bounds check stops the last gate from reading past the list. With 5 items, index
            // 4 refreshes only itself, while index 1 also refreshes index 2.
            cmpList[(int)index + 1].Refresh();
        }

        // 当前
        RefreshInfo();

        // RefreshCmp runs last, so a gate whose level has just risen above 0 reveals the item
        // after it.
        RefreshCmp();
    }


    // 刷新状态
    private void RefreshInfo()
    {
        var num = Game.FormulaUtils.Custom();
        moneyNum.text = num.ToString(2);

        var numSpeed = Game.DataManager.DataGate.GetMaxPeople();
        // The total rate uses the same one-decimal format as each item's rate.
        speed.text = numSpeed.ToString("f1") + "/分钟";
    }

    // 刷新cmp
    private void RefreshCmp(object obj = null)
    {
        var data = Game.DataManager.DataGate.Info;

        for (int i = 0; i < cmpList.Count; i++)
        {
            var item = cmpList[i];
            item.RefreshPeople();

            // Item 0 is always shown; item i needs gate i-1 to have a level above 0. For example,
            // levels [2,0,0] show items 0 and 1 and hide item 2.
            if (i > 0)
            {  // 前面是否有等级，没有等级则隐藏
                int lastLevel = data[i - 1]["level"];

                item.SetShow(lastLevel > 0);
            }
            else
            {
                item.SetShow(true);
            }
        }
    }

    /// <summary>
    /// The event payload is ignored; every item re-checks whether it can afford its upgrade and
    /// unlock.
    /// </summary>
    private void RefreshCmpBut(object data)
    {
        foreach (var cmp in cmpList)
        {
            cmp.RefreshBut();
        }
    }


    // 关闭页面时调用
    protected override void OnQuit()
    {
        // Closing destroys the panel, so each opening needs a new instance, whose Start builds the
        // list again.
        Destroy(this.gameObject);
    }
}

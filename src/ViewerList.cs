/*
 * Runs the audience of a live broadcast. Each child Animator is a viewer with its own LiveMoney
 * popup, a presence timer and a wait timer. OPENLIVE shows the viewers and as many zhiboList items
 * as the yoga capacity Num. While the live is open, Update cycles each popup between shown and
 * hidden. LIVE_END hides everything and loads a LivePanel if a live had been open.
 */
using System.Collections.Generic;
using UnityEngine;

public class ViewerList : DataManagerBase
{
    private Animator[] list;
    List<float> time = new List<float>();
    List<float> waitTime = new List<float>();
    List<LiveMoney> liveList = new List<LiveMoney>();
    /// <summary>
    /// 动画播放时间
    /// </summary>
    private float maxTime;
    /// <summary>
    /// 进入动画间隔时间
    /// </summary>
    private float maxWaitTime;

    private Transform tipsPanel;
    public List<GameObject> zhiboList = new List<GameObject>();
    public List<LiveMoney> LiveList => liveList;

    private bool isOpen;
    void Start()
    {
        Init();

        BindData(Game.DataManager.DataLive,DataLive.EventType.OPENLIVE,OPENLIVE);
        BindData(Game.DataManager.DataLive, DataLive.EventType.LIVE_END,LIVE_END);
    }

    private void Init()
    {
        isOpen = false;
        list = GetComponentsInChildren<Animator>();
        tipsPanel = GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel");
        for (int i = 0; i < list.Length; i++)
        {
            Animator anim = list[i];
            time.Add(0);
            waitTime.Add(0);
            LiveMoney lm = (LiveMoney)Game.MyUtils.Cmps.LoadCmp("LiveMoney");
            lm.transform.SetParent(tipsPanel);
            // Each popup is tied to its viewer object and to slot index i.
            lm.Init(anim.gameObject,i);
            liveList.Add(lm);
        }
        //获取在路由表进入时间
        var info = Game.DataManager.DataLive.GetInfo();
        maxTime = (float)info["PresenceTime"];
        maxWaitTime = (float)info["IntervalTime"];

        // This runs while isOpen is still false, so it only hides everything and opens no
        // LivePanel.
        LIVE_END();
    }

    private void OPENLIVE(object data = null)
    {
        isOpen =true;
        //打开动画对象
        foreach (var anim in list)
        {
            anim.gameObject.SetActive(true);
        }

        // Only the first Num items are shown. For example, Num 2 out of four items shows items 0
        // and 1.
        int num = (int)Game.DataManager.DataYoga.GetCapacityInfo()["Num"];
        for (int i=0;i<zhiboList.Count;i++)
        {
            zhiboList[i].SetActive(i < num);
        }

    }
    /// <summary>
    /// 直播结束事件
    /// </summary>
    private void LIVE_END(object data = null)
    {
        for (int i = 0; i < list.Length; i++)
        {
            list[i].gameObject.SetActive(false);
            liveList[i].Show(false, null);
        }
        foreach (var item in zhiboList)
        {
            item.SetActive(false);
        }


        if (isOpen)
        {
            LivePanel lp =(LivePanel) Game.MyUtils.Cmps.LoadCmp(nameof(LivePanel));
            lp.Init();
            isOpen = false;
        }
    }
    

    void Update()
    {
        if (!isOpen)
        {
            return;
        }
        //遍历动画组件列表 目的判断是否需要播放动画
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].gameObject.activeSelf)
            {
                // Show(true) runs every frame for each active viewer. In the wait phase, the
                // Show(false) below follows it in the same frame. The callback sets time to
                // maxTime, which ends the presence phase early.
                liveList[i].Show(true, (data) =>
                {
                    int index = (int)data;
                    this.time[index] = maxTime;
                });
                time[i] += Time.deltaTime;
                // With PresenceTime 5 and IntervalTime 3, the popup shows for 5 s and stays hidden
                // for 3 s. Then both timers reset and the cycle repeats.
                if (time[i] >= maxTime)
                {
                    waitTime[i] += Time.deltaTime;
                    if (waitTime[i] >= maxWaitTime)
                    {
                        waitTime[i] = 0;
                        time[i] = 0;
                    }
                    liveList[i].Show(false,null);
                }
            }
        }
    }
}

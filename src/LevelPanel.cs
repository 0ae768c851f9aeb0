/*
 * Displays and buys upgrades for one venue along three tracks: level, order capacity and time
 * consumption. Show looks up the venue record by id and calls Refresh, which reads the level,
 * phase, capacity and time-consumption JSON records and writes every label, bar and max state,
 * then finishes with RefreshButton and RefreshPosList. RefreshButton is also bound to the user's
 * money-change event, so button availability follows the player's money. Each click handler
 * re-checks money, subtracts the price, applies the upgrade on the record and redraws through
 * Refresh. Data is only assigned in Show, so every refresh and click depends on Show having run
 * first.
 */
using System.Collections.Generic;
using DG.Tweening;
using static Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelPanel : DataManagerBase
{

    /// <summary>
    /// Order slot markers: RefreshPosList shows the first MaxNum entries and lights child 0 of the
    /// first Num of those.
    /// </summary>
    public List<RectTransform> posList = new List<RectTransform>();

    public Text desc;
    public Text level;
    public Image icon;
    public Text stageLevel;
    public Progressbar progressbar;
    public Text div;

    public ButtonMove btUp;
    public Text upUse;

    public RectTransform tipsPanel;
    public Text tips;

    public ButtonMove btAdd;
    public Text addUse;

    public Text time;
    public Progressbar timeBar;


    public Text intervalTime;
    public Progressbar intervalTimeBar;



    public ButtonMove btPromote;
    public Text promoteUse;


    private string id;

    /// <summary>
    /// Venue record set by Show; every refresh and click handler reads from it.
    /// </summary>
    private VenueBase Data;
    private void Start()
    {
        btUp.onClick.AddListener(OnLevelUp);
        btAdd.onClick.AddListener(OnAddUp);
        btPromote.onClick.AddListener(OnPromoteUp);
        // The money listener keeps the three buttons' interactable state and masks current
        // whenever money changes.
        BindData(DataManager.DataUser, DataUser.EventType.MONEY_CHANGE, RefreshButton);
    }


    public void Show(string id)
    {
        gameObject.SetActive(true);
        this.id = id;

        Data = DataManager.GetData(id);

        icon.sprite = Project.GetBuildIcon(id);
        Refresh();
    }




    /// <summary>
    /// 刷新
    /// </summary>
    private void Refresh()
    {
        JToken levelInfo = Data.GetLevelInfo();
        long level = (long)levelInfo["Level"];
        //处理Id
        JToken upPhaseInfo = Data.GetUpPhaseInfo();
        // The description id joins the venue id with the phase Id padded to two digits, e.g.
        // venueId "3" with Id 5 gives "305", and with Id 12 gives "312".
        string venueId = Config.BaseValue["venueId"][id].ToString();
        string descId;
        if ((int)upPhaseInfo["Id"] < 10)
        {
            descId = venueId + "0" + upPhaseInfo["Id"];
        }
        else
        {
            descId = venueId + upPhaseInfo["Id"];
        }
        //名称,水晶名称

        desc.text = Project.GetDescText(int.Parse(descId));




        this.level.text = "等级" + level.ToString();


        //等级
        int maxLv = (int)upPhaseInfo["MaxLv"] + 1;
        int minLv = (int)upPhaseInfo["MinLv"];

        stageLevel.text = "等级" + maxLv.ToString();

        progressbar.Value = (level - minLv) / (float)(maxLv - minLv);

        //倍数

        int div = (int)upPhaseInfo["Multiple"];
        this.div.text = "x" + div;

        //升级
        BigNumber upPrice = (BigNumber)levelInfo["UpgradePrice"];
        upUse.text = upPrice.ToString(2);

        //订单
        JToken capacityInfo = Data.GetCapacityInfo();

        int num = (int)capacityInfo["Num"];
        int max = (int)capacityInfo["MaxNum"];
        int useLv = (int)capacityInfo["UseLevel"];
        // The tip is hidden by default and shown only while slots remain (Num < MaxNum) and the
        // venue is below the level needed for the next slot, e.g. UseLevel 20 at level 15 reads
        // "升至20级".
        tipsPanel.gameObject.SetActive(false);
        if (num < max && useLv > level)
        {

            tipsPanel.gameObject.SetActive(true);
            tips.text = "升至" + useLv + "级";
        }
        BigNumber unlock = (BigNumber)capacityInfo["UnlockPrice"];
        addUse.text = unlock.ToString(2);


        //时间消耗
        JToken timeConsumeInfo = Data.GetTimeConsumeInfo();
        float time = (float)timeConsumeInfo["Time"];
        int proLv = (int)timeConsumeInfo["Level"];
        int proLvMax = (int)timeConsumeInfo["LevelMax"];
        this.time.text = time.ToString("f2") + "秒";
        // Time bar is the track's level ratio, e.g. Level 3 of LevelMax 10 gives 0.3.
        timeBar.Value = proLv / (float)proLvMax;

        //间隔时间
        intervalTime.transform.parent.parent.gameObject.SetActive(false);
        if (timeConsumeInfo["IntervalTime"] != null)
        {
            intervalTime.transform.parent.parent.gameObject.SetActive(true);
            float interval = (float)timeConsumeInfo["IntervalTime"];
            intervalTime.text = interval.ToString("f2") + "秒";
            intervalTimeBar.Value = proLv / (float)proLvMax;
        }

        BigNumber proUse = (BigNumber)timeConsumeInfo["UpgradePrice"];
        promoteUse.text = proUse.ToString(2);

        bool isMaxLevel = Data.IsMax();
        Project.ButtonMax(isMaxLevel, btUp);

        bool isMaxCapacity = Data.IsCapacityMax();
        Project.ButtonMax(isMaxCapacity, btAdd);

        bool isMaxTime = Data.IsTimeConsumeMax();
        Project.ButtonMax(isMaxTime, btPromote);

        // Button availability and slot markers are redrawn last, after all labels reflect the
        // current record.
        RefreshButton();
        RefreshPosList();
    }


    /// <summary>
    /// 刷新升级进度条
    /// </summary>
    private void RefreshLevelBar()
    {
        long level = (long)Data.GetLevelInfo()["Level"];

        JToken upPhaseInfo = Data.GetUpPhaseInfo();
        int maxLv = (int)upPhaseInfo["MaxLv"] + 1;
        int minLv = (int)upPhaseInfo["MinLv"];

        progressbar.Value = (level - minLv) / (float)(maxLv - minLv);
        Project.LoadProgressParticle(progressbar);
    }

    /// <summary>
    /// 刷新按钮
    /// </summary>
    private void RefreshButton(object data = null)
    {
        //升级按钮显示状态

        JToken levelInfo = Data.GetLevelInfo();
        BigNumber upPrice = (BigNumber)levelInfo["UpgradePrice"];

        btUp.interactable = false;
        bool isMaxLevel = Data.IsMax();
        if (DataManager.DataUser.HasMoney(upPrice) && !isMaxLevel)
            btUp.interactable = true;
        btUp.transform.Find("mask").gameObject.SetActive(!btUp.interactable);

        //订单容量
        JToken capacityInfo = Data.GetCapacityInfo();
        BigNumber unlock = (BigNumber)capacityInfo["UnlockPrice"];
        btAdd.interactable = false;
        if (DataManager.DataUser.HasMoney(unlock))
        {
            int lv = (int)levelInfo["Level"];
            int num = (int)capacityInfo["Num"];
            int max = (int)capacityInfo["MaxNum"];
            int useLv = (int)capacityInfo["UseLevel"];
            // Capacity needs a free slot and a venue level at or above UseLevel, the opposite of
            // the condition that shows the tip in Refresh.
            if (num < max && useLv <= lv)
            {
                btAdd.interactable = true;
            }
        }
        btAdd.transform.Find("mask").gameObject.SetActive(!btAdd.interactable);


        //打手术时间
        JToken timeConsumeInfo = Data.GetTimeConsumeInfo();
        BigNumber proUse = (BigNumber)timeConsumeInfo["UpgradePrice"];
        btPromote.interactable = false;
        bool isMaxTime = Data.IsTimeConsumeMax();
        if (DataManager.DataUser.HasMoney(proUse) && !isMaxTime)
        {
            btPromote.interactable = true;
        }
        btPromote.transform.Find("mask").gameObject.SetActive(!btPromote.interactable);
    }
    /// <summary>
    /// 刷新订单
    /// </summary>

    private void RefreshPosList()
    {
        JToken capacityInfo = Data.GetCapacityInfo();

        int num = (int)capacityInfo["Num"];
        int max = (int)capacityInfo["MaxNum"];
        for (int i = 0; i < posList.Count; i++)
        {
            RectTransform trans = posList[i];
            // Every marker is reset first so a lower count leaves no marker visible or filled from
            // an earlier refresh.
            trans.GetChild(0).gameObject.SetActive(false);
            trans.gameObject.SetActive(false);
            if (i <= max - 1)
            {
                trans.gameObject.SetActive(true);
                if (i < num)
                {
                    trans.GetChild(0).gameObject.SetActive(true);
                }
            }

        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Money is checked again here even though the button is gated; after LevelUp, Refresh redraws
    /// and RefreshLevelBar also plays the bar particle.
    /// </summary>
    private void OnLevelUp()
    {
        BigNumber upPrice = (BigNumber)Data.GetLevelInfo()["UpgradePrice"];
        if (DataManager.DataUser.HasMoney(upPrice))
        {
            DataManager.DataUser.SubMoney(upPrice);
            Data.LevelUp();
            Refresh();
            RefreshLevelBar();
        }
    }
    /// <summary>
    /// Buys one more order slot at the capacity record's unlock price, then redraws.
    /// </summary>
    private void OnAddUp()
    {
        BigNumber unlock = (BigNumber)Data.GetCapacityInfo()["UnlockPrice"];

        if (DataManager.DataUser.HasMoney(unlock))
        {
            DataManager.DataUser.SubMoney(unlock);
            Data.CapacityUp();
            Refresh();
        }
    }
    /// <summary>
    /// Buys one time-consumption level at its price, then redraws.
    /// </summary>
    private void OnPromoteUp()
    {
        BigNumber proUse = (BigNumber)Data.GetTimeConsumeInfo()["UpgradePrice"];
        if (DataManager.DataUser.HasMoney(proUse))
        {
            DataManager.DataUser.SubMoney(proUse);
            Data.TimeConsumeUp();
            Refresh();
        }
    }
}

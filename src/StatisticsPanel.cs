/*
 * Statistics screen. StatisticsPanel builds one StatisticsItem row for each venue id in
 * DataMap.LockInfo and shows totals: venue and ticket revenue per minute, first flow, capacity,
 * waiting people and used sickbeds. Each row shows one venue's level, value, revenue and capacity
 * per minute, and redraws on that venue's own events. The panel hides rows whose lock-info value
 * is false and marks two rows with profit tips. Load totals get no icon, a normal icon or a sorry
 * icon depending on how full they are.
 */
using DG.Tweening;
using static Game;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// One venue row; Init must run before Refresh, because id and Data stay null until then.
/// </summary>
public class StatisticsItem : DataManagerBase
{
    public Image icon;
    public Text level;
    public Text venueName;
    public Text value;
    public Text profit;
    public Text capacity;
    public GameObject absorbingGold;
    public GameObject meager;    
    public ButtonMove btGoVenue;

    string id;
    VenueBase Data;
    void Start()
    {
        btGoVenue.onClick.AddListener(OnGoVenue);
    }
    public void Init(string id)
    {
        this.id = id;
        // The row keeps the venue data object, so Refresh and every binding below use the same
        // instance.
        Data = DataManager.GetData(id);
        icon.sprite = Project.GetBuildIcon(id);
        venueName.text = Config.BaseValue["venueName"][id].ToString();
        // Five venue events all redraw the whole row, and Refresh ignores the event data.
        BindData(Data, VenueBase.EventType.LEVEL_CHANGE, Refresh);
        BindData(Data, VenueBase.EventType.CAPACITYLEVEL_CHANGE, Refresh);
        BindData(Data, VenueBase.EventType.TIMECONSUMELEVEL_CHANGE, Refresh);
        BindData(Data, VenueBase.EventType.IMPROVELEVEL_CHANGE, Refresh);
        BindData(Data, VenueBase.EventType.EMPLOY_CHANGE, Refresh);
        Refresh();
    }
    void Refresh(object data =null)
    {
        this.level.text = Data.Level.ToString();
        value.text = Data.GetTotalValue().ToString(2);

        profit.text = Data.GetMinuteRevenue(this.id).ToString(2);
        JToken capacity = Data.GetCapacityInfo();
        JToken consume = Data.GetTimeConsumeInfo();
        int num = (int)capacity["Num"];
        float time = (float)consume["Time"];
        // Capacity per minute is batches per minute times batch size, so Time 4 and Num 3 give (60
        // / 4) * 3 = 45.
        float perMinute = (60 / time) * num;
        this.capacity.text = perMinute.ToString("f2") + "/分钟";
    }
    public enum ProfitType {Normal, AbsorbingGold, Meager};
    /// <summary>
    /// 收益类型
    /// </summary>
    public void RefreshTips(ProfitType type)
    {
        switch (type)
        {
            case ProfitType.Normal:
                absorbingGold.SetActive(false);
                meager.SetActive(false);
                break;
            case ProfitType.AbsorbingGold:
                absorbingGold.SetActive(true);
                meager.SetActive(false);
                break;
            case ProfitType.Meager:
                absorbingGold.SetActive(false);
                meager.SetActive(true);
                break;
            default:
                break;
        }
    }
    void OnGoVenue()
    {
        DataManager.DataMap.GoToVenue(this.id, true);
    }
    
}
public class StatisticsPanel : DataManagerBase
{
    public Text venueProfit;
    public Text ticketProfit;
    public Text flow;
    public Text capacity;
    public GameObject capacityNormal;
    public GameObject capacitySorry;
    public Text people;
    public GameObject peopleNormal;
    public GameObject peopleSorry;
    public Text sickbed;
    public GameObject sickbedNormal;
    public GameObject sickbedSorry;
    public Transform content;
    public StatisticsItem statisticsItem;
    /// <summary>
    /// Rows keyed by venue id and filled once in InitList. The lookups in RefreshCmp and
    /// RefreshCmpProfit expect every id they receive from DataMap to be a key here.
    /// </summary>
    Dictionary<string, StatisticsItem> cmpList = new Dictionary<string, StatisticsItem>();
    void Start()
    {
        // The rows are built before any binding, so event handlers find cmpList already filled.
        InitList();
        BindData(DataManager.DataMap, DataMap.EventType.VenueMinuteRevenue_Change, this.RefreshVenue);        
        BindData(DataManager.DataMap, DataMap.EventType.LOCK_CHANGE, this.RefreshTicket);
        BindData(DataManager.DataGate, DataGate.EventType.LEVEL_CHANGE, this.RefreshTicket);
        BindData(DataManager.DataPropaganda, DataPropaganda.EventType.LEVEL_CHANGE, this.RefreshFlow);
        BindData(DataManager.DataPropaganda, DataPropaganda.EventType.ACTIVITYTIME_CHANGE, this.RefreshFlow);
        // Each venue is bound separately, so a change in any one of them recomputes the capacity
        // total and the profit tips across all rows.
        foreach (VenueBase data in DataManager.GetVenueData())
        {
            BindData(data, VenueBase.EventType.CAPACITYLEVEL_CHANGE, this.RefreshCapacity);
            BindData(data, VenueBase.EventType.LEVEL_CHANGE, this.RefreshCmpProfit);
            BindData(data, VenueBase.EventType.CAPACITYLEVEL_CHANGE, this.RefreshCmpProfit);
            BindData(data, VenueBase.EventType.TIMECONSUMELEVEL_CHANGE, this.RefreshCmpProfit);
            BindData(data, VenueBase.EventType.IMPROVELEVEL_CHANGE, this.RefreshCmpProfit);
            BindData(data, VenueBase.EventType.EMPLOY_CHANGE, this.RefreshCmpProfit);
        }
        BindData(DataManager.DataGate, DataGate.EventType.LEVEL_CHANGE, this.RefreshPeople);
        BindData(DataManager.DataGate, DataGate.EventType.WAITNUM_CHANGE, this.RefreshPeople);
        BindData(DataManager.DataWard, DataWard.EventType.LEVEL_CHANGE, this.RefreshSickbed);
        BindData(DataManager.DataWard, DataWard.EventType.USEDNUM_CHANGE, this.RefreshSickbed);
        // A lock change both shows or hides rows and recomputes the profit tips.
        BindData(DataManager.DataMap, DataMap.EventType.LOCK_CHANGE, this.RefreshCmp);
        BindData(DataManager.DataMap, DataMap.EventType.LOCK_CHANGE, this.RefreshCmpProfit);
    }
    void InitList()
    {
        foreach (string id in DataManager.DataMap.LockInfo.Keys)
        {
            // Each row is a clone of the statisticsItem template. Its position and scale are reset
            // after SetParent so it sits at the content origin at scale 1.
            StatisticsItem item = Instantiate<StatisticsItem>(statisticsItem);
            item.Init(id);
            item.transform.SetParent(content);
            item.transform.localPosition = new Vector3(0,0,0);
            item.transform.localScale = new Vector3(1,1,1);            
            cmpList.Add(id, item);
        }
        RefreshCmp();
        RefreshCmpProfit();
    }
    void RefreshCmp(object data = null)
    {
        Dictionary<string, bool> lockInfo = DataManager.DataMap.LockInfo;
        foreach (KeyValuePair<string, StatisticsItem> kv in cmpList)
        {
            kv.Value.gameObject.SetActive(lockInfo[kv.Key]);
        }
    }
    void RefreshCmpProfit(object data=null)
    {        
        foreach (KeyValuePair<string, StatisticsItem> kv in cmpList)
        {
            // Every row is reset to Normal first, so a venue that no longer qualifies loses its
            // tip.
            kv.Value.RefreshTips( StatisticsItem.ProfitType.Normal);
        }
        List<string> ids = DataManager.DataMap.GetMinProfitAndMaxProfit();
        // The first id returned by GetMinProfitAndMaxProfit gets AbsorbingGold and the second gets
        // Meager; with a single id, only the first tip is shown.
        cmpList[ids[0]].RefreshTips(StatisticsItem.ProfitType.AbsorbingGold);
        if(ids.Count > 1)
        {
            cmpList[ids[1]].RefreshTips(StatisticsItem.ProfitType.Meager);
        }
    }
    public void Show()
    {
        gameObject.SetActive(true);
        // Show redraws the totals each time the panel opens. Rows are not refreshed here because
        // they redraw from their own bindings.
        RefreshVenue();
        RefreshTicket();
        RefreshFlow();
        RefreshCapacity();
        RefreshPeople();
        RefreshSickbed();
    }
    void RefreshVenue(object data=null)
    {
        BigNumber value = DataManager.DataMap.GetMinuteRevenue(false);
        venueProfit.text = value.ToString(2)+"/分钟";
    }
    void RefreshTicket(object data = null)
    {
        BigNumber value = FormulaUtils.Custom();
        ticketProfit.text = value.ToString(2) + "/分钟";
    }
    void RefreshFlow(object data = null)
    {
        flow.text = FormulaUtils.GetFirstflow().ToString() + "/分钟";        
    }
    void RefreshCapacity(object data = null)
    {
        int totalNum = 0;
        int totalMaxNum = 0;
        foreach (KeyValuePair<string,bool> kv in DataManager.DataMap.LockInfo)
        {
            // Only venues whose lock-info value is true count toward Num and MaxNum.
            if (kv.Value)
            {
                JToken info = DataManager.GetData(kv.Key).GetCapacityInfo();
                int num = (int)info["Num"];
                int maxNum = (int)info["MaxNum"];
                totalNum += num;
                totalMaxNum += maxNum;
            }
        }
        capacity.text = totalNum.ToString();        
        float ratio =  totalNum / (float)totalMaxNum;
        // Below 0.6 shows no icon, 0.6 up to 0.8 shows the normal icon, and 0.8 or more shows the
        // sorry icon; 45 of 60 is 0.75, which shows the normal icon.
        if(ratio < 0.6)
        {
            capacityNormal.SetActive(false);
            capacitySorry.SetActive(false);
        }
        else if(ratio < 0.8)
        {
            capacityNormal.SetActive(true);
            capacitySorry.SetActive(false);
        }
        else
        {
            capacityNormal.SetActive(false);
            capacitySorry.SetActive(true);
        }
    }
    void RefreshPeople(object data = null)
    {

        int num = DataManager.DataGate.GetWaitNum();
        int max = DataManager.DataGate.GetPeopleNum();
        people.text = num.ToString();
        // The same 0.6 and 0.8 thresholds apply here, so 8 waiting out of 10 gives 0.8 and shows
        // the sorry icon.
        float ratio = num / (float)max;
        if (ratio < 0.6)
        {
            peopleNormal.SetActive(false);
            peopleSorry.SetActive(false);
        }
        else if (ratio < 0.8)
        {
            peopleNormal.SetActive(true);
            peopleSorry.SetActive(false);
        }
        else
        {
            peopleNormal.SetActive(false);
            peopleSorry.SetActive(true);
        }
    }
    void RefreshSickbed(object data = null)
    {
        
        int num = DataManager.DataWard.GetUsedNum();
        // The bed total comes from the ward info's Num entry, and the used count from GetUsedNum.
        int max = (int)DataManager.DataWard.GetInfo()["Num"];
        sickbed.text = num.ToString();
        // Same thresholds again: 5 used beds out of 10 is 0.5, which shows neither icon.
        float ratio = num / (float)max;
        if (ratio < 0.6)
        {
            sickbedNormal.SetActive(false);
            sickbedSorry.SetActive(false);
        }
        else if (ratio < 0.8)
        {
            sickbedNormal.SetActive(true);
            sickbedSorry.SetActive(false);
        }
        else
        {
            sickbedNormal.SetActive(false);
            sickbedSorry.SetActive(true);
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

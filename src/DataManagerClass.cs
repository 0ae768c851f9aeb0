/*
 * Owns one instance of every data system, registers them by name, loads their saved state and
 * drives them from the game clock. Init creates the instances and fills DataList from DataNames.
 * In the save callback it then gives each system its saved section, refreshes every system, and
 * only after that subscribes to ticks and day changes. OnTick and OnDayChange pass those events on
 * to each registered system. SaveToLocal writes all systems back under the same names they were
 * loaded from.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

public class DataManagerClass : DataInfo
{
    /// <summary>
    /// 用户相关数据
    /// </summary>
    public DataUser DataUser;
    /// <summary>
    /// 当前数据
    /// </summary>
    public DataTimeRun DataTimeRun;
    /// <summary>
    /// 设置数据
    /// </summary>
    public DataSetting DataSetting;
    /// <summary>
    /// 地图数据
    /// </summary>
    public DataMap DataMap;
    /// <summary>
    /// 人物数据
    /// </summary>
    public DataPeople DataPeople;
    /// <summary>
    /// 入口数据
    /// </summary>
    public DataGate DataGate;
    /// <summary>
    /// 病房数据
    /// </summary>
    public DataWard DataWard;
    /// <summary>
    /// 胎监室数据
    /// </summary>
    public DataFetalMonitorRoom DataFetalMonitorRoom;
    /// <summary>
    /// 瑜伽室数据
    /// </summary>
    public DataYoga DataYoga;
    /// <summary>
    /// 子宫方法数据
    /// </summary>
    public DataExtension DataExtension;
    /// <summary>
    /// 产房数据
    /// </summary>
    public DataDeliveryRoom DataDeliveryRoom;
    /// <summary>
    /// 卫生间数据
    /// </summary>
    public DataWC DataWC;
    /// <summary>
    /// 直播室数据
    /// </summary>
    public DataLive DataLive;
    /// <summary>
    /// 陪产室数据
    /// </summary>
    public DataPropaganda DataPropaganda;
    /// <summary>
    /// 售货机数据
    /// </summary>
    public DataVending DataVending;
    /// <summary>
    /// 营销室数据
    /// </summary>
    public DataRestaurant DataRestaurant;
    /// <summary>
    /// 产后修复室数据
    /// </summary>
    public DataPostpartumRepairRoom DataPostpartumRepairRoom;
    /// <summary>
    /// 垃圾数据
    /// </summary>
    public DataGarbage DataGarbage;
    /// <summary>
    /// 任务数据
    /// </summary>
    public DataTask DataTask;
    /// <summary>
    /// buff数据
    /// </summary>
    public DataBuff DataBuff;
    /// <summary>
    /// 引导数据
    /// </summary>
    public DataGuide DataGuide;
    /// <summary>
    /// 签到数据
    /// </summary>
    public DataSignIn DataSignIn;
    //幸运抽奖
    public DataLuck DataLuck;
    bool isinit;
    public void Init()
    {
        // This guard stops a second Init from creating fresh instances and re-adding names, which
        // would throw on duplicate DataList keys.
        if (!isinit)
        {
            isinit = true;
            this.DataUser = new DataUser();
            this.DataTimeRun = new DataTimeRun();
            this.DataSetting = new DataSetting();
            this.DataMap = new DataMap();
            this.DataPeople = new DataPeople();
            this.DataGate = new DataGate();
            this.DataWard = new DataWard();

            this.DataFetalMonitorRoom = new DataFetalMonitorRoom();
            this.DataYoga = new DataYoga();
            this.DataExtension = new DataExtension();
            this.DataDeliveryRoom = new DataDeliveryRoom();
            this.DataWC = new DataWC();
            this.DataLive = new DataLive();
            this.DataPropaganda = new DataPropaganda();
            this.DataVending = new DataVending();
            this.DataRestaurant = new DataRestaurant();
            this.DataPostpartumRepairRoom = new DataPostpartumRepairRoom();
            this.DataGarbage = new DataGarbage();

            this.DataTask = new DataTask();
            this.DataBuff = new DataBuff();

            this.DataGuide = new DataGuide();
            this.DataSignIn = new DataSignIn();
            this.DataLuck = new DataLuck();
            foreach (var item in DataNames)
            {
                // Resolves each name to the matching field on this object, so the DataNames
                // entries and the field names must agree.
                DataBase dataBase = (DataBase)Game.MyUtils.Tools.GetProperty(item, this);

                DataList.Add(item, dataBase);



            }
            Game.MyUtils.Data.GetSaveData((object saveData) =>
            {
                JObject saveObj = (JObject)saveData;

                // A missing save becomes an empty object, so every lookup below yields null and
                // takes its default.
                saveObj = saveObj == null ? new JObject() : saveObj;
                this.saveversion = saveObj["Saveversion"] == null ? 0 : (int)saveObj["Saveversion"];
                // A new id is generated with GetPlayId(16) only when the save has none.
                PlayId = saveObj["PlayId"] == null ? Game.MyUtils.Tools.GetPlayId(16) : (string)saveObj["PlayId"];
                foreach (var item in DataList)
                {

                    DataBase dataBase = item.Value;
                    string key = item.Key;
                    AddData(dataBase, saveObj[key]);


                }
                // InitRefresh runs in a separate pass after every InitData. This lets a refreshing
                // system read or subscribe to any other system's loaded state, as DataLuck does
                // with the fetal monitor room.
                foreach (var item in DataList)
                {

                    item.Value.InitRefresh();

                }
                //添加天数改变监听
                this.DataTimeRun.On(DataTimeRun.EventType.TICKING, OnTick);
                this.DataTimeRun.On(DataTimeRun.EventType.DayChange, OnDayChange);

            });
        }

    }

    /// <summary>
    /// 当天数变化
    /// </summary>
    /// <param name="arg0"></param>
    private void OnDayChange(object arg0)
    {
        foreach (var item in DataList)
        {
            item.Value.OnDayChange();
        }
    }

    /// <summary>
    /// 当计时发生变化
    /// </summary>
    /// <param name="data"></param>
    private void OnTick(object data)
    {
        long tick = (long)data;
        foreach (var item in DataList)
        {
            // Every system receives the raw tick value, before the offline clamp below.
            item.Value.AddTick(tick);
        }

        long offlineTime = (long)Game.MyUtils.Config.BaseValue["OfflineTime"];
        // A tick at or above OfflineTime is treated as time away. With OfflineTime 60 and a
        // maximum of 3600, a tick of 5000 opens the panel with 3600.
        if (tick >= offlineTime)
        {
            long maxofflinetimevalue = Game.FormulaUtils.GetOfflineMaxTime();
            if (tick >= maxofflinetimevalue)
            {
                tick = maxofflinetimevalue;
            }
            // The offline panel is not shown while the guide is active.
            if (!DataGuide.IsGuide)
            {
                OfflinePanel panel = (OfflinePanel)Game.MyUtils.Cmps.LoadCmp("OfflinePanel");

                panel.Init(tick);
            }
        }



    }

    /// <summary>
    /// 添加数据进管理器
    /// </summary>
    /// <param name="dataBase"></param>
    /// <param name="saveData"></param>
    private void AddData(DataBase dataBase, JToken saveData)
    {
        if (saveData == null)
        {
            // A system without a saved section gets an empty object, so its InitData can index
            // keys and fall back to defaults.
            saveData = new JObject();
        }
        dataBase.InitData(saveData);
    }

    /// <summary>
    /// 获取要保存的本地数据的输出对象
    /// </summary>
    /// <returns></returns>
    private JObject getSaveJson()
    {
        // Serializes the whole manager with Json.NET and re-parses it, so each member becomes a
        // JToken keyed by its name.
        string jsonStr = JsonConvert.SerializeObject(this);
        JObject saveJson = (JObject)JsonConvert.DeserializeObject(jsonStr);
        JObject json = new JObject();
        foreach (var item in saveJson)
        {
            JObject itemJson = new JObject();
            if (item.Value.GetType() == typeof(object))
            {
                string itemJsonstr = item.Value.ToString();
                JObject tempJObject = (JObject)JsonConvert.DeserializeObject(itemJsonstr);
                foreach (var it in tempJObject)
                {
                    if ("EventType" != it.Key)
                    {
                        itemJson.Add(it.Key, it.Value);
                    }

                }
                json.Add(item.Key, itemJson);
            }
            else
            {
                // Everything else is copied as it is, apart from a DataList key. The systems
                // appear under their field names, which are the keys Init reads back, alongside
                // Saveversion and PlayId.
                if (item.Key != "DataList")
                {
                    json.Add(item.Key, item.Value);
                }
            }
        }
        return json;
    }

    /// <summary>
    /// 保存数据到本地
    /// </summary>
    public void SaveToLocal()
    {
        // The version is raised before serializing, so a save loaded at 4 is written as 5.
        saveversion++;
        JObject json = getSaveJson();
        Game.MyUtils.Data.LocalSave(json);
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public VenueBase GetData(string name)
    {
        // Prefixes Data to the short name, so Yoga finds DataYoga. An unknown name throws
        // KeyNotFoundException, and a non-venue entry fails the cast.
        return (VenueBase)DataList["Data" + name];
    }

    /// <summary>
    /// 获取完整数据
    /// </summary>
    /// <returns></returns>
    public List<VenueBase> GetVenueData()
    {
        List<VenueBase> list = new List<VenueBase>();
        foreach (var item in DataList)
        {
            try
            {
                // Entries that are not VenueBase throw on the cast and are skipped, leaving only
                // the venue systems.
                VenueBase venueBase = (VenueBase)item.Value;
                list.Add(venueBase);
            }
            catch (System.Exception)
            {

            }
        }
        return list;
    }

    /// <summary>
    /// 数据列表
    /// </summary>
    private Dictionary<string, DataBase> DataList = new Dictionary<string, DataBase>();
    public int Saveversion
    {
        get
        {
            return saveversion;
        }
    }
    /// <summary>
    /// Loaded from the save with a default of 0, and incremented on every SaveToLocal.
    /// </summary>
    private int saveversion;

    public string PlayId;
}

/*
 * Holds each game config table as a JToken, filled by LoadConfigs from files named in
 * MySys.Config.ConfigNames. LoadData reads the JSON at BasePath plus the file name and keeps its
 * data node. Only the BaseValue table is reshaped, into an object keyed by name.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
public class MyUtilsConfigClass  {
    public JToken BaseValue;
    public JToken Cmps;
    public JToken Gate;
    public JToken Sickbed;
    public JToken FetalMonitorRoom;
    public JToken Text ;
    public JToken Build ;
    public JToken Yoga;
    public JToken DeliveryRoom;
    public JToken WC;
    public JToken Live;
    public JToken Propaganda;
    public JToken Restaurant;
    public JToken PostpartumRepairRoom;
    public JToken Extension;
    public JToken Task;
    public JToken Guide;
    public JToken SignIn;
    public JToken ExtensionGuide;
    public JToken VenueGuide;
    public void LoadConfigs()
    {
        MySys.ConfigNamesList configNames = MySys.Config.ConfigNames;
        this.Cmps = LoadData(configNames.Cmps);
        this.BaseValue = LoadData(configNames.BaseValue);
        this.Gate = LoadData(configNames.Gate);
        this.Sickbed = LoadData(configNames.Sickbed);
        this.FetalMonitorRoom = LoadData(configNames.FetalMonitorRoom);
        this.Text = LoadData(configNames.Text);
        this.Build = LoadData(configNames.Build);
        this.Yoga = LoadData(configNames.Yoga);
        this.DeliveryRoom = LoadData(configNames.DeliveryRoom);
        this.WC = LoadData(configNames.WC);
        this.Live = LoadData(configNames.Live);
        this.Propaganda = LoadData(configNames.Propaganda);
        this.Restaurant = LoadData(configNames.Restaurant);
        this.PostpartumRepairRoom = LoadData(configNames.PostpartumRepairRoom);
        this.Extension = LoadData(configNames.Extension);
        this.Task = LoadData(configNames.Task);
        this.Guide = LoadData(configNames.Guide);
        this.SignIn = LoadData(configNames.SignIn);
        this.ExtensionGuide = LoadData(configNames.ExtensionGuide);
        this.VenueGuide = LoadData(configNames.VenueGuide);
    }



    /// <summary>
    /// 加载数据
    /// </summary>
    /// <param name="configName"></param>
    /// <returns></returns>
    JToken LoadData(string configName)
    {
        string path = MySys.Config.BasePath + configName;
        // Only the top-level data node is kept; any other keys in the file are dropped.
        JToken data = Game.MyUtils.Sys.Res.Load_Json(path)["data"];
        // The test is on the file name string, so the reshaping applies only when
        // configNames.BaseValue is exactly BaseValue.
        if ("BaseValue" == configName)
        {
            // An array such as [{name: venuePos, value: {...}}] becomes {venuePos: {...}}, which
            // is how GoToVenue can read BaseValue[venuePos]. A repeated name makes JObject.Add
            // throw ArgumentException.
            JObject retData = new JObject();
            // 关系
            foreach (JToken item in data)
            {
                string key = (string)item["name"];
                JToken value = item["value"];
                retData.Add(key, value);
            }
            return retData;
        }
        else
        {
            return data;
        }
    }
}

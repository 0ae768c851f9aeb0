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
    /// <summary>
    /// Cmps loads first and BaseValue second; the rest follow in any order.
    /// </summary>
    public void LoadConfigs()
    {
        MySys.ConfigNamesList _configname = MySys.Config.ConfigNames;
        this.Cmps = LoadData(_configname.Cmps);
        this.BaseValue = LoadData(_configname.BaseValue);
        this.Gate = LoadData(_configname.Gate);
        this.Sickbed = LoadData(_configname.Sickbed);
        this.FetalMonitorRoom = LoadData(_configname.FetalMonitorRoom);
        this.Text = LoadData(_configname.Text);
        this.Build = LoadData(_configname.Build);
        this.Yoga = LoadData(_configname.Yoga);
        this.DeliveryRoom = LoadData(_configname.DeliveryRoom);
        this.WC = LoadData(_configname.WC);
        this.Live = LoadData(_configname.Live);
        this.Propaganda = LoadData(_configname.Propaganda);
        this.Restaurant = LoadData(_configname.Restaurant);
        this.PostpartumRepairRoom = LoadData(_configname.PostpartumRepairRoom);
        this.Extension = LoadData(_configname.Extension);
        this.Task = LoadData(_configname.Task);
        this.Guide = LoadData(_configname.Guide);
        this.SignIn = LoadData(_configname.SignIn);
        this.ExtensionGuide = LoadData(_configname.ExtensionGuide);
        this.VenueGuide = LoadData(_configname.VenueGuide);
    }



    /// <summary>
    /// 加载数据
    /// </summary>
    /// <param name="configName"></param>
    /// <returns></returns>
    JToken LoadData(string configName)
    {
        string path = MySys.Config.BasePath + configName;
        JToken data = Game.MyUtils.Sys.Res.Load_Json(path)["data"];
        // BaseValue is a list of {name, value} rows and is reshaped into one object keyed by name,
        // so callers can write BaseValue["venuePos"]. A duplicate name makes JObject.Add throw.
        if ("BaseValue" == configName)
        {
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

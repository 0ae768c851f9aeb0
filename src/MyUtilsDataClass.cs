/*
 * Persists the save JSON as text under MySys.DataKey through Sys.Data and reads it back. On load,
 * the text is parsed to a JObject and handed to a callback through MySys.Call.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
public class MyUtilsDataClass  {

   public void LocalSave(JObject json)
   {
       string jsonText = JsonConvert.SerializeObject(json);
       Debug.Log(jsonText);
       Game.MyUtils.Sys.Data.Save(MySys.DataKey, jsonText);
   }
    public string LocalLoad()
    {
        // A null key logs an error and skips storage access.
        if (MySys.DataKey == null)
        {
            Debug.LogError("游戏存储key：未定义");
            return "";
        }
        return Game.MyUtils.Sys.Data.Load(MySys.DataKey);
    }
    public void GetSaveData(UnityEngine.Events.UnityAction<System.Object> call)
    {
        JObject json = (JObject)JsonConvert.DeserializeObject(LocalLoad());
        MySys.Call(call, json);
    }

}

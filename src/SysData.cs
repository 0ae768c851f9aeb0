/*
 * Saves and loads JSON strings in PlayerPrefs under a caller-given key.
 */
using UnityEngine;

public class SysData
{
    //保存接口
    public void Save(string dataKey,string json)
    {
        PlayerPrefs.SetString(dataKey, json);
    }

    //读档能力调用的加载接口
    public string Load(string dataKey)
    {
        // A missing key logs a warning and returns an empty string.
        if (PlayerPrefs.HasKey(dataKey))
        {
            return PlayerPrefs.GetString(dataKey);
        }
        else
        {
            Debug.LogWarning("login first time.");
            return "";
        }
    }
}

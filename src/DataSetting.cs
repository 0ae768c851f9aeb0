/*
 * Holds the sound on/off setting, which is true when the save has no IsSound. Every SetSound call
 * emits Change_isSound with the value, even when the value is unchanged.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class DataSetting : DataBase
{
    public static class EventType
    {
        public static string Change_isSound = "Change_isSound";
    }

    private bool isSound;
    public bool IsSound
    {
        get
        {
            return isSound;
        }
    }

    public override void InitData(JToken dataInfo)
    {
        isSound = dataInfo["IsSound"] == null ? true : (bool)dataInfo["IsSound"];
    }

    public void SetSound(bool ischecked)
    {
        isSound = ischecked;
        Emit(EventType.Change_isSound, isSound);
    }

    public override void InitRefresh()
    {

    }
    public override void OnDayChange()
    {

    }

    public override void AddTick(long tick)
    {

    }
}

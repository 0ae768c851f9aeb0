/*
 * Holds one upgradeable level backed by the Extension config array, whose rows are indexed by
 * level minus one, plus a saved guide count and an unsaved guide position. InitRefresh must run
 * before LevelUp, IsMax, GetDiv or GetUpUse, because config is null until then.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

/// <summary>
/// 子宫方法
/// </summary>
public class DataExtension : DataBase
{
    public static class EventType
    {
        public static string LEVEL_CHANGE = "LEVEL_CHANGE";
    }

    //等级
    int level;
    public int Level
    {
        get
        {
            return level;
        }
    }


    //引导次数
    int guide;
    public int Guide
    {
        get
        {
            return guide;
        }
    }


    //当前引导的位置
    int guideIndex;
    public int GuideIndex
    {
        get
        {
            return guideIndex;
        }
    }


    public override void InitData(JToken dataInfo)
    {
        level = dataInfo["Level"] == null ? 1 : (int)dataInfo["Level"];
        guide = dataInfo["Guide"] == null ? 1 : (int)dataInfo["Guide"];
        // This value is not read from the save, so every load restarts the guide position at -1
        // and the first AddGuideIndex gives 0.
        guideIndex = -1;
    }

    JArray config;
    public override void InitRefresh()
    {
        config = (JArray)Game.MyUtils.Config.Extension;

    }

    public override void OnDayChange()
    {
    }


    public JArray GetInfo()
    {
        return this.config;
    }
    public void GuideComplete()
    {
        guide = level;
        guideIndex = -1;
    }

    public void AddGuideIndex()
    {
        guideIndex++;
    }

    public void LevelUp()
    {
        level++;
        if (IsMax())
        {
            // The level is clamped to the row count, so with 5 rows a LevelUp at level 5 stays at
            // 5 and still emits LEVEL_CHANGE.
            level = config.Count;
        }
        this.Emit(DataExtension.EventType.LEVEL_CHANGE, level);
    }

    public bool IsMax()
    {
        return level >= config.Count;
    }

    public int GetDiv()
    {
        return (int)config[level - 1]["Multiple"];
    }



    public BigNumber GetUpUse()
    {
        if (IsMax())
        {
            return ((BigNumber)config[level - 1]["Price"]);
        }
        // Returns the price from the next level's row. At max, for example with 3 rows and level
        // 3, it reads config[2], the last row.
        return ((BigNumber)config[level]["Price"]);
    }

    public override void AddTick(long tick)
    {

    }
}

/*
 * Switches decoration groups on and off by extension level. Each CustomArrays entry in maplist is
 * one level's group of objects. OnExtension runs once in Start and again on every LEVEL_CHANGE,
 * and the listener is removed in OnDestroy so the data layer does not call back into a destroyed
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地图扩编（装饰的扩建）
/// </summary>
public class MapDExtension : MonoBehaviour
{
    /// <summary>
    /// 在地图上需要扩建的物体
    /// </summary>
    public List<CustomArrays> maplist;

    private void Start()
    {
        OnExtension();
        Game.DataManager.DataExtension.On(DataExtension.EventType.LEVEL_CHANGE, OnExtension);
    }

    private void OnDestroy()
    {
        Game.DataManager.DataExtension.Off(DataExtension.EventType.LEVEL_CHANGE, OnExtension);
    }

    /// <summary>
    /// 扩编
    /// </summary>
    /// <param name="data"></param>
    private void OnExtension(object data = null)
    {
        int level = Game.DataManager.DataExtension.Level;
        int count = Game.DataManager.DataExtension.GetInfo().Count;
        // Empty groups are skipped. In the others, each object is shown only for the group at
        // index level - 1.
        for (int i = 0; i < maplist.Count; i++)
        {
            if (maplist[i].Array.Count > 0)
            {
                for (int j = 0; j < maplist[i].Array.Count; j++)
                {
                    maplist[i][j].SetActive(i == level - 1);
                    // When there are fewer groups than levels, object j of the last group is
                    // forced on for groups up to level - 1. That last group must therefore have at
                    // least as many objects as any earlier group, or the index j throws. The last
                    // group's own pass then resets its objects by i == level - 1, so they stay on
                    // only when level reaches or passes the group count.
                    if (maplist.Count < count)
                    {
                        if (i <= level - 1)
                        {
                            maplist[maplist.Count - 1][j].SetActive(true);
                        }
                    }
                }
            }
        }
    }
}

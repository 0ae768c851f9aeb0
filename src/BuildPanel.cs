/*
 * Builds one BuildItem per LockInfo entry and keeps them in cmpList in that order. It scrolls to
 * the first unbuilt building and, on lock or level changes, updates which items show a tip.
 * RefreshScrollView and RefreshCmp both find that building by taking the first false value in
 * LockInfo. They then map its id to a position in cmpList. Items before that position are left
 * alone, the item itself gets RefreshTips(false) and every later item gets RefreshTips(true). The
 * next building in order therefore offers its button when the level allows, and the ones after it
 * show tips.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using static Game;

public class BuildPanel : DataManagerBase
{
    public ScrollRect scrollView;
    public Transform content;
    public GameObject buildItem;

    /// <summary>
    /// Filled once in InitList, in LockInfo enumeration order; the index arithmetic below relies on
    /// list order matching that order.
    /// </summary>
    private List<BuildItem> cmpList = new List<BuildItem>();

    private void Start()
    {
        InitList();

        BindData(DataManager.DataMap, DataMap.EventType.LOCK_CHANGE, RefreshCmp);
        BindData(DataManager.DataExtension, DataExtension.EventType.LEVEL_CHANGE, RefreshCmp);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        RefreshScrollView();
    }

    void InitList()
    {
        foreach(KeyValuePair<string,bool> kv in DataManager.DataMap.LockInfo)
        {
            BuildItem item = Instantiate(buildItem, content).GetComponent<BuildItem>();
            item.Init(kv.Key);
            cmpList.Add(item);
        }
        RefreshCmp();

        RefreshScrollView();
    }

    void RefreshScrollView()
    {
        Dictionary<string, bool> dict = DataManager.DataMap.LockInfo;
        string id=null;
        foreach(KeyValuePair<string,bool> kv in dict)
        {
            if (kv.Value == false)
            {
                id = kv.Key;
                break;
            }
        }

        // When every building is built, no id is found and the scroll position is left unchanged.
        if (id != null)
        {
            int index = 0;
            for (int i = 0; i < cmpList.Count; i++)
            {
                if (cmpList[i].GetId() == id)
                {
                    index = i;
                    break;
                }
            }
            // Steps back one row so the previous item stays visible; for example, the first
            // unbuilt at index 3 scrolls by two rows.
            if (index > 0)
            { 
                index--;
            }

            float space = content.GetComponent<VerticalLayoutGroup>().spacing;
            float height = buildItem.GetComponent<RectTransform>().rect.height;
            // Each row takes spacing plus the item height. With spacing 10, height 200 and index
            // 2, y = 420.
            float y = (space + height) * index;
            Vector2 pos = new Vector2(0, y);
            // A duration of 0 makes the tween jump straight to the position.
            content.GetComponent<RectTransform>().DOAnchorPos(pos, 0);
        }
    }

    void RefreshCmp(object data=null)
    {
        //刷新建筑面板中建筑的提示txt

        Dictionary<string, bool> dict = DataManager.DataMap.LockInfo;
        string id = null;
        foreach (KeyValuePair<string, bool> kv in dict)
        {
            if (kv.Value == false)
            {
                id = kv.Key;
                break;
            }
        }

        // With every building built there is nothing to update.
        if (id != null)
        {
            int index = 0;
            for (int i = 0; i < cmpList.Count; i++)
            {
                if (cmpList[i].GetId() == id)
                {
                    index = i;
                    break;
                }
            }
            for(int i = 0; i < cmpList.Count; i++)
            {
                BuildItem cmp = cmpList[i];
                // For example, with index 2, items 0 and 1 are skipped, item 2 gets false and
                // items 3 onward get true. RefreshTips changes nothing while the level is below an
                // item's UnlockTime.
                if (i >= index)
                {
                    cmp.RefreshTips(i > index);
                }
            }

        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

/*
 * Shows the first Num vending machines. Each shown machine gets a money popup that appears after
 * two seconds and restarts its timer when disabled. Start builds one popup and one timer per
 * machine, and Refresh runs again on each NUM_CHANGE.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Vending : DataManagerBase
{
    public List<GameObject> list;

    private GameObject tipsPanel;
    List<VendingMoney> moneys = new List<VendingMoney>();
    List<float> times = new List<float>();
    private void Awake()
    {
        tipsPanel = GameObject.Find("CameraUI/Canvas/TipsPanel");
    }

    void Start()
    {
        //挂载vm脚本到列表里的所有节点
        for (int i = 0; i < list.Count; i++)
        {
            VendingMoney vm = (VendingMoney)Game.MyUtils.Cmps.LoadCmp(nameof(VendingMoney));
            // The popup reports its machine index when its object is disabled, and that index
            // zeroes the matching timer.
            vm.Init(list[i], i, (data) =>
            {
                //当gameObject的onDisable被触发时
                int index = (int)data;
                times[index] = 0;
            });
            moneys.Add(vm);
            times.Add(0);
            vm.transform.SetParent(tipsPanel.transform);
        }
        Refresh();

        BindData(Game.DataManager.DataVending,DataVending.EventType.NUM_CHANGE,Refresh);
    }

    void Update()
    {
        if (Game.DataManager.DataGuide.IsGuide)
        {
            return;
        }

        // Num must not exceed list.Count, because times and moneys hold exactly one entry per
        // machine.
        int num = Game.DataManager.DataVending.Num;
        //遍历数值小于自动领取数值
        for (int i = 0; i < num; i++)
        {
            // A timer stops counting once past 2. For example, 1.99 plus a 0.03 s frame gives
            // 2.02: the popup appears and later frames skip this timer.
            if (times[i] <= 2)
            {
                times[i] += Time.deltaTime;
                if (times[i] >= 2)
                {
                    moneys[i].gameObject.SetActive(true);
                }
            }
        }
       
    }

    private void Refresh(object data = null)
    {
        int num = Game.DataManager.DataVending.Num;
        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetActive(i < num);
        }
    }
}

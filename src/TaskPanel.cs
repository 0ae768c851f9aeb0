/*
 * Reward dialog for a finished task. Start fills the description with the same template rules as
 * TaskItem, in purple. It also shows the reward amount with a money or diamond icon. The get
 * button claims with div 1; the ad button loads an ad and claims with div 2 on success. Both paths
 * play a fly effect and call Quit, and OnQuit passes div to GetReward on the current task, then
 * destroys the panel. div is set just before Quit, so it carries the chosen path into OnQuit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using static Game;

public class TaskPanel : CmpBase
{
    public Text desc;
    public Text num;
    public GameObject money;
    public GameObject diamonds;

    public ButtonMove btGet;
    public ButtonMove btAD;

    /// <summary>
    /// The value given to GetReward: 1 from the get button, 2 after a successful ad.
    /// </summary>
    private int div;

    private void Start()
    {
        base.Start();

        RefreshDesc();
        RefreshReward();

        btGet.onClick.AddListener(OnGetReward);
        btAD.onClick.AddListener(OnGetAD);
    }

    void RefreshDesc()
    {
        var info = DataManager.DataTask.GetInfo();
        string type = (string)info["Type"];
        string result = (string)MyUtils.Config.BaseValue["TaskDesc"][type];
        string name=null;
        string BuildId = (string)info["BuildId"];
        if (BuildId != "-1")
        {
            name = (string)MyUtils.Config.BaseValue["venueName"][BuildId];
        }

        if (type != "9")
        {
            // Splits at the first "×" and inserts NeedNum; a template without "×" makes Remove(-1)
            // throw.
            int index = result.IndexOf("×");
            string left = result.Remove(index);
            string right = result.Remove(0, index + 1);
            string s = left + "<color=#A641B7>" + info["NeedNum"] + "</color>" + right;
            if (type == "2" || type == "3")
            {
                desc.text = "<color=#A641B7>" + name + "</color>" + s;
                return;
            }
            desc.text = s;            
        }
        else
        {
            desc.text = result + "<color=#A641B7>" + name + "</color>";
        }
    }

    void RefreshReward()
    {
        var info = DataManager.DataTask.GetInfo();
        int type = (int)info["RewardType"];
        BigNumber val = (BigNumber)info["RewardNum"];
        num.text = val.ToString(2);
        money.SetActive(false);
        diamonds.SetActive(false);
        // RewardType 1 shows the money icon and 2 the diamond icon. Any other value leaves both
        // hidden, and Effects plays nothing.
        switch (type)
        {
            case 1: money.SetActive(true); break;
            case 2: diamonds.SetActive(true); break;
        }

    }

    void OnGetReward()
    {
        div = 1;
        Effects();
        Quit();
    }


    void OnGetAD()
    {
        MyUtils.Project.AD.Load((object data) =>
        {
            // A false result does nothing, and the panel stays open.
            if ((bool)data)
            {
                div = 2;
                Effects();
                Quit();
            }
        });
    }


    void Effects()
    {
        int type = (int)DataManager.DataTask.GetInfo()["RewardType"];
        switch (type)
        {
            case 1:
                GameObject moneyFly = MyUtils.Project.LoadParticle("feixing_RMB");
                // The money effect is parented under the node at MySys.CanvasNodePath before Show.
                // The diamond effect below is shown first, aimed at btAD, and parented afterwards.
                moneyFly.transform.SetParent(GameObject.Find(MySys.CanvasNodePath).transform);
                moneyFly.GetComponent<MoneyFly>().Show(money);
                break;

            case 2:
                GameObject diamondsFly = MyUtils.Project.LoadParticle("feixing_diamonds");
                diamondsFly.GetComponent<DiamondsFly>().Show(btAD.gameObject);
                RectTransform node = GameObject.Find(MySys.CanvasNodePath).GetComponent<RectTransform>();
                diamondsFly.transform.SetParent(node);
                break;

        }
    }

    protected override void OnQuit()
    {
        // Reads DataTask.Task at quit time, not a task captured earlier.
        DataManager.DataTask.Task.GetReward(div);
        Destroy(gameObject);
    }
}

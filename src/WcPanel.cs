/*
 * Upgrade window for DataWC. Start sets the fixed texts, draws the panel and wires both buttons.
 * It redraws on wait or usage count changes and rechecks the buttons on money changes. Refresh
 * fills the time text and its cost, and the wait count with a mood face. It also fills the usage
 * bar, the upgrade cost and the max state of both buttons. RefreshButton enables each button only
 * when its cost is affordable and it is not at max. The capacity button is also disabled once Num
 * reaches 4. OnLevelUp and OnTimeLevelUp spend the cost, call the matching upgrade and redraw.
 * Show only stores the callback; drawing happens in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using static Game;

public class WcPanel : CmpBase
{
    public Text desc;
    public Text timeDesc;
    public ButtonMove btTimeUp;
    public Text timeUpUse;
    public GameObject happy;
    public GameObject normal;
    public GameObject sorry;
    public Text peopleNum;
    public Text posDesc;
    public Progressbar progressbar;
    public Text progressbarNum;
    public ButtonMove btUp;
    public Text upUse;

    private void Start()
    {
        base.Start();

        desc.text = MyUtils.Project.GetDescText(1008);
        posDesc.text = MyUtils.Project.GetDescText(1010);
        Refresh();

        btUp.onClick.AddListener(OnLevelUp);
        btTimeUp.onClick.AddListener(OnTimeLevelUp);

        BindData(DataManager.DataUser, DataUser.EventType.MONEY_CHANGE, RefreshButton);
        BindData(DataManager.DataWC, DataWC.EventType.WAITNUM_CNANGE, Refresh);
        BindData(DataManager.DataWC, DataWC.EventType.USEDNUM_CNANGE, Refresh);
    }

    public void Show(UnityEngine.Events.UnityAction call) 
    {
        // call is a field inherited from CmpBase.
        this.call = call;
    }

    void Refresh(object data = null)
    {
        var info = DataManager.DataWC.GetInfo();
        string ShittingTime = info["ShittingTime"].ToString();
        string str = MyUtils.Project.GetDescText(1009);
        // This template uses a plain "x" placeholder, not "×"; without one, IndexOf returns -1 and
        // Remove throws.
        int index = str.IndexOf("x");
        string left = str.Remove(index);
        string right = str.Remove(0, index + 1);
        timeDesc.text = left + "<color=#A841B6>" + ShittingTime + "</color>" + right;


        BigNumber TimeCostCoins = (BigNumber)info["TimeCostCoins"];
        timeUpUse.text = TimeCostCoins.ToString(2);

        int WaitNum = DataManager.DataWC.GetWaitNum();
        peopleNum.text = WaitNum.ToString();

        // Happy is the default. 4 or 5 waiting shows normal, and 6 or more shows sorry; for
        // example, 5 waiting shows normal.
        happy.SetActive(true);
        normal.SetActive(false);
        sorry.SetActive(false);
        if (WaitNum > 3 && WaitNum < 6)
        {
            happy.SetActive(false);
            normal.SetActive(true);
            sorry.SetActive(false);
        }
        else if (WaitNum >= 6)
        {
            happy.SetActive(false);
            normal.SetActive(false);
            sorry.SetActive(true);
        }


        int usedNum = DataManager.DataWC.GetUsedNum();
        int Num = (int)info["Num"];
        // For example, 2 used of 4 gives 0.5 and the text "2/4".
        progressbar.Value = (float)usedNum / (float)Num;
        progressbarNum.text = usedNum + "/" + Num;

        BigNumber CostCoins = (BigNumber)info["CostCoins"];
        upUse.text = CostCoins.ToString(2);

        var isMax = DataManager.DataWC.IsMax();
        MyUtils.Project.ButtonMax(isMax, btUp);

        var isTimeMax = DataManager.DataWC.IsTimeMax();
        MyUtils.Project.ButtonMax(isTimeMax, btTimeUp);

        RefreshButton();
    }

    void RefreshButton(object data = null)
    {
        var info = DataManager.DataWC.GetInfo();
        btUp.interactable = false;
        var isMax = DataManager.DataWC.IsMax();

        BigNumber CostCoins = (BigNumber)info["CostCoins"];
        if (DataManager.DataUser.HasMoney(CostCoins)&&!isMax)
        {
            btUp.interactable = true;
        }

        // Num of 4 or more disables the capacity button even when it is affordable and not at max.
        if ((int)info["Num"] >= 4)
        {
            btUp.interactable = false;
        }

        btUp.GetComponent<RectTransform>().Find("mask").gameObject.SetActive(!btUp.interactable);

        var IsTimeMax = DataManager.DataWC.IsTimeMax();
        BigNumber TimeCostCoins = (BigNumber)info["TimeCostCoins"];

        btTimeUp.interactable = false;
        if (DataManager.DataUser.HasMoney(TimeCostCoins) && !IsTimeMax)
        {
            btTimeUp.interactable = true;
        }

        // Each "mask" child is shown whenever its button is disabled.
        btTimeUp.GetComponent<RectTransform>().Find("mask").gameObject.SetActive(!btTimeUp.interactable);
    }

    void OnLevelUp()
    {
        BigNumber CostCoins=(BigNumber)DataManager.DataWC.GetInfo()["CostCoins"];
        // Only money is checked here; the max state and the Num cap are applied through the
        // button's interactable state.
        if (DataManager.DataUser.HasMoney(CostCoins))
        {
            DataManager.DataUser.SubMoney(CostCoins);
            DataManager.DataWC.LevelUp();
        }
        Refresh();
    }

    void OnTimeLevelUp()
    {
        BigNumber TimeCostCoins = (BigNumber)DataManager.DataWC.GetInfo()["TimeCostCoins"];
        if (DataManager.DataUser.HasMoney(TimeCostCoins))
        {
            DataManager.DataUser.SubMoney(TimeCostCoins);
            DataManager.DataWC.TimeLevelUp();
        }
        // Refresh runs whether or not the purchase happened.
        Refresh();
    }

    protected override void OnQuit()
    {
        Destroy(gameObject);
    }

}

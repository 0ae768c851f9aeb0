/*
 * Seven-day sign-in popup. Each day button shows its award from DataSignIn.GetInfo and opens a
 * detail view, and the get button claims the next day. The day count and last claim time from
 * DataSignIn decide which cells are masked and whether the get button appears; RefreshButton
 * reruns on each DayChange event. Closing through OnQuit claims the day when allowed, redraws the
 * cells and plays the diamond effect for diamond awards. Start and Update keep the panel as the
 * last sibling so it stays on top.
 */
using static Game;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SignInPanel : CmpBase
{
    public ButtonMove btGet;
    public List<Button> list;
    public GameObject rewardPanel;
    public Text day;
    public GameObject diamonds;
    public GameObject venue;
    public GameObject diaoxiang;
    public Text desc;
    public ButtonMove but;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        this.transform.SetAsLastSibling();
        rewardPanel.SetActive(false);
        for (int i = 0; i < list.Count; i++)
        {
            // Wiring goes through the local function so each listener captures its own index
            // parameter. Capturing the loop variable i directly would make every closure share one
            // variable.
            onClick(i);
        }

        Init();

        RefreshButton();
        btGet.onClick.AddListener(OnGetClick);
        but.onClick.AddListener(() =>{
            rewardPanel.SetActive(false);
        });
        void onClick(int index)
        {
            list[index].onClick.AddListener(() =>{
                OnClickReward(index);
            });
        }

        BindData(DataManager.DataTimeRun, DataTimeRun.EventType.DayChange, RefreshButton);
    }

    private void Update()
    {
        this.transform.SetAsLastSibling();
    }

    private void Init()
    {
        for (int i = 0; i < list.Count; i++)
        {
            Refresh(i);
        }
    }

    private void Refresh(int index)
    {
        Button button = list[index];
        Text num = button.transform.Find("num").GetComponent<Text>();
        GameObject mask = button.transform.Find("mask").gameObject;
        int day = DataManager.DataSignIn.Day;
        // Cells before the current day count are masked as claimed; with Day 3, cells 0, 1 and 2
        // are masked.
        mask.SetActive(index < day);

        JToken info = DataManager.DataSignIn.GetInfo(index);
        if (info != null)
        {
            int type = (int)info["AwardParameter"];
            int value = (int)info["AwardDescription"]; 
            // Type 1 leaves the cell text untouched. Types 2 and 4 get fixed text at a smaller
            // font, and any other type shows the value as a count.
            switch (type)
            {
                case 1:
                    break;
                case 2:
                    num.text = "建造<color=#FF2323>黄金雕像</color>";
                    num.fontSize = 20;
                    break;
                case 4:
                    num.text = "<color=#FF2323>瑜伽室</color>位置提升至<color=#FF2323>10</color>";
                    num.fontSize = 20 ;
                    break;
                default:
                    num.text = "x" + value;
                    break;
            }
           
        }
    }

    private void OnClickReward(int index)
    {
        rewardPanel.SetActive(true);
        string[] dayNumerals = new string[]
        {"一", "二", "三", "四", "五", "六", "七"};

        // The array holds the seven day names, indexed by the button's position in list.
        day.text = "第" + dayNumerals[index] + "天";
        JToken info = DataManager.DataSignIn.GetInfo(index);
        if (info != null)
        {
            int type = (int)info["AwardParameter"];
            int value = (int)info["AwardDescription"];
            switch (type)
            {
                case 1:
                    break;
                case 2:
                    // Each case shows exactly one of the three icons; type 1 leaves the icons and
                    // text as they were.
                    diamonds.SetActive(false);
                    venue.SetActive(false);
                    diaoxiang.SetActive(true);
                    desc.text = "获得<color=#FF2323>黄金雕像</color>\n永久收益x2";
                    break;
                case 4:
                    diamonds.SetActive(false);
                    venue.SetActive(true);
                    diaoxiang.SetActive(false);
                    desc.text = "<color=#FF2323>瑜伽室</color>位置提升至<color=#FF2323>10</color>";
                    break;
                default:
                    diamonds.SetActive(true);
                    venue.SetActive(false);
                    diaoxiang.SetActive(false);
                    desc.text = "<color=#FF2323>钻石: </color>+" + value;
                    break;
            }

        }
    }

    private void RefreshButton(object data = null)
    {
        DateTime time = DataManager.DataSignIn.Time;
        int day = DataManager.DataSignIn.Day;
        DateTime dateTime = DateTime.Now;//获取当前系统日期
        // The get button is hidden once today's claim is made (judged by IsOneDay against the
        // stored time) or once all seven days are claimed.
        if (MyUtils.Tools.IsOneDay(dateTime, time) || day >= 7)
        {
            btGet.gameObject.SetActive(false);
        }
        else
        {
            btGet.gameObject.SetActive(true);
        }
    }

    private void OnGetClick()
    {
        Quit(false);
    }

    protected override void OnQuit()
    {
        DateTime time = DataManager.DataSignIn.Time;
        int day = DataManager.DataSignIn.Day;
        DateTime dateTime = DateTime.Now;//获取当前系统日期
        // The same condition as RefreshButton is checked again, so nothing is claimed when today's
        // claim is done or seven days are reached.
        if (!MyUtils.Tools.IsOneDay(dateTime, time) && day < 7)
        {
            DataManager.DataSignIn.GetReward();
            RefreshButton();
            Init();
            // day was read before GetReward, so it indexes the day just claimed; for example, day
            // 2 looks up the third cell's award.
            JToken info = DataManager.DataSignIn.GetInfo(day);
            if (info != null)
            {
                int type = (int)info["AwardParameter"];
                // Only awards that are not type 1, 2 or 4 (the diamond case in the cells) get the
                // flying diamond effect.
                if (type != 1 && type != 2 && type != 4)
                {
                    GameObject diamondsFly = MyUtils.Project.LoadParticle("feixing_diamonds");
                    diamondsFly.GetComponent<DiamondsFly>().Show(btGet.gameObject);
                    RectTransform canvas = GameObject.Find(MySys.CanvasNodePath).GetComponent<RectTransform>();
                    diamondsFly.transform.SetParent(canvas);
                }
            }

        }
    }
}

/*
 * Shows the extension levels as pages in a PageView. ExtensionPanel creates one ExtensionItem for
 * each entry from DataExtension.GetInfo(), and each item shows its level's name, icon, multiplier
 * and price. An item's Lv is compared with DataExtension.Level: levels at or below it are marked
 * done, and only the level directly after it can be bought, and only when money suffices. Buying
 * spends the price and calls DataExtension.LevelUp. The panel's LEVEL_CHANGE handler refreshes
 * every item, and each item also re-checks its button when money changes. The page counter and the
 * previous and next buttons follow the PageView's current index.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExtensionItem : DataManagerBase
{
    /// <summary>
    /// 等级名字
    /// </summary>
    public Text itemName;
    /// <summary>
    /// 等级Icon
    /// </summary>
    public Image icon;
    /// <summary>
    /// 描述文字
    /// </summary>
    public Text desc;
    /// <summary>
    /// 利润倍增系数
    /// </summary>
    public Text div;
    /// <summary>
    /// 升级按钮
    /// </summary>
    public ButtonMove btUp;
    /// <summary>
    /// 升级花费金钱文字
    /// </summary>
    public Text lockUse;
    /// <summary>
    /// 已完成UI
    /// </summary>
    public GameObject isOk;

    // 描述文字的id
    private int id;

    // 保存配置表数据
    private JToken info;

    void Start()
    {
        btUp.onClick.AddListener(OnClick);
        // The button is re-checked on every money change, apart from the panel's level-change
        // refresh.
        BindData(Game.DataManager.DataUser, DataUser.EventType.MONEY_CHANGE, RefreshButton);
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="info"></param>
    public void Init(JToken info)
    {
        this.info = info;

        // 描述文字id
        id = 1012 + (int)info["Lv"];

        // Icon显示
        if (null != Game.MyUtils.Project.GetExtensionIcon(id))
        {
            // The sprite is replaced only when an icon exists for this id; SetNativeSize below
            // runs either way, so an item with no icon keeps the prefab's sprite at that sprite's
            // native size.
            icon.sprite = Game.MyUtils.Project.GetExtensionIcon(id);
        }
        icon.SetNativeSize();

        desc.text = Game.MyUtils.Project.GetDescText(id);

        // 名字
        string placeName = Game.MyUtils.Config.Text[id.ToString()]["place"].ToString();
        itemName.text = placeName;
        // 倍增器
        int Multiple = (int)info["Multiple"];
        // The multiplier is shown with an "x" prefix, so 3 reads "x3".
        div.text = "x" + Multiple;

        // 升级消费
        BigNumber lockNum = (BigNumber)info["Price"];
        lockUse.text = lockNum.ToString(2);
    }


    public void Refresh()
    {
        // 等级
        int nowLevel = Game.DataManager.DataExtension.Level;

        // 完成
        if ((int)info["Lv"] <= nowLevel)
        {
            isOk.SetActive(true);
            btUp.gameObject.SetActive(false);
        }
        else
        { // 未完成
            isOk.SetActive(false);
            btUp.gameObject.SetActive(true);
        }

        // Refresh only toggles visibility, so it ends by re-checking whether the button is
        // interactable.
        RefreshButton();
    }



    // 刷新按钮是否可以升级
    void RefreshButton(object data = null)
    {
        BigNumber lockNum = (BigNumber)info["Price"];

        btUp.interactable = false;
        if (Game.DataManager.DataUser.HasMoney(lockNum))
        {
            // 等级
            int nowLevel = Game.DataManager.DataExtension.Level;

            // Only the next level can be bought. With Level 2, only Lv 3 turns interactable; Lv 4
            // stays off even with enough money.
            if ((int)info["Lv"] - 1 == nowLevel)
            {// 下一个等级
                btUp.interactable = true;
            }
        }

        // The mask is shown exactly when the button is not interactable.
        btUp.transform.Find("mask").gameObject.SetActive(!btUp.interactable);
    }


    void OnClick()
    {
        BigNumber lockNum = (BigNumber)info["Price"];

        // The money check is repeated here. Level order is enforced only by RefreshButton's
        // interactable state.
        if (Game.DataManager.DataUser.HasMoney(lockNum))
        {
            // 扣钱
            Game.DataManager.DataUser.SubMoney(lockNum);

            // 升级
            Game.DataManager.DataExtension.LevelUp();
        }
    }
}

public class ExtensionPanel : CmpBase
{
    /// <summary>
    /// 背景图
    /// </summary>
    public Image bg;
    /// <summary>
    /// 描述
    /// </summary>
    public Text desc;
    /// <summary>
    /// 上一个按钮
    /// </summary>
    public ButtonMove btPrevious;
    /// <summary>
    /// 下一个按钮
    /// </summary>
    public ButtonMove btNext;
    /// <summary>
    /// 显示第几层
    /// </summary>
    public Text PageTab;
    /// <summary>
    /// 上下滑动
    /// </summary>
    public PageView pageView;
    /// <summary>
    /// PageView里的位置
    /// </summary>
    public Transform content;
    /// <summary>
    /// PageView里的组件
    /// </summary>
    public ExtensionItem extensionItem;

    private List<ExtensionItem> list = new List<ExtensionItem>();

    new void Awake()
    {
        // The items are built in Awake, so they exist before Start binds the level handler and
        // before Show scrolls to a page.
        base.Awake();

        InitList();
    }

    void Start()
    {
        base.Start();

        desc.text = Game.MyUtils.Project.GetDescText(1012);

        btPrevious.onClick.AddListener(OnPreviousMap);
        btNext.onClick.AddListener(OnNextMap);
        pageView.OnPageViewChanged.AddListener(OnPageViewChanged);

        // 有升级刷新
        BindData(Game.DataManager.DataExtension, DataExtension.EventType.LEVEL_CHANGE, RefreshCmp);
    }

    void InitList()
    {
        var data = Game.DataManager.DataExtension.GetInfo();

        foreach (var info in data)
        {
            var comp = Instantiate(extensionItem);
            comp.Init(info);
            comp.transform.SetParent(content);
            comp.transform.localPosition = new Vector3(0, 0, 0);
            list.Add(comp);
        }

        // Each item is refreshed once after the whole list is built, so done and buyable states
        // are correct before the first level change.
        RefreshCmp();
    }

    // 刷新扩张
    void RefreshCmp(object data = null)
    {
        Quit(false);
        foreach (var item in list)
        {
            item.Refresh();
        }
    }

    public void Show()
    {
        // Level counts from 1 and pages from 0, so Level 3 scrolls to page index 2, the page for
        // the highest level reached.
        int index = Game.DataManager.DataExtension.Level - 1;
        pageView.ScrollToTab(index);
    }


    /// <summary>
    /// 显示第几层
    /// </summary>
    void RefreshPageTab()
    {
        var data = Game.DataManager.DataExtension.GetInfo();
        // The PageView index counts from 0 and the label from 1. On page index 0 of 5 the label
        // reads "1/5"; on index 4 it reads "5/5".
        var index = pageView.Index + 1;
        PageTab.text = index + "/" + data.Count;

        // On the first page only Next is shown, on the last page only Previous, and both in
        // between.
        if (index == 1)// 第一层
        {
            btPrevious.gameObject.SetActive(false);
            btNext.gameObject.SetActive(true);
        }
        else if (index == data.Count)// 最后一层
        {
            btPrevious.gameObject.SetActive(true);
            btNext.gameObject.SetActive(false);
        }
        else
        {
            btPrevious.gameObject.SetActive(true);
            btNext.gameObject.SetActive(true);
        }
    }


    void OnPageViewChanged(int index)
    {
        RefreshPageTab();
    }

    void Update()
    {
        // Shifts the background texture diagonally by 0.1 texture units per second on each axis,
        // since deltaTime is divided by 10. The speed does not depend on frame rate.
        bg.material.mainTextureOffset += new Vector2(-1, -1) * (Time.deltaTime / 10);
    }

    /// <summary>
    /// 上一个按钮
    /// </summary>
    void OnPreviousMap()
    {
        pageView.OnPreviousMap();
    }

    /// <summary>
    /// 下一个按钮
    /// </summary>
    void OnNextMap()
    {
        pageView.OnNextMap();
    }

    // 关闭页面时调用
    protected override void OnQuit()
    {
    }
}

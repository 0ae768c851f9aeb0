/*
 * Panel for the propaganda feature: it shows the first-flow rate, the propaganda level with its
 * upgrade price, and a toggle list of activities the player can buy. Refresh and RefreshPublicity
 * redraw from DataManager.DataPropaganda.GetInfo(), and RefreshButton enables each button only
 * when it is affordable and allowed. Start binds these to money, level and activity-time events.
 * The index field tracks the last toggle chosen and sets which activity is priced and bought.
 * Purchases take the money first and then call the propaganda data, so the panel redraws through
 * its bindings.
 */
using DG.Tweening;
using static Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PropagatePanel : DataManagerBase
{
    public Text desc;    
    public Text peopleNum;
    public Progressbar progressbar;
    public Text level;
    public ButtonMove btUp;
    public Text upUse;

    public Text publicityName;
    public ToggleManger toggleManger;
    public Progressbar propagateBar;
    public Text time;
    public Text div;
    public ButtonMove btPublicity;    
    public Text publicityUse;
    float maxTime;
    private void Awake()
    {
        // Listeners are attached in Awake so they exist before Show drives the toggle group.
        toggleManger.OnToggleChanged.AddListener(OnToggleChanged);
        btUp.onClick.AddListener(OnLevelUp);
        btPublicity.onClick.AddListener(OnGoToPublicity);
    }
    void Start()
    {
        desc.text = Project.GetDescText(1007);
        BindData(DataManager.DataUser,DataUser.EventType.MONEY_CHANGE,RefreshButton);
        BindData(DataManager.DataPropaganda, DataPropaganda.EventType.LEVEL_CHANGE, Refresh);        
        // ACTIVITYTIME_CHANGE is bound twice so that both the level section and the activity
        // section redraw on each change.
        BindData(DataManager.DataPropaganda, DataPropaganda.EventType.ACTIVITYTIME_CHANGE, Refresh);
        BindData(DataManager.DataPropaganda, DataPropaganda.EventType.ACTIVITYTIME_CHANGE, RefreshPublicity);
    }
    public void Show()
    {
        gameObject.SetActive(true);
        int activityIndex = DataManager.DataPropaganda.ActivityIndex;
        // An ActivityIndex of -1 is the no-activity case: the toggles then default to entry 0, and
        // otherwise they show the running activity.
        if (activityIndex == -1)
        {
            toggleManger.ToggleChanged(0);
        }
        else
        {            
            toggleManger.ToggleChanged(activityIndex);
        }
        Refresh();
        RefreshPublicity();
    }
    
    void Refresh(object data = null)
    {        
        float people = FormulaUtils.GetFirstflow();
        peopleNum.text = people.ToString() + "/分钟";
      
        JToken info = DataManager.DataPropaganda.GetInfo();
        int level = (int)info["info"]["Lv"];
        int maxLevel = (int)info["maxLevel"];
        this.level.text = "等级" + level.ToString();
        // The fill is level over max level, so level 3 of 10 gives 0.3. The float cast avoids
        // integer division, which would give 0.
        progressbar.Value = level / (float)maxLevel;
        BigNumber upPrice = (BigNumber)info["info"]["UpgradePrice"];
        upUse.text = upPrice.ToString(2);
        bool isMax = DataManager.DataPropaganda.IsMax();
        Project.ButtonMax(isMax, btUp);
        // RefreshButton runs last so the upgrade button's state follows the price just shown.
        RefreshButton();
    }
    void RefreshPublicity(object data =null)
    {
        JToken info = DataManager.DataPropaganda.GetInfo();        
        int index = DataManager.DataPropaganda.ActivityIndex;
        // While an activity runs, the publicity button goes to its max state and the toggles lock,
        // so no second activity can be picked.
        Project.ButtonMax(index != -1, btPublicity);
        toggleManger.interactable = index == -1;
        if(index != -1)
        {            
            maxTime = (float)info["activity"][index]["Time"];
            long activityTime = DataManager.DataPropaganda.ActivityTime;
            int effect = (int)info["activity"][index]["Effect"];            
            // The bar is elapsed activity time over the activity's Time entry, so 30 of 120 gives
            // 0.25.
            propagateBar.Value = activityTime / maxTime;
            this.time.text = Tools.FormatIntToStringDate(activityTime);
            div.text = "+ " + effect + "%";
        }
        else
        {
            propagateBar.Value = 0;
            time.text = Tools.FormatIntToStringDate(0);
        }
    }
    void RefreshButton(object data =null)
    {
        bool isMax = DataManager.DataPropaganda.IsMax();
        JToken info = DataManager.DataPropaganda.GetInfo();        
        
        BigNumber upPrice = (BigNumber)info["info"]["UpgradePrice"];
        // Each button starts disabled and is enabled only when both conditions hold. Its "mask"
        // child is shown whenever the button ends up disabled.
        btUp.interactable = false;
        if (DataManager.DataUser.HasMoney(upPrice) && !isMax)
        {
            btUp.interactable = true;
        }
        btUp.GetComponent<RectTransform>().Find("mask").gameObject.SetActive(!btUp.interactable);

        // This prices the activity at the toggle index, not at the running ActivityIndex.
        BigNumber price = FormulaUtils.GetActivityUse(index);        
        int activityIndex = DataManager.DataPropaganda.ActivityIndex;
        btPublicity.interactable = false;        
        if (DataManager.DataUser.HasMoney(price)&&activityIndex == -1)
        {
            btPublicity.interactable = true;
        }
        btPublicity.GetComponent<RectTransform>().Find("mask").gameObject.SetActive(!btPublicity.interactable);        
    }
    /// <summary>
    /// The last toggle index chosen. OnToggleChanged writes it, and RefreshButton and
    /// OnGoToPublicity read it.
    /// </summary>
    int index;
    void OnToggleChanged(int index)
    {
        this.index = index;
        BigNumber price = FormulaUtils.GetActivityUse(index);
        this.publicityUse.text = price.ToString(2);
        JToken info = DataManager.DataPropaganda.GetInfo();
        int effect = (int)info["activity"][index]["Effect"];
        // This shows the selected activity's effect, while RefreshPublicity writes the running
        // one's.
        div.text = "+ " + effect + "%";
        publicityName.text = info["activity"][index]["Desc"].ToString();
    }
    private void OnLevelUp()
    {
        JToken info = DataManager.DataPropaganda.GetInfo();
        BigNumber upPrice = (BigNumber)info["info"]["UpgradePrice"];
        // No redraw is called here; the panel depends on its money and level bindings to update.
        if (DataManager.DataUser.HasMoney(upPrice))
        {
            DataManager.DataUser.SubMoney(upPrice);
            DataManager.DataPropaganda.LevelUp();
        }
    }
    private void OnGoToPublicity()
    {
        BigNumber price = FormulaUtils.GetActivityUse(index);
        // Only affordability is checked here; the one-activity-at-a-time rule comes from
        // RefreshButton disabling the button while one runs.
        if (DataManager.DataUser.HasMoney(price))
        {
            DataManager.DataUser.SubMoney(price);
            DataManager.DataPropaganda.SetActivity(index);
        }

    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

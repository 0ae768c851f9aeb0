/*
 * A confirmation window that offers to spend money to rescue a baby. Init must run first: it
 * stores the info panel, which is later handed to the win or loss panel. The rescue button
 * re-checks and deducts the price, then rolls against SaveSuccessRate to pick the win or loss
 * panel. Closing without rescuing always leads to the loss panel. The shared TipsPanel is hidden
 * while this window is open and shown again in OnQuit.
 */
using UnityEngine;
using UnityEngine.UI;

public class MidwiferyRescuePanel : CmpBase
{
    public Text desc;
    public ButtonMove btRescue;
    private MidwiferyInfoPanel infoPanel;
    private GameObject TipsPanel;

    private void Awake()
    {
        base.Awake();
        // Found by absolute scene path; Start and OnQuit need it to carry a CanvasGroup.
        TipsPanel = GameObject.Find("CameraUI/Canvas/TipsPanel");
        btRescue.onClick.AddListener(OnClick);
        // Refresh is registered for DataUser's MONEY_CHANGE event, so the mask follows the balance
        // while the window is open.
        BindData(Game.DataManager.DataUser, DataUser.EventType.MONEY_CHANGE, Refresh);
    }

    private void Start()
    {
        base.Start();
        TipsPanel.GetComponent<CanvasGroup>().alpha = 0;
        btQuit.onClick.AddListener(OnClose);
    }

    public void Init(MidwiferyInfoPanel infoPanel)
    {
        this.infoPanel = infoPanel;
        // SavePrice is read fresh from the capacity info here, in Refresh and in OnClick instead
        // of being cached, so all three use the current price.
        BigNumber savePrice = (BigNumber)Game.DataManager.DataDeliveryRoom.GetCapacityInfo()["SavePrice"];
        desc.text = "您是否选择消耗\n<color=#BB64C9>"+ savePrice.ToString(2) +"</color>钞票来抢救宝宝？";
        Game.MyUtils.Project.SetHierarchy(transform, nameof(MidwiferyRescuePanel));
        Refresh();
    }
    
    private void Refresh(object data = null)
    {
        BigNumber savePrice = (BigNumber)Game.DataManager.DataDeliveryRoom.GetCapacityInfo()["SavePrice"];
        bool has = false;
        if (Game.DataManager.DataUser.HasMoney(savePrice))
        {
            has = true;
        }
        // The mask only covers the button and does not disable it, which is why OnClick checks the
        // money again.
        btRescue.transform.Find("mask").gameObject.SetActive(!has);
    }

    private void OnClick()
    {
        BigNumber savePrice = (BigNumber)Game.DataManager.DataDeliveryRoom.GetCapacityInfo()["SavePrice"];
        // A click can still arrive while the player is short of money, so the price is checked
        // again before anything is spent.
        if (Game.DataManager.DataUser.HasMoney(savePrice))
        {
            Quit(false);
            Game.DataManager.DataUser.SubMoney(savePrice);
            float rate = (float)Game.MyUtils.Config.BaseValue["SaveSuccessRate"];
            // Random.Range with floats includes both ends; with rate 0.3, draws from 0 to 0.3
            // succeed, about a 30% chance, and a rate of 1 or more always succeeds.
            if (Random.Range(0f, 1f) <= rate)
            {
                MidwiferyWinPanel midwiferyWinPanel = (MidwiferyWinPanel)Game.MyUtils.Cmps.LoadCmp("MidwiferyWinPanel");
                // True marks a result reached through a rescue; OnClose passes false to the loss
                // panel.
                midwiferyWinPanel.Init(true, infoPanel);        
            }
            else
            {
                MidwiferyLossPanel midwiferyLossPanel = (MidwiferyLossPanel)Game.MyUtils.Cmps.LoadCmp("MidwiferyLossPanel");
                midwiferyLossPanel.Init(true, infoPanel);     
            }
        }
        else
        {
            // No money is taken and the window stays open.
            Game.MyUtils.Project.LoadTips("钞票不足，请等待或放弃！");
        }
    }

    private void OnClose()
    {
        Quit(false);
        // Declining the rescue counts as a loss, reported with isRescue false.
        MidwiferyLossPanel midwiferyLossPanel = (MidwiferyLossPanel)Game.MyUtils.Cmps.LoadCmp("MidwiferyLossPanel");
        midwiferyLossPanel.Init(false, infoPanel);
    }

    protected override void OnQuit()
    {
        // Undoes the alpha of 0 set in Start.
        TipsPanel.GetComponent<CanvasGroup>().alpha = 1;
    }
}

/*
 * Shows the player's money, diamonds and per-minute revenue. Start draws all three once, then
 * binds each label to its own change event so only the affected label is redrawn. Update moves the
 * bar to the last sibling every frame so it renders above the other UI under the same parent.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ResourceBar : DataManagerBase
{
    public Text moneyNum;
    public Text speedNum;
    public Text diamondsNum;

    private void Start()
    {
        Refresh();
        // Money and diamonds follow user events, revenue follows the map's revenue event.
        BindData(Game.DataManager.DataUser, DataUser.EventType.MONEY_CHANGE, RefreshMoney);
        BindData(Game.DataManager.DataUser, DataUser.EventType.DIAMONDS_CHANGE, RefreshDiamonds);
        BindData(Game.DataManager.DataMap, DataMap.EventType.VenueMinuteRevenue_Change, RefreshSpeed);
    }
    private void Update()
    {
        transform.SetAsLastSibling();
    }
    /// <summary>
    /// Full redraw used once in Start; afterwards the event handlers update single labels.
    /// </summary>
    private void Refresh()
    {
        RefreshMoney();
        RefreshSpeed();
        RefreshDiamonds();
    }
    /// <summary>
    /// 获取金钱
    /// </summary>
    private void RefreshMoney(object data = null)
    {
        BigNumber money = Game.DataManager.DataUser.Money;
        moneyNum.text = money.ToString(2);
    }
    /// <summary>
    /// 刷新速度
    /// </summary>
    private void RefreshSpeed(object data = null)
    {
        BigNumber speed = Game.DataManager.DataMap.GetMinuteRevenue(true);
        speedNum.text = speed.ToString(2) + "/分钟";
    }

    /// <summary>
    /// 刷新钻石
    /// </summary>
    private void RefreshDiamonds(object data = null)
    {
        BigNumber diamonds = Game.DataManager.DataUser.Diamonds;
        diamondsNum.text = diamonds.ToString(2);
    }
}

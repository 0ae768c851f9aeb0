/*
 * Listens to three buffs from DataBuff (ids 1, Baoxiaosu and 3) and builds UI when they raise
 * events. A BUFF_SHOW event adds a BuffItem offer to buffRow. A DurationShow event is subscribed
 * only for the Baoxiaosu buff and buff 3; it shows a notice and adds a BuffTimeItem countdown to
 * timeRow. In both cases the event data is the buff's index, which is passed to the new item's
 * Init.
 */
using static Game;
using UnityEngine;

public class BuffManger : MonoBehaviour
{
    public BuffItem buffItem;
    public Transform buffRow;
    public BuffTimeItem timeItem;
    public Transform timeRow;

    private BuffBase Investor;
    private BuffBase PainlessDelivery;
    private BuffBase SpecialCar;

    // Start is called before the first frame update
    void Start()
    {
        Investor = DataManager.DataBuff.GetBuff(1);
        PainlessDelivery = DataManager.DataBuff.GetBuff((int)MySys.BuffType.Baoxiaosu);
        SpecialCar = DataManager.DataBuff.GetBuff(3);
        Investor.On(BuffBase.EventType.BUFF_SHOW, BUFF_SHOW);
        PainlessDelivery.On(BuffBase.EventType.BUFF_SHOW, BUFF_SHOW);
        SpecialCar.On(BuffBase.EventType.BUFF_SHOW, BUFF_SHOW);

        PainlessDelivery.On(BuffBase.EventType.DurationShow, DurationShow);
        SpecialCar.On(BuffBase.EventType.DurationShow, DurationShow);
    }

    private void BUFF_SHOW(object data)
    {
        int index = (int)data;
        BuffItem item = Instantiate(buffItem);
        item.Init(index);
        // Local position and scale are reset after parenting so the new item sits at the row's
        // origin at unit scale.
        item.transform.SetParent(buffRow);
        item.transform.localPosition = new Vector3(0, 0, 0);
        item.transform.localScale = new Vector3(1, 1, 1);
    }

    private void DurationShow(object data)
    {
        int index = (int)data;
        OtherPanel other = (OtherPanel)MyUtils.Cmps.LoadCmp("OtherPanel");
        // The Baoxiaosu buff gets one notice text; any other index reaching here gets the
        // traffic-doubling text.
        if (index == (int)MySys.BuffType.Baoxiaosu)
        {
            other.Show("场馆加速中");
        }
        else
        {
            other.Show("客流量<color=#00E20F>x2</color>");
        }

        BuffTimeItem item = Instantiate(timeItem);
        item.Init(index);
        item.transform.SetParent(timeRow);
        item.transform.localPosition = new Vector3(0, 0, 0);
        item.transform.localScale = new Vector3(1, 1, 1);
    }
}

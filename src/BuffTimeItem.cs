/*
 * Countdown row for an active buff. Init shows the Baoxiaosu icon or the other icon. Each
 * DURATION_CHANGE event redraws the remaining time until the buff's Duration reaches the
 * configured BuffDuration, and then the row destroys itself.
 */
using static Game;
using UnityEngine;
using UnityEngine.UI;

public class BuffTimeItem : MonoBehaviour
{
    public GameObject PainlessDelivery;
    public GameObject SpecialCar;
    public Text time;

    private BuffBase buff;

    public void Init(int index)
    {
        buff = DataManager.DataBuff.GetBuff(index);
        PainlessDelivery.SetActive(false);
        SpecialCar.SetActive(false);
        if (index == (int)MySys.BuffType.Baoxiaosu)
        {
            PainlessDelivery.SetActive(true);
        }
        else
        {
            SpecialCar.SetActive(true);
        }
        Refresh();
        buff.On(BuffBase.EventType.DURATION_CHANGE, Refresh);
    }

    private void Refresh(object data = null)
    {
        long durationTime = (long)MyUtils.Config.BaseValue["BuffDuration"];

        // Remaining time is the configured total minus the elapsed Duration; for example, 60 - 45
        // shows 15 in date format.
        time.text = MyUtils.Tools.FormatIntToStringDate(durationTime - buff.Duration);

        if (buff.Duration >= durationTime)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnDestroy()
    {
        buff.Off(BuffBase.EventType.DURATION_CHANGE, Refresh);
    }


}

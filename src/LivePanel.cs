/*
 * End-of-stream reward popup. Init shows the plain profit from GetEndProfit(false), and a
 * successful ad replaces the stored amount with GetEndProfit(true) before calling Quit(false).
 * OnQuit grants whatever amount is stored, plays the money fly effect from the window and destroys
 * the panel.
 */
using static Game;
using UnityEngine;
using UnityEngine.UI;

public class LivePanel : CmpBase
{
    public Text moneyNum;
    public ButtonMove btAD;
    private BigNumber number;

    private void Start()
    {
        base.Start();
        btAD.onClick.AddListener(OnADClick);
    }

    public void Init()
    {
        BigNumber num = DataManager.DataLive.GetEndProfit(false);
        number = num.Clone();
        moneyNum.text = num.ToString(2);
    }

    private void OnADClick()
    {
        MyUtils.Project.AD.Load((object data) => {
            if ((bool)data)
            {
                BigNumber num = DataManager.DataLive.GetEndProfit(true);
                number = num.Clone();
                Quit(false);
            }
        });
    }

    protected override void OnQuit()
    {
        GameObject money = MyUtils.Project.LoadParticle("feixing_RMB");
        money.transform.SetParent(GameObject.Find(MySys.CanvasNodePath).transform);    
        money.GetComponent<MoneyFly>().Show(this.window.gameObject);
        // The amount granted is whatever number holds at this point, so Init must have run before
        // the panel closes.
        DataManager.DataUser.AddMoney(number);
        Destroy(this.gameObject);
        
    }
}

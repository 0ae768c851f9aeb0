/*
 * Detail popup for one buff, opened with an index of 1, 2 or 3. Init picks the profit label and
 * the money or people icon. Refresh fills in the name, the description, the shown profit and the
 * BuffBase that the buttons act on. Watching an ad grants money unless the buff's GetBuff returns
 * true, then closes with Quit(false). The close button calls ClearBuff on the buff before Quit().
 */
using static Game;
using UnityEngine;
using UnityEngine.UI;

public class BuffPanel : CmpBase
{
    public Text buffName;
    public Text desc;
    public GameObject Investor;
    public GameObject PainlessDelivery;
    public GameObject SpecialCar;

    public Text numDesc;
    public GameObject money;
    public GameObject people;
    public Text num;

    public ButtonMove btAD;
    public ButtonMove btClone;

    private int index;
    private BuffBase buff;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        btAD.onClick.AddListener(OnClickAD);
        btClone.onClick.AddListener(OnClickClose);
    }

    public void Init(int index)
    {
        this.index = index;
        // Indexes 1 and 3 share one label and index 2 gets the other. The icon split below
        // differs: 1 and 2 show money, and any other index shows people.
        numDesc.text = (index == 1 || index == 3) ? "收益：" : "预计收益：";
        money.SetActive(false);
        people.SetActive(false);
        if (index == 1 || index == 2)
        {
            money.SetActive(true);
        }
        else
        {
            people.SetActive(true);
        }
        Refresh();
    }

    private void Refresh()
    {
        Investor.SetActive(false);
        PainlessDelivery.SetActive(false);
        SpecialCar.SetActive(false);
        // Shown profits are multiples of the per-minute revenue, each worked on a clone. For
        // example, a revenue of 200 shows 1000 for index 1 and 600 for index 2, while index 3
        // shows fixed text.
        BigNumber minSR = DataManager.DataMap.GetMinuteRevenue();
        switch (index)
        {
            case 1:
                buffName.text = "投资人";
                desc.text = MyUtils.Project.GetDescText(1023);
                Investor.SetActive(true);
                BigNumber investorProfit = minSR.Clone().Multi(5);
                num.text = investorProfit.ToString(2);
                buff = DataManager.DataBuff.GetBuff(1);
                break;
            case 2:
                buffName.text = "无痛分娩";
                desc.text = MyUtils.Project.GetDescText(1024);
                PainlessDelivery.SetActive(true);
                BigNumber painlessProfit = minSR.Clone().Multi(3);
                num.text = painlessProfit.ToString(2);
                buff = DataManager.DataBuff.GetBuff((int)MySys.BuffType.Baoxiaosu);
                break;
            case 3:
                buffName.text = "专车服务";
                desc.text = MyUtils.Project.GetDescText(1022);
                SpecialCar.SetActive(true);
                num.text = "客流量x2";
                buff = DataManager.DataBuff.GetBuff(3);
                break;
        }

    }

    private void OnClickAD()
    {
        // The reward logic runs only inside the ad callback, and only when it reports true; a
        // failed ad leaves the panel open.
        MyUtils.Project.AD.Load((object data) =>
        {
            if ((bool)data)
            {
                // The money reward and its flying effect are given only when GetBuff returns
                // false, but the panel closes either way once the ad succeeds.
                if (!buff.GetBuff())
                {
                    BigNumber reward = DataManager.DataMap.GetMinuteRevenue().Clone().Multi(5);
                    DataManager.DataUser.AddMoney(reward);
                    GameObject money = MyUtils.Project.LoadParticle("feixing_RMB");
                    money.transform.SetParent(GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel").transform);
                    money.GetComponent<MoneyFly>().Show(btAD.gameObject);
                }
                Quit(false);
            }
        });
        
    }

    private void OnClickClose()
    {
        buff.ClearBuff();
        Quit();
    }

    protected override void OnQuit()
    {

    }
}

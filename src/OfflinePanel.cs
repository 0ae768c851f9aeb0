/*
 * Offline earnings popup for an offline time passed to Init. It shows the profit from
 * FormulaUtils.GetOfflineProfit, the cap from GetOfflineMaxTime, and how much of the cap was used.
 * The ad path adds the profit and calls Quit(false), and OnQuit adds the profit and destroys the
 * panel. Start and Update keep the panel as the last sibling so it draws above the other UI.
 */
using static Game;
using UnityEngine;
using UnityEngine.UI;

public class OfflinePanel : CmpBase
{
    public Text rewardNum;
    public Text desc;
    public Progressbar progressbar;
    public Text time;
    public ButtonMove btAd;
    private long tick;


    private void Start()
    {
        this.transform.SetAsLastSibling();  //放在最后面
        base.Start();
        btAd.onClick.AddListener(OnClickAD);   
    }

    public void Init(long tick)
    {
        this.tick = tick;

        Refresh();
    }

    private void Refresh()
    {
        BigNumber number = FormulaUtils.GetOfflineProfit(tick);
        rewardNum.text = number.ToString(2);

        long maxTime = FormulaUtils.GetOfflineMaxTime();

        desc.text = "上限" + MyUtils.Tools.FormatIntToStringDate(maxTime);

        // The bar shows the share of the cap used; for example, 3600 of a 7200 cap fills it to
        // 0.5.
        progressbar.Value = (float)tick / (float)maxTime;
        this.time.text = MyUtils.Tools.FormatIntToStringDate(tick);
    }

    private void OnClickAD()
    {
        MyUtils.Project.AD.Load((object data) =>{
            if ((bool)data)
            {
                BigNumber profit = FormulaUtils.GetOfflineProfit(tick);
                DataManager.DataUser.AddMoney(profit);
                Quit(false);
            }
        });
    }

    private void Update()
    {
        this.transform.SetAsLastSibling();
    }

    protected override void OnQuit()
    {
        BigNumber profit = FormulaUtils.GetOfflineProfit(tick);
        DataManager.DataUser.AddMoney(profit);
        Destroy(this.gameObject);

    }
}

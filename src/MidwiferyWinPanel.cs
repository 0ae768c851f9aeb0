/*
 * Shows the result of a successful delivery. Init runs Delivery, sets the info panel's isWin flag
 * and hides TipsPanel. It then rolls a sex for each used slot and splits DeliverSuccessReward
 * evenly per baby. The boys' page appears first and the girls' page after one click; when either
 * count is zero, that page is skipped. On the final click isGet is set, and OnQuit pays the reward
 * and restores TipsPanel. The stars pulse and the glow spins for as long as the panel exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MidwiferyWinPanel : CmpBase
{
    public GameObject boy;
    public GameObject girl;
    public Text desc;
    public Text moneyNum;
    public Button but;
    public Transform guang;
    public List<Transform> star;
    public GameObject mask;
    private bool isRescue;
    /// <summary>
    /// Set only by OnClick when the last page is dismissed; OnQuit pays out only when it is true.
    /// </summary>
    private bool isGet;
    private GameObject TipsPanel;
    private int boyNum;
    private int girlNum;
    /// <summary>
    /// Reward for one baby: DeliverSuccessReward divided by the used slot count, e.g. 900 over 3
    /// slots gives 300.
    /// </summary>
    private BigNumber singleNum;

    private void Awake()
    {
        base.Awake();
        TipsPanel = GameObject.Find("CameraUI/Canvas/TipsPanel");
        Anim();
        but.onClick.AddListener(OnClick);
    }

    private void Anim()
    {
        foreach (var item in star)
        {
            // Each star grows to 1.2 over 0–0.3s, shrinks to 0.8 over 0.3–0.6s (inserted at 0.3),
            // holds until 0.9s, then loops forever because of the -1 loop count.
            Sequence s = DOTween.Sequence();
            s.Append(item.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f));
            s.AppendInterval(0.6f);
            s.Insert(0.3f, item.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f));
            s.SetLoops(-1);
        }
    }

    private void Start()
    {
        base.Start();
    }

    private void Update()
    {
        // Spins the glow about 100 degrees per second around the z axis, whatever the frame rate.
        guang.Rotate(Vector3.forward, Time.deltaTime * 100);
    }

    public void Init(bool isRescue, MidwiferyInfoPanel infoPanel)
    {
        Game.DataManager.DataDeliveryRoom.Delivery();
        this.isGet = false;
        infoPanel.isWin = true;
        TipsPanel.GetComponent<CanvasGroup>().alpha = 0;
        this.isRescue = isRescue;
        Game.MyUtils.Project.SetHierarchy(transform, nameof(MidwiferyWinPanel));
        // The mask blocks input until the 0.5s horizontal scale-in tween completes.
        mask.SetActive(true);
        transform.DOScaleX(1, 0.5f).OnComplete(()=> {
            mask.SetActive(false);
        });
        Refresh();
        Show();
    }

    private void Refresh()
    {
        float baseRate = (float)Game.MyUtils.Config.BaseValue["BoyRate"];
        int num = Game.DataManager.DataDeliveryRoom.GetUsedNum();
        boyNum = 0;
        girlNum = 0;
        // Each used slot is an independent draw: with BoyRate 0.5 and draws 0.2, 0.7 and 0.4, this
        // gives 2 boys and 1 girl.
        for (int i = 0; i < num; i++)
        {
            if (Random.Range(0f, 1f) <= baseRate)
            {
                boyNum++;
            }
            else
            {
                girlNum++;
            }
        }
        BigNumber totalReward = (BigNumber)Game.DataManager.DataDeliveryRoom.GetCapacityInfo()["DeliverSuccessReward"];
        // Div works on a copy made by Clone, so the value taken from the capacity info is not
        // passed to Div itself.
        singleNum = totalReward.Clone().Div(num);
    }

    private void Show()
    {
        boy.SetActive(true);
        // With no boys the panel jumps straight to the girls' page; with no girls either, both
        // pictures are hidden and the text reads 0.
        if (boyNum == 0)
        {
            boy.SetActive(false);
            desc.text = "成功接生<color=#FF3E3E>" + girlNum + "</color>个，" +
                "获得";
            BigNumber reward = singleNum.Clone().Multi(girlNum);
            moneyNum.text = reward.ToString(2);
            girl.SetActive(true);
            if (girlNum == 0)
            {
                girl.SetActive(false);
            }
        }
        else
        {
            desc.text = "成功接生<color=#FF3E3E>" + boyNum + "</color>个，" +
                "获得";
            // Boys' page: shows boyNum × singleNum and hides the girl, which OnClick reads as
            // "girls' page still to come".
            BigNumber reward = singleNum.Clone().Multi(boyNum);
            moneyNum.text = reward.ToString(2);
            girl.SetActive(false);
        }

        Effect();
    }

    private void OnClick()
    {
        // An active girl means the girls' page is already showing, so this click ends the panel.
        if (girl.activeSelf)
        {
            isGet = true;
            Quit(false);
        }
        else
        {
            desc.text = "成功接生<color=#FF3E3E>" + girlNum + "</color>个，" +
                "获得";
            BigNumber reward = singleNum.Clone().Multi(girlNum);
            moneyNum.text = reward.ToString(2);
            // With no girls there is no second page; the text set just above never gets shown
            // because the panel quits at once.
            if (girlNum == 0)
            {
                isGet = true;
                Quit(false);
            }
            else
            {
                // The page swap runs after the hide animation. Turning the object off and on again
                // fires Unity's OnDisable and OnEnable on its components before the money effect
                // plays again.
                HideWindowAni(()=> {
                    boy.SetActive(false);
                    girl.SetActive(true);
                    gameObject.SetActive(false);
                    gameObject.SetActive(true);
                    Effect();
                });
            }
        }
    }

    private void Effect()
    {
        GameObject moneyFly = Game.MyUtils.Project.LoadParticle("feixing_RMB");
        // The particle is parented to the node at MySys.CanvasNodePath, and the button's
        // GameObject is passed to MoneyFly.Show.
        moneyFly.transform.SetParent(GameObject.Find(MySys.CanvasNodePath).transform);
        moneyFly.GetComponent<MoneyFly>().Show(but.gameObject);
    }

    protected override void OnQuit()
    {
        if (isGet)
        {
            // Pays the undivided total, i.e. singleNum × (boyNum + girlNum): in the example, 300 ×
            // 3 = 900.
            BigNumber reward = (BigNumber)Game.DataManager.DataDeliveryRoom.GetCapacityInfo()["DeliverSuccessReward"];
            Game.DataManager.DataUser.AddMoney(reward);
            // TipsPanel, hidden in Init, is shown again only on this path.
            TipsPanel.GetComponent<CanvasGroup>().alpha = 1;
        }
    }
}

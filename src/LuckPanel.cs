/*
 * Lucky wheel popup. Start labels each slot from DataLuck's Type and Reward arrays. A successful
 * ad spins the wheel to a random slot, shows the prize and reports it through DataLuck.GetReward.
 * Diamond slots show their raw count, while other slots treat the number as a multiple of
 * per-minute revenue. The isPause flag blocks a new spin until the current ad and tween finish,
 * and TimesChange hides the ad button once no spins are left.
 */
using DG.Tweening;
using static Game;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LuckPanel : CmpBase
{
    public Transform luck;
    public List<Text> numList;
    public Text desc;
    public ButtonMove btAD;

    public GameObject rewardPanel;
    public Transform guang;
    public GameObject money;
    public GameObject diamonds;
    public Text reward;
    public ButtonMove btReward;

    private bool isPause = true;  //是否可点

    readonly int cyclesNum = 10;  //圈数  
    readonly float duration = 3f;  //持续时间

    private int last = 0;
    

    private void Start()
    {
        base.Start();
        rewardPanel.SetActive(false);
        JToken info = DataManager.DataLuck.GetInfo();
        JArray type = (JArray)info["Type"];
        JArray reward = (JArray)info["Reward"];
        // The Type and Reward arrays are read by position, so they need at least as many entries
        // as numList. For example, a money slot holding 3 with a revenue of 200 shows 600.
        for (int i = 0; i < numList.Count; i++)
        {
            if ((int)type[i] == (int)RewardType.Diamond)
            {
                int num = (int)reward[i];
                numList[i].text = num.ToString();
               
            }else
            {
                int num = (int)reward[i];
                BigNumber moneyReward = DataManager.DataMap.GetMinuteRevenue().Clone().Multi(num);
                numList[i].text = moneyReward.ToString(2);
            }
        }

        Refresh();
        btAD.onClick.AddListener(OnClickAD);
        btReward.onClick.AddListener(OnClickReward);
        BindData(DataManager.DataLuck, DataLuck.EventType.TimesChange, Refresh);
   }

    private void Refresh(object data = null)
    {
        int times = DataManager.DataLuck.Times;
        desc.text = "今日剩余次数:<color=#FF3E13>" + times + "</color>次";
        // The ad button disappears at zero remaining spins, which is the only gate on spinning
        // here.
        btAD.gameObject.SetActive(times  > 0);
    }

    private void OnClickAD()
    {
        if (isPause)
        {
            isPause = false;

            MyUtils.Project.AD.Load((object data) =>
            {
                if ((bool)data)
                {
                    int end = 0;  //最终角度
                    var rotNum = MyUtils.Tools.GetRandomId();  //随机方向 0-5  index索引
                    // Each slot spans 60 degrees. With rotNum 2, the end angle is 10*360 + 120 =
                    // 3720: ten full turns, then the slot offset.
                    end = cyclesNum * 360 + rotNum * 60;

                    // isPause is reset after the tween ends, or at once when the ad fails.
                    luck.DORotate(new Vector3(0, 0, end), duration, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).OnComplete(() => {
                        isPause = true;
                        GetReward(rotNum);
                    });
                }
                else
                {
                    isPause = true;
                }
            });
        }

    }

    private void GetReward(int index)
    {
        // The glow scales up from zero over one second while Update keeps rotating it.
        rewardPanel.SetActive(true);
        guang.transform.localScale = new Vector3(0,0, 0);
        guang.DOScale(new Vector3(1, 1, 1), 1);
        JToken info = DataManager.DataLuck.GetInfo();
        JArray type = (JArray)info["Type"];
        JArray rewards = (JArray)info["Reward"];
        if ((int)type[index] == (int)RewardType.Diamond)
        {
            int num = (int)rewards[index];
            diamonds.SetActive(true);
            money.SetActive(false);
            reward.text = "+" + num.ToString();
            GameObject diamondsFly = MyUtils.Project.LoadParticle("feixing_diamonds");
            diamondsFly.GetComponent<DiamondsFly>().Show(diamonds);
            RectTransform canvas = GameObject.Find(MySys.CanvasNodePath).GetComponent<RectTransform>();
            diamondsFly.transform.SetParent(canvas);

        }
        else
        {
            int num = (int)rewards[index];
            BigNumber moneyReward = DataManager.DataMap.GetMinuteRevenue().Clone().Multi(num);
            diamonds.SetActive(false);
            money.SetActive(true);
            reward.text = "+" + moneyReward.ToString(2);
            GameObject moneyFly = MyUtils.Project.LoadParticle("feixing_RMB");
            moneyFly.transform.SetParent(GameObject.Find(MySys.CanvasNodePath).transform);
            moneyFly.GetComponent<MoneyFly>().Show(this.money);

        }

        // The prize shown above is computed here only for display; the reward itself is recorded
        // by DataLuck.GetReward with the same index.
        DataManager.DataLuck.GetReward(index);
    }

    private void OnClickReward()
    {
        // Resetting the wheel to zero means the next spin again turns its full cycles from a known
        // starting angle.
        luck.eulerAngles = new Vector3(0, 0, 0);
        rewardPanel.SetActive(false);
    }

    private void Update()
    {
        // The glow turns at 200 degrees per second around the Z axis, whether or not the reward
        // panel is visible.
        guang.Rotate(200 * Time.deltaTime * Vector3.forward);
    }

    protected override void OnQuit()
    {
        Destroy(this.gameObject);
    }



}

/*
 * Ward upgrade window. Show stores the close callback, sets the fixed texts and calls Refresh,
 * which draws bed usage, level, upgrade price and max state. Refresh runs again on each
 * USEDNUM_CHANGE. RefreshBut runs on each money change and decides whether the upgrade button is
 * active. LevelUp spends the price, raises the ward level and redraws the level bar with a
 * particle. RefreshWard then redraws everything and, when EntityLv is 2, moves the camera to a
 * fixed point.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using static Game;

public class WardPanel : CmpBase
{
    public Text desc;
    public Progressbar sickbedBar;
    public Text sickbedDesc;
    public Text sickbed;
    public Progressbar levelBar;
    public Text level;
    public ButtonMove btUp;
    public Text moneyNum;

    private void Start()
    {
        base.Start();

        btUp.onClick.AddListener(LevelUp);

        BindData(DataManager.DataUser, DataUser.EventType.MONEY_CHANGE, RefreshBut);
        BindData(DataManager.DataWard, DataWard.EventType.USEDNUM_CHANGE, Refresh);
    }

    public void Show(UnityEngine.Events.UnityAction call)
    {
        // call is a field inherited from CmpBase.
        this.call = call;
        desc.text = MyUtils.Project.GetDescText(1004);
        sickbedDesc.text = MyUtils.Project.GetDescText(1005);
        Refresh();
    }

    void Refresh(object data = null)
    {
        var info = DataManager.DataWard.GetInfo();
        int Num = (int)info["Num"];
        int UsedNum = DataManager.DataWard.GetUsedNum();
        // For example, 3 used of 5 beds gives a bar of 0.6 and the text "3/5".
        sickbedBar.Value = (float)UsedNum / Num;
        sickbed.text = UsedNum + "/" + Num;
        int Level = (int)info["Level"];
        int MaxLevel = (int)info["MaxLevel"];
        levelBar.Value = (float)Level / MaxLevel;
        level.text = Level + "/" + MaxLevel;

        BigNumber UpgradePrice = (BigNumber)info["UpgradePrice"];
        moneyNum.text = UpgradePrice.ToString(2);


        var isMax = DataManager.DataWard.IsMax();
        // ButtonMax gets the max flag; RefreshBut below then sets interactable.
        MyUtils.Project.ButtonMax(isMax, btUp);

        RefreshBut();
    }

    void RefreshLevelBar()
    {
        var info = DataManager.DataWard.GetInfo();
        int Level = (int)info["Level"];
        int MaxLevel = (int)info["MaxLevel"];
        levelBar.Value = (float)Level / MaxLevel;
        level.text = Level + "/" + MaxLevel;
        MyUtils.Project.LoadProgressParticle(levelBar);
    }

    void RefreshBut(object data = null)
    {
        var isMax = DataManager.DataWard.IsMax();
        var info = DataManager.DataWard.GetInfo();
        BigNumber UpgradePrice = (BigNumber)info["UpgradePrice"];

        btUp.interactable = false;
        

        // 点击按钮，判断 1、金币是否足够 2、是否可以升级

        if (DataManager.DataUser.HasMoney(UpgradePrice) && !isMax)
        {
            int Level = (int)info["Level"];//当前等级
            // The level cap depends on the extension level. At extension level 2 or higher the
            // ward can go up to level 15; below that it stops at 9. For example, ward level 9 at
            // extension level 1 stays disabled even with enough money.
            if (DataManager.DataExtension.Level >= 2)
            {
                btUp.interactable = Level < 15;
            }
            else
            {
                btUp.interactable = Level < 9;
            }        
        }

        // The "mask" child is shown whenever the button is disabled.
        btUp.transform.Find("mask").gameObject.SetActive(!btUp.interactable);
    }

    void LevelUp()
    {
        BigNumber UpgradePrice = (BigNumber)DataManager.DataWard.GetInfo()["UpgradePrice"];
        // Only money is checked here; the max and level caps come from btUp.interactable set in
        // RefreshBut.
        if (DataManager.DataUser.HasMoney(UpgradePrice))
        {
            DataManager.DataUser.SubMoney(UpgradePrice);
            DataManager.DataWard.LevelUp();
            // RefreshLevelBar plays the progress particle, and RefreshWard then redraws the whole
            // panel.
            RefreshLevelBar();
            RefreshWard();
        }
    }

    void RefreshWard(object data = null)
    {

        // Read after LevelUp, so this is the entity level after the upgrade.
        int EntityLv = (int)DataManager.DataWard.GetInfo()["EntityLv"];
        Refresh();
        if (EntityLv == 2)
        {
            VipRefresh();
        }
    }

    void VipRefresh()
    {
        Vector3 pos = new Vector3(4.218012f, 35.04142f, -13.84647f);
        // Unity's Vector3 equality is approximate, so the camera moves only when it is not already
        // at this point.
        if (Game.m_Camera.transform.position != pos)
        {
            float size = 25f;
            HideWindowAni();
            MyUtils.Tools.MoveCamera(pos, size, () =>
            {
                // A scale tween to 1 over 1.5 s acts as a delay. Turning the object off and on
                // afterwards runs its OnDisable and OnEnable.
                transform.DOScaleX(1f, 1.5f).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                    gameObject.SetActive(true);                    
                });
            });
        }
    }

    protected override void OnQuit()
    {
        Destroy(gameObject);
    }

}

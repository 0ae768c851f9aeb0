/*
 * Shows one building entry in a list: icon, name, cost, and either a build button, a built marker
 * or a lock tip. Init stores the id and fills the view from config and from the map's lock state.
 * Refresh picks what is visible from LockInfo and from the extension level compared with
 * UnlockTime. RefreshButton also runs on each money change and enables the button when the cost
 * can be paid. OnBuild spends the cost, unlocks the id, moves to the venue and redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using static Game;

public class BuildItem : DataManagerBase
{
    public Image icon;
    public Text buildName;
    public ButtonMove btBuild;
    public Text buildUse;
    public GameObject isok;


    public GameObject tipsPanel;

    /// <summary>
    /// Set by Init; Refresh, RefreshTips, RefreshButton and OnBuild all index config with it, so
    /// Init has to run before any of them.
    /// </summary>
    private string id;
    public string GetId()
    {
        return id;
    }

    private void Start()
    {
        btBuild.onClick.AddListener(OnBuild);
        BindData(DataManager.DataUser, DataUser.EventType.MONEY_CHANGE, RefreshButton);
    }

    public void Init(string id)
    {
        this.id = id;
        icon.sprite = MyUtils.Project.GetBuildIcon(id);
        Refresh();
    }

    void Refresh()
    {
        var info = MyUtils.Config.Build[id];
        buildName.text = MyUtils.Config.BaseValue["venueName"][id].ToString();

        // A true entry counts as built: it hides the build button and shows isok.
        bool isBuilt = DataManager.DataMap.LockInfo[id];
        btBuild.gameObject.SetActive(!isBuilt);

        isok.SetActive(isBuilt);

        BigNumber CostCoins = (BigNumber)info["CostCoins"];
        buildUse.text = CostCoins.ToString(2);




        // Hidden first so a built item never shows the tip.
        tipsPanel.SetActive(false);
        if (!isBuilt)
        {
            // Level minus one is compared with UnlockTime. With Level 3, UnlockTime 2 gives 2 >=
            // 2, so the button shows; UnlockTime 3 shows the tip instead.
            int Level = DataManager.DataExtension.Level - 1;
            tipsPanel.SetActive(Level < (int)info["UnlockTime"]);
            btBuild.gameObject.SetActive(Level >= (int)info["UnlockTime"]);
        }



        RefreshButton();
    }

    public void RefreshTips(bool showTip)
    {
        var info = MyUtils.Config.Build[id];
        if (DataManager.DataExtension.Level-1 >= (int)info["UnlockTime"])
        {
            btBuild.gameObject.SetActive(!showTip);
            tipsPanel.SetActive(showTip);
        }

    }

    void RefreshButton(object data = null)
    {
        var info = MyUtils.Config.Build[id];
        BigNumber CostCoins = (BigNumber)info["CostCoins"];

        btBuild.interactable = false;
        if (DataManager.DataUser.HasMoney(CostCoins))
        {
            btBuild.interactable = true;
        }

        // The "mask" child is shown whenever the button is not interactable.
        btBuild.GetComponent<RectTransform>().Find("mask").gameObject.SetActive(!btBuild.interactable);
    }

    public void OnBuild()
    {
        var info = MyUtils.Config.Build[id];
        BigNumber CostCoins = (BigNumber)info["CostCoins"];

        // When funds are short nothing is spent or unlocked, but Refresh still runs.
        if (DataManager.DataUser.HasMoney(CostCoins))
        {
            DataManager.DataUser.SubMoney(CostCoins);
            DataManager.DataMap.Lock(id);
            DataManager.DataMap.GoToVenue(id);
        }

        Refresh();
    }
}

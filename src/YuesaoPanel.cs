/*
 * Two diamond purchases for a venue: improvement levels, repeatable until the maximum, and hiring
 * its yuesao once. Show sets id and Data, fills the icons and text, and calls Refresh. Refresh
 * writes the effect, description and costs, then RefreshButton sets which buttons can be used.
 * RefreshButton is also bound to diamond changes. Each purchase re-checks diamonds, deducts them,
 * updates Data and refreshes.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class YuesaoPanel : DataManagerBase
{
    public Image icon;
    public Text desc;
    public Text promote;
    public ButtonMove btUp;
    public Text upUse;

    public Image yuesaoIcon;
    public Text yuesaoDesc;
    public Text div;
    public ButtonMove btEmploy;
    public Text employUse;
    private string id;
    private VenueBase Data;

    private void Start()
    {
        btUp.onClick.AddListener(OnLevelUp);
        btEmploy.onClick.AddListener(OnEmployUp);
        // RefreshButton reads Data and id, so Show must have run before a diamond change fires.
        BindData(Game.DataManager.DataUser, DataUser.EventType.DIAMONDS_CHANGE, RefreshButton);
    }

    public void Show(string id)
    {
        gameObject.SetActive(true);
        this.id = id;
        Data = Game.DataManager.GetData(id);
        icon.sprite = Game.MyUtils.Project.GetBuildIcon(id);
        yuesaoIcon.sprite = Game.MyUtils.Project.GetYuesaoIcon(id);
        string name = Game.MyUtils.Config.BaseValue["venueName"][id].ToString();
        string yuesaoName = Game.MyUtils.Config.BaseValue["yuesaoName"][id].ToString();
        yuesaoDesc.text = name + yuesaoName + "\n" + Game.MyUtils.Project.GetDescText(1026);
        Refresh();
    }

    private void Refresh()
    {
        JToken improve = Data.GetImproveInfo();
        int effect = (int)improve["Effect"];
        int next_effect = (int)improve["NextEffect"];
        string name = Game.MyUtils.Config.BaseValue["venueName"][id].ToString();
        // A negative NextEffect means no further level; only the current effect is shown.
        if (next_effect < 0)
        {
            promote.text = effect + "%";
            int totalEffect = 10;
            string _desc = Game.MyUtils.Project.GetDescText(1027);
            // Text 1027 carries "10" as a placeholder; here it is cut before the first "10" (if
            // that starts at index 12, 12 characters remain), while the other branch replaces
            // every "10".
            int i = _desc.IndexOf(totalEffect.ToString());
            string value = _desc.Remove(i);
            desc.text = name + "改良\n" + value;
        }
        else
        {
            // E.g. Effect 20 and NextEffect 30 show "20%>+30%".
            promote.text = effect + "%>+" + next_effect + "%";
            desc.text = name + "改良\n" + Game.MyUtils.Project.GetDescText(1027).Replace("10", next_effect.ToString());
        }
        BigNumber use = (BigNumber)improve["Diamond"];
        upUse.text = use.ToString(2);
        bool max = Data.IsImproveMax();
        Game.MyUtils.Project.ButtonMax(max, btUp);
        // Hire cost and multiplier are written only before hiring; afterwards the last values stay
        // on screen.
        if (!Data.IsEmploy)
        {
            JToken employ = Data.GetEmployInfo(id);
            div.text = "x" + employ["Effect"].ToString();
            BigNumber _use = (BigNumber)employ["Diamond"];
            employUse.text = _use.ToString(2);
        }
        Game.MyUtils.Project.ButtonMax(Data.IsEmploy, btEmploy);
        RefreshButton();
    }

    private void RefreshButton(object data = null)
    {
        BigNumber improveUse = (BigNumber)Data.GetImproveInfo()["Diamond"];
        btUp.interactable = false;
        bool max = Data.IsImproveMax();
        // Improve is enabled only when affordable and not at max; the mask mirrors the disabled
        // state.
        if (Game.DataManager.DataUser.HasDiamonds(improveUse) && !max)
        {
            btUp.interactable = true;
        }
        btUp.transform.Find("mask").gameObject.SetActive(!btUp.interactable);
        BigNumber employUse = (BigNumber)Data.GetEmployInfo(id)["Diamond"];
        btEmploy.interactable = false;
        // Hiring is enabled only when affordable and not yet hired.
        if (Game.DataManager.DataUser.HasDiamonds(employUse) && !Data.IsEmploy)
        {
            btEmploy.interactable = true;
        }
        btEmploy.transform.Find("mask").gameObject.SetActive(!btEmploy.interactable);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnLevelUp()
    {
        BigNumber improveUse = (BigNumber)Data.GetImproveInfo()["Diamond"];
        // Diamonds are checked again at click time; when short, nothing is spent, but Refresh
        // still runs.
        if (Game.DataManager.DataUser.HasDiamonds(improveUse))
        {
            Game.DataManager.DataUser.SubDiamonds(improveUse);
            Data.ImproveUp();
        }
        Refresh();
    }

    public void OnEmployUp()
    {
        BigNumber employUse = (BigNumber)Data.GetEmployInfo(id)["Diamond"];
        // If diamonds fall short, EmployYuesao is skipped and the panel just refreshes.
        if (Game.DataManager.DataUser.HasDiamonds(employUse))
        {
            Game.DataManager.DataUser.SubDiamonds(employUse);
            Data.EmployYuesao();
        }
        Refresh();
    }
}

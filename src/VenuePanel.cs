/*
 * The detail window for one venue. Init loads the venue's data and name, shows only the tabs that
 * apply, resets to the first tab and binds data events. It then fills the per-minute revenue and
 * the previous/next buttons. Four tabs switch between the level, celebrity, midwifery and yuesao
 * subpanels. The previous/next buttons unbind the current venue, play the hide animation, call
 * GoToVenue and re-run Init on this same panel with the neighbouring id. Each level change also
 * floats up a pooled copy of row showing the new revenue.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class VenuePanel : CmpBase
{
    public ToggleManger toggleManger;
    public Text venueName;
    public Text minuteRevenue;
    public LevelPanel levelPanel;
    public YuesaoPanel yuesaoPanel;
    public CelebrityPanel celebrityPanel;
    public MidwiferyPanel midwiferyPanel;
    public ButtonMove btPrevious;
    public ButtonMove btNext;
    private string id;
    private VenueBase Data;
    /// <summary>
    /// A template only: it is hidden in Awake, and RowAnim shows pooled copies of it.
    /// </summary>
    public RectTransform row;

    private void Awake()
    {
        base.Awake();
        row.gameObject.SetActive(false);
        toggleManger.OnToggleChanged.AddListener(OnToggleChanged);
    }

    private void Start()
    {
        base.Start();
        btPrevious.onClick.AddListener(OnPreviousVenue);
        btNext.onClick.AddListener(OnNextVenue);
    }

    public void Init(string id, UnityEngine.Events.UnityAction call)
    {
        // Assigned to the call field inherited from the base class; venue switching passes a
        // lambda that calls GoToVenue(name, true).
        this.call = call;
        gameObject.SetActive(true);
        this.id = id;
        Data = Game.DataManager.GetData(id);
        venueName.text = Game.MyUtils.Config.BaseValue["venueName"][id].ToString();
        // Tab 1 is shown only for MySys.VenueName.FetalMonitorRoom, and tab 2 only for
        // "DeliveryRoom".
        toggleManger.list[1].gameObject.SetActive(false);
        if (id == MySys.VenueName.FetalMonitorRoom)
        {
            toggleManger.list[1].gameObject.SetActive(true);
        }
        toggleManger.list[2].gameObject.SetActive(false);
        if (id == "DeliveryRoom")
        {
            toggleManger.list[2].gameObject.SetActive(true);
        }
        string yuesaoName = Game.MyUtils.Config.BaseValue["yuesaoName"][id].ToString();
        toggleManger.list[3].transform.Find("Text").GetComponent<Text>().text = yuesaoName;
        // Every Init, including one after switching venue, starts on tab 0, the level panel.
        toggleManger.ToggleChanged(0);
        OnData();
        Refresh();
        RefreshGoToVenue();
    }

    private void OnData()
    {
        // LEVEL_CHANGE gets two handlers, so a level change both refreshes the text and plays
        // RowAnim; OffData must remove exactly the same pairs.
        BindData(Data, VenueBase.EventType.LEVEL_CHANGE, Refresh);
        BindData(Data, VenueBase.EventType.CAPACITYLEVEL_CHANGE, Refresh);
        BindData(Data, VenueBase.EventType.TIMECONSUMELEVEL_CHANGE, Refresh);
        BindData(Data, VenueBase.EventType.IMPROVELEVEL_CHANGE, Refresh);
        BindData(Data, VenueBase.EventType.EMPLOY_CHANGE, Refresh);
        BindData(Data, VenueBase.EventType.LEVEL_CHANGE, RowAnim);
    }

    private void OffData()
    {
        UnBindData(Data, VenueBase.EventType.LEVEL_CHANGE, Refresh);
        UnBindData(Data, VenueBase.EventType.CAPACITYLEVEL_CHANGE, Refresh);
        UnBindData(Data, VenueBase.EventType.TIMECONSUMELEVEL_CHANGE, Refresh);
        UnBindData(Data, VenueBase.EventType.IMPROVELEVEL_CHANGE, Refresh);
        UnBindData(Data, VenueBase.EventType.EMPLOY_CHANGE, Refresh);
        UnBindData(Data, VenueBase.EventType.LEVEL_CHANGE, RowAnim);
    }

    private void Refresh(object data = null)
    {
        // The two decimals come from ToString(2), and the suffix "/分钟" means per minute.
        minuteRevenue.text = Data.GetMinuteRevenue(id).ToString(2) + "/分钟";
    }

    private void RowAnim(object data = null)
    {
        GameObject o = SingletonManger.Instance.GetPool(row.gameObject, PoolType.UpText);
        RectTransform up = o.GetComponent<RectTransform>();
        up.SetParent(window.transform);
        up.gameObject.SetActive(true);
        // Starts at scale 0 and anchored y 500. It grows to 1.3 while moving to local y 600 over
        // the same 0.4s, holds 0.4s, and goes back to the pool after 0.8s in total.
        up.localScale = new Vector3(0, 0, 0);
        up.anchoredPosition = new Vector2(0, 500);
        up.Find("num").GetComponent<Text>().text = Data.GetMinuteRevenue(id).ToString(2) + "/分钟";
        Sequence s = DOTween.Sequence();
        s.Append(up.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.4f));
        s.AppendInterval(0.4f);
        s.Insert(0, up.DOLocalMoveY(600, 0.4f));
        s.OnComplete(() => SingletonManger.Instance.PutPool(o, PoolType.UpText));
    }

    private void RefreshGoToVenue()
    {
        string previousName = Game.DataManager.DataMap.GetPreviousName(this.id);
        btPrevious.interactable = true;
        // Previous is enabled whenever a previous venue exists; a null name means the first venue.
        if (previousName == null)
        {
            btPrevious.interactable = false;
        }
        btPrevious.transform.Find("mask").gameObject.SetActive(!btPrevious.interactable);
        string nextName = Game.DataManager.DataMap.GetNextName(id);
        btNext.interactable = false;
        if (nextName != null)
        {
            // Next needs both a following venue and a true LockInfo entry for it; otherwise it
            // stays disabled.
            btNext.interactable = Game.DataManager.DataMap.LockInfo[nextName];
        }
        // The mask is the visual disabled state and always mirrors interactable.
        btNext.transform.Find("mask").gameObject.SetActive(!btNext.interactable);
    }

    private void OnToggleChanged(int index)
    {
        switch (index)
        {
            case 0:
                levelPanel.Show(id);
                celebrityPanel.Hide();
                midwiferyPanel.Hide();
                yuesaoPanel.Hide();
                break;
            case 1:
                levelPanel.Hide();
                celebrityPanel.Show(id);
                midwiferyPanel.Hide();
                yuesaoPanel.Hide();
                break;
            case 2:
                levelPanel.Hide();
                celebrityPanel.Hide();
                // The midwifery panel gets a callback that closes this whole venue window.
                midwiferyPanel.Show(()=> {
                    Quit(false);
                });
                yuesaoPanel.Hide();
                break;
            case 3:
                levelPanel.Hide();
                celebrityPanel.Hide();
                midwiferyPanel.Hide();
                yuesaoPanel.Show(id);
                break;
        }
    }

    private void OnPreviousVenue()
    {
        string previousName = Game.DataManager.DataMap.GetPreviousName(id);
        if (previousName != null)
        {
            // Unbinds from the old Data first; otherwise its events would keep firing Refresh and
            // RowAnim, which read the new id and Data after Init.
            OffData();
            HideWindowAni(() =>
            {
                Game.MyUtils.Project.GoToVenue(previousName, false);
                // Deactivating just before Init, which activates it again, resets the window for
                // the new venue.
                gameObject.SetActive(false);
                Init(previousName, ()=> { Game.MyUtils.Project.GoToVenue(previousName, true); });
            });
        }
    }

    private void OnNextVenue()
    {
        string nextName = Game.DataManager.DataMap.GetNextName(id);
        if (nextName != null)
        {
            OffData();
            HideWindowAni(() =>
            {
                Game.MyUtils.Project.GoToVenue(nextName, false);
                gameObject.SetActive(false);
                Init(nextName, () => { Game.MyUtils.Project.GoToVenue(nextName, true); });
            });
        }
    }

    protected override void OnQuit()
    {
    }
}

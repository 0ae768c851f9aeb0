/*
 * Tabbed management window holding four sub-panels. A tab change from ToggleManger reaches
 * OnToggleChanged, which shows one panel and hides the other three. Init takes a tab number that
 * starts at 1. The window also listens for GOTOVENUE map events. GoVenue reads the venue name and
 * an optional isExit flag, quits the window, and performs the venue move once a 0.3 s tween
 * completes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using static Game;

public class ManagePanel : CmpBase
{
    public Image bg;
    public ToggleManger toggleManger;

    public BuildPanel buildPanel;
    public PropagatePanel propagatePanel;
    public StatisticsPanel statisticsPanel;
    public SettingPanel settingPanel;

    private void Awake()
    {
        // The listener is registered in Awake, so it is in place when Init is called right after
        // the panel is loaded.
        toggleManger.OnToggleChanged.AddListener(OnToggleChanged);
    }

    private void Start()
    {
        base.Start();

        BindData(DataManager.DataMap, DataMap.EventType.GOTOVENUE, GoVenue);
    }

    private void Update()
    {
        // Scrolls the background texture diagonally, 0.1 units per second on each axis.
        bg.material.mainTextureOffset += new Vector2(-1, -1) * (Time.deltaTime / 10f);
    }

    public void Init(int index)
    {
        // Init counts from 1: Init(2) selects tab index 1, the propagate panel.
        toggleManger.ToggleChanged(index-1);
    }

    void OnToggleChanged(int index)
    {
        // An index outside 0 to 3 changes no panel.
        switch (index)
        {
            case 0:
                {
                    buildPanel.Show();
                    propagatePanel.Hide();
                    statisticsPanel.Hide();
                    settingPanel.Hide();
                }
                break;

            case 1:
                {
                    buildPanel.Hide();
                    propagatePanel.Show();
                    statisticsPanel.Hide();
                    settingPanel.Hide();
                }
                break;

            case 2:
                {
                    buildPanel.Hide();
                    propagatePanel.Hide();
                    statisticsPanel.Show();
                    settingPanel.Hide();
                }
                break;
            case 3:
                {
                    buildPanel.Hide();
                    propagatePanel.Hide();
                    statisticsPanel.Hide();
                    settingPanel.Show();
                }
                break;
        }
    }

    void GoVenue(object data)
    {
        Dictionary<string, object> info = (Dictionary<string, object>)data;
        string name = (string)info["name"];

        // Scaling X to 1 over 0.3 s serves as a delay. The venue move runs in its completion
        // callback, while Quit(false) below runs at once.
        transform.DOScaleX(1f, 0.3f).OnComplete(() => 
        {
            object value;
            if(info.TryGetValue("isExit",out value))
            {
                bool isExit = (bool)value;
                MyUtils.Project.GoToVenue(name, isExit);
            }
            else
            {
                // With no isExit entry, the integer overload is called with 1.
                MyUtils.Project.GoToVenue(name, 1);
            }
        });

        Quit(false);
    }

    protected override void OnQuit()
    {
    }

}

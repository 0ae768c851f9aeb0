/*
 * Shows the current task as a widget with a progress bar, a description, a bobbing hand and a done
 * marker. TaskManager creates it and calls Init, which pops it in, draws progress and text, and
 * subscribes to CHANGE_VALUE and ON_END. OnDestroy removes both listeners. A click on a finished
 * task opens TaskPanel. Otherwise MoveCamera steers toward where the task is done: a venue panel
 * for a built venue, or the build button if it is not built. Tasks with no building id go to the
 * reception, the ward, the extension button or a management tab.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.Events;

using DG.Tweening;
using static Game;

public class TaskItem : MonoBehaviour
{
    public UnityEngine.UI.Button but;
    public Progressbar progressbar;
    public Text desc;

    private TaskBase task;

    Reception reception;
    BuildWard buildWard;

    GameUI GameUI;

    public RectTransform hand;
    public GameObject ok;
    public GameObject tips;

    private void Awake()
    {
        // Scene objects are found by fixed hierarchy paths; if a path is missing, Find returns
        // null and GetComponent throws.
        reception = GameObject.Find("ModelClick/Reception").GetComponent<Reception>();
        buildWard = GameObject.Find("ModelClick/Ward").GetComponent<BuildWard>();
        GameUI = GameObject.Find("CameraUI").GetComponent<GameUI>();
    }

    private void Start()
    {
        but.onClick.AddListener(OnClick);

        // Builds a 0.6 s loop: the hand moves to y 0 for 0.2 s, then to y 30 from 0.2 to 0.4 s,
        // then holds until 0.6 s. SetLoops(-1) repeats it without end.
        Sequence s = DOTween.Sequence();

        s.Append(hand.DOAnchorPosY(0f, 0.2f));
        s.AppendInterval(0.4f);
        s.Insert(0.2f, hand.DOAnchorPosY(30f, 0.2f));
        s.SetLoops(-1);
    }


    /// <summary>
    /// Must be called before the first CHANGE_VALUE event, because Refresh and OnDestroy
    /// dereference task without a null check.
    /// </summary>
    public void Init(TaskBase task)
    {
        this.task = task;

        // Starts at zero scale and grows to full size over 0.5 s.
        transform.localScale = new Vector3(0, 0, 0);
        transform.DOScale(new Vector3(1,1,1),0.5f);

        Refresh();
        RefreshDesc();

        // Subscribes after the first draw, so the initial values come from the direct calls above.
        this.task.On(TaskBase.EventType.CHANGE_VALUE, Refresh);
        this.task.On(TaskBase.EventType.ON_END, OnEnd);
    }

    void Refresh(object data = null)
    {
        // For example, NowVal 3 and MaxVal 5 give 0.6, which shows the hand and tips; 5 of 5 gives
        // 1 and shows ok.
        progressbar.Value = (float)task.NowVal / (float)task.MaxVal;

        hand.gameObject.SetActive(progressbar.Value < 1f);
        tips.SetActive(progressbar.Value < 1f);
        ok.SetActive(progressbar.Value >= 1f);

    }

    void OnEnd(object data = null)
    {
        // Waits 0.2 s, shrinks over 0.5 s, then destroys the object, which triggers OnDestroy and
        // removes the listeners.
        transform.DOScale(new Vector3(0, 0, 0), 0.5f).SetDelay(0.2f).OnComplete(
            () =>
            {
                Destroy(gameObject);
            }
            );
    }

    void RefreshDesc()
    {
        // The text comes from DataTask.GetInfo(), not from the task field.
        var info = DataManager.DataTask.GetInfo();
        string type = (string)info["Type"];
        string str = (string)MyUtils.Config.BaseValue["TaskDesc"][type];
        string name = null;
        string BuildId = (string)info["BuildId"];

        // name stays null when BuildId is "-1"; concatenating null adds nothing, so the colour
        // tags wrap an empty string.
        if (BuildId!="-1")
        {
            name = (string)MyUtils.Config.BaseValue["venueName"][BuildId];
        }

        if (type != "9")
        {
            // The template is split at its first "×", and the green NeedNum goes in its place. A
            // template with no "×" gives -1, and Remove(-1) throws.
            int index = str.IndexOf("×");
            string left = str.Remove(index);
            string right = str.Remove(0, index + 1);
            string s = left + "<color=#20DC30>" + info["NeedNum"] + "</color>" + right;
            // Types "2" and "3" put the green venue name in front; type "9" skips the split and
            // appends the name to the template.
            if (type == "2" || type == "3")
            {
                desc.text = "<color=#20DC30>" + name + "</color>" + s;
                return;
            }
            desc.text = s;
        }
        else
        {
            desc.text = str + "<color=#20DC30>" + name + "</color>";
        }
    }


    void OnClick()
    {
        if (task != null)
        {
            // A finished task opens the reward panel instead of navigating.
            if (task.NowVal >= task.MaxVal)
            {
                MyUtils.Cmps.LoadCmp("TaskPanel");
                return;
            }

            MoveCamera();
        }
    }

    void MoveCamera()
    {
        var info = DataManager.DataTask.GetInfo();
        string BuildId = (string)info["BuildId"];
        string Type = (string)info["Type"];
        if(BuildId !="-1")//有ID
        {
            // Type "4" differs from other venue tasks only in switching the venue panel to tab
            // index 2.
            if (Type == "4")
            {
                if (DataManager.DataMap.LockInfo[BuildId])
                {
                    // The venue is entered with false before the panel opens; the callback given
                    // to panel.Init calls GoToVenue with true.
                    MyUtils.Project.GoToVenue(BuildId, false);
                    var panel = (VenuePanel)MyUtils.Cmps.LoadCmp("VenuePanel");
                    panel.Init(BuildId, () => 
                    {
                        MyUtils.Project.GoToVenue(BuildId, true);
                    });

                    panel.toggleManger.ToggleChanged(2);
                }
                else
                {
                    // For an unbuilt venue, this simulates a click on the game UI's build button.
                    GameUI.btBuild.onClick.Invoke();
                }
            }
            else
            {
                if (DataManager.DataMap.LockInfo[BuildId])
                {
                    MyUtils.Project.GoToVenue(BuildId, false);
                    var panel = (VenuePanel)MyUtils.Cmps.LoadCmp("VenuePanel");
                    panel.Init(BuildId, () =>
                    {
                        MyUtils.Project.GoToVenue(BuildId, true);
                    });


                }
                else
                {
                    GameUI.btBuild.onClick.Invoke();
                }
            }

        }
        else
        {
            // Task types other than "5" to "8" without a building id do nothing.
            switch (Type)
            {
                case "5": reception.OnModelClick(); break;
                case "6": buildWard.OnModelClick(); break;
                case "7": GameUI.btExtension.onClick.Invoke(); break;
                case "8":
                    {
                        var managePanel = (ManagePanel)MyUtils.Cmps.LoadCmp("ManagePanel");
                        // ManagePanel.Init counts from 1, so this opens tab index 1.
                        managePanel.Init(2);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Assumes Init has run; if task is still null this throws.
    /// </summary>
    private void OnDestroy()
    {
        task.Off(TaskBase.EventType.CHANGE_VALUE, Refresh);
        task.Off(TaskBase.EventType.ON_END, OnEnd);
    }
}

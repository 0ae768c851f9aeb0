/*
 * Runs the timed delivery minigame. Init tweens the main camera to a fixed close-up, and when the
 * field-of-view tween completes it enables the midwifery camera and calls AnimEnd, which shows the
 * panel and picks the countdown mode. Update counts down, swings the needle while the stop button
 * is visible, and calls OnMidwifery when the room's timer hits zero. OnStop judges the needle
 * angle and OnMidwifery rolls a configured success rate; both set isStop, call Quit and load a
 * result panel, and OnQuit tweens the camera back. isStop is public and read by MidwiferyPanel to
 * know the round has ended.
 */
using DG.Tweening;
using static Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MidwiferyInfoPanel : CmpBase
{
    public Text time;
    public RectTransform Pointer;
    public Text stopTime;
    public ButtonMove btStop;

    private BuildDeliveryRoom deliveryRoom;

    /// <summary>
    /// The needle sweeps between minAngle and maxAngle, -75° to 75°, starting at 75°.
    /// </summary>
    private float minAngle = -75;

    private float angle = 75;
    /// <summary>
    /// Own stop-window countdown, used only when isshunz is false.
    /// </summary>
    private float midwiferyTime =0;
    /// <summary>
    /// When true the stop window follows the room's remaining time; when false it follows
    /// midwiferyTime.
    /// </summary>
    private bool isshunz = false;
    /// <summary>
    /// Set once the round ends; Update, OnStop and OnMidwifery all return early while it is true.
    /// </summary>
    public bool isStop = false;
    /// <summary>
    /// Set when the own window runs out, so AnimEnd will not choose a new mode; OnMidwifery clears
    /// it.
    /// </summary>
    public bool isTime = false;

    /// <summary>
    /// Written by result panels; the loss panel stores false here.
    /// </summary>
    public object isWin;
    public bool isAdd = false;

    public RectTransform joy;
    /// <summary>
    /// Keeps OnMidwifery from loading a second result; OnStop sets it as well.
    /// </summary>
    private bool isClick = false;

    private Camera MidwiferyCamera;


    private GameObject TipsPanel;
    private Animator[] animList;
    private void Awake()
    {
        base.Awake();
        MidwiferyCamera = GameObject.Find("Game").transform.Find("MidwiferyCamera").GetComponent<Camera>();
        TipsPanel = GameObject.Find("CameraUI/Canvas/TipsPanel");
        deliveryRoom = GameObject.Find("ModelClick/DeliveryRoom").GetComponent<BuildDeliveryRoom>();
        animList = GameObject.Find("Midwifery/DeliveryRoom/row").GetComponentsInChildren<Animator>();
        btStop.onClick.AddListener(OnStop);
        // Joystick wobble: to +10° over 0.1 s, to -10° from 0.1 s to 0.2 s, padded to 0.3 s and
        // looped forever.
        Sequence s = DOTween.Sequence();
        s.Append(joy.DORotate(new Vector3(0, 0, 10), 0.1f));
        s.AppendInterval(0.2f);
        s.Insert(0.1f, joy.DORotate(new Vector3(0, 0, -10), 0.1f));
        s.SetLoops(-1);
    }

    public void Init()
    {
        // The patient on the first seat of the room's first child decides which row animator stays
        // active; all others are turned off.
        PeopleCollision peoCol = deliveryRoom.transform.GetChild(0).GetComponent<SeatUp>().seatArrays[0].GetComponent<PeopleCollision>();
        for (int i = 0; i < animList.Length; i++)
        {
            animList[i].gameObject.SetActive(i == peoCol.peopleAnim.Index);
        }
        // Gesture control is put into midwifery mode here and taken out again in OnQuit's
        // callback.
        Game.m_Camera.GetComponent<GestureControl>().isMidwifery = true;
        this.TipsPanel.GetComponent<CanvasGroup>().alpha = 0;
        // The midwifery camera is placed at the target instantly while the main camera moves there
        // over 1 s; the completion callback fires when the 1 s zoom ends, not after the trailing 2
        // s interval.
        Vector3 pos = new Vector3(16.64f, 38.2f, -8.14f);
        MidwiferyCamera.transform.position = pos;
        MidwiferyCamera.fieldOfView = 2.5f;
        Sequence s = DOTween.Sequence();
        s.Append(Game.m_Camera.transform.DOMove(pos, 1));
        s.AppendInterval(2);
        s.Insert(0, Game.m_Camera.DOFieldOfView(2.5f, 1f).OnComplete(() =>
        {
            MidwiferyCamera.gameObject.SetActive(true);
            Game.m_Camera.GetComponent<GestureControl>().fieldOfView = 2.5f;
            AnimEnd();
        }));
    }

    /// <summary>
    /// 动画播放完成
    /// </summary>
    private void AnimEnd()
    {
       
        gameObject.SetActive(true);
        isClick = false;
        // Example with InstantDeliverTime 5: room time 20 gives a 5 s own window (an unexpired
        // positive remainder is kept), room time 3 makes the window follow the room timer.
        if (!isTime)
        {
            float instantDeliverTime = (float)Config.BaseValue["InstantDeliverTime"];
            if (deliveryRoom.time > instantDeliverTime)
            {
                if (midwiferyTime <= 0)
                {
                    midwiferyTime = instantDeliverTime;
                }
                isshunz = false;
            }
            else
            {
                isshunz = true;
            }
        }
        Project.SetHierarchy(transform, "MidwiferyInfoPanel");
    }
    private void Update()
    {
        if (isStop)
            return;
        time.text ="剩余接生时间:"+deliveryRoom.time.ToString("f1")+"秒";
        // OnMidwifery sets isStop, so later frames return at the top of Update.
        if (deliveryRoom.time <= 0)
        {
            OnMidwifery();
        }
        if (isshunz == false)
        {
            // When the own window expires the stop button hides and isTime is set, so a later
            // AnimEnd does not restart the window.
            midwiferyTime -= Time.deltaTime;
            stopTime.text = "请在" + midwiferyTime.ToString("f1") + "内按下停止按钮";
            if (midwiferyTime > 0)
            {
                btStop.gameObject.SetActive(true);
            }
            else
            {
                btStop.gameObject.SetActive(false);
                stopTime.text = "您本次无法立即接生";
                isTime = true;
            }
        }
        else
        {
            stopTime.text = "请在" + deliveryRoom.time.ToString("f1") + "内按下停止按钮";
            if (deliveryRoom.time > 0)
            {
                btStop.gameObject.SetActive(true);
            }
            else
            {
                btStop.gameObject.SetActive(false);
                stopTime.text = "您本次无法立即接生";
            }
        }

        // The needle moves only while the stop button is visible and reverses at either bound;
        // NeedleSpinSpeed is in degrees per second, e.g. 150 at 60 fps moves 2.5° per frame.
        if (btStop.IsActive())
        {
            float needleSpinSpeed = (float)Config.BaseValue["NeedleSpinSpeed"];
            if (angle >= maxAngle)
            {
                isAdd = false;
            }
            else if (angle <= minAngle)
            {
                isAdd = true;
            }
            if (isAdd)
            {
                angle += needleSpinSpeed * Time.deltaTime;
            }
            else
            {
                angle -= needleSpinSpeed * Time.deltaTime;
            }
            Pointer.localEulerAngles = new Vector3(0, 0, angle);
        }
    }
    /// <summary>
    /// 接生
    /// </summary>
    private void OnMidwifery()
    {
        // isStop is set before the isClick check, so the round stops even when a result was
        // already loaded.
        if (isStop)
            return;
        isTime = false;
        isStop = true;
        if (isClick)
            return;
        isClick = true;
        Quit();
        midwiferyTime = 0;
        float successRate = (float)Config.BaseValue["CommonDeliverSuccessRate"];
        // Range(0,1) ≤ CommonDeliverSuccessRate makes win chance equal the rate, e.g. 0.7 wins
        // about 70% of the time; false tells the result panel this was not a rescue.
        if (UnityEngine.Random.Range(0f, 1f) <= successRate)
        {
            ((MidwiferyWinPanel)(Cmps.LoadCmp("MidwiferyWinPanel"))).Init(false, this);
        }
        else
        {
            ((MidwiferyLossPanel)(Cmps.LoadCmp("MidwiferyLossPanel"))).Init(false, this);
        }
        Pointer.localEulerAngles = new Vector3(0, 0, maxAngle);
    }
    /// <summary>
    /// 急救
    /// </summary>
    private void OnStop()
    {
        if (isStop)
            return;
        isStop = true;
        isClick = true;
        Quit();
        midwiferyTime = 0;
        // Stopping within ±24° of centre wins outright; anywhere else moves on to the rescue
        // panel.
        if (angle <= 24 && angle >= -24)
        {
            ((MidwiferyWinPanel)(Cmps.LoadCmp("MidwiferyWinPanel"))).Init(false, this);
        }
        else
        {
            ((MidwiferyRescuePanel)(Cmps.LoadCmp("MidwiferyRescuePanel"))).Init(this);
        }
        Pointer.localEulerAngles = new Vector3(0, 0, maxAngle);
    }

    private float maxAngle =75;
    /// <summary>
    /// Reverses Init: the camera returns to a fixed position with field of view 20, and the tips
    /// panel and gesture state are restored when the 1 s zoom completes.
    /// </summary>
    protected override void OnQuit()
    {
        MidwiferyCamera.gameObject.SetActive(false);
        Vector3 pos = new Vector3(22.86666f, 38.80746f, -9.212266f);
        Sequence s = DOTween.Sequence();
        s.Append(Game.m_Camera.transform.DOMove(pos, 1));
        s.AppendInterval(2);
        s.Insert(0, Game.m_Camera.DOFieldOfView(20, 1f).OnComplete(() =>
        {
            this.TipsPanel.GetComponent<CanvasGroup>().alpha = 1;
            Game.m_Camera.GetComponent<GestureControl>().fieldOfView = 20f;
            Game.m_Camera.GetComponent<GestureControl>().isMidwifery = false;
        }));
    }
}

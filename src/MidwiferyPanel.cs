/*
 * Entry button for a delivery. Show stores a callback and places the midwifery camera, Update
 * masks the button unless the room is clean and the current round has not stopped, and OnClick
 * either shows a tip or runs the callback and starts the minigame through MidwiferyInfoPanel.Init.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MidwiferyPanel : MonoBehaviour
{
    public ButtonMove btMidwifery;

    private BuildDeliveryRoom deliveryRoom;

    /// <summary>
    /// Optional hook run before each started round.
    /// </summary>
    private UnityAction call;

    private Camera MidwiferyCamera;

    /// <summary>
    /// Looks up the camera and delivery room by scene path, so both objects must exist when this
    /// panel wakes.
    /// </summary>
    private void Awake()
    {
        MidwiferyCamera = GameObject.Find("Game").transform.Find("MidwiferyCamera").GetComponent<Camera>();
        deliveryRoom = GameObject.Find("ModelClick/DeliveryRoom").GetComponent<BuildDeliveryRoom>();
    }
    private void Start()
    {
        btMidwifery.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show(UnityAction call)
    {
        this.call = call;
        gameObject.SetActive(true);
        MidwiferyCamera.fieldOfView = 20f;
        MidwiferyCamera.transform.position = new Vector3(22.86666f, 35.80746f, -9.212266f);
    }
    private void Update()
    {
        // With a clean room the mask ends up mirroring the info panel's isStop; otherwise it stays
        // on.
        if (deliveryRoom.isClean)
        {
            btMidwifery.transform.Find("mask").gameObject.SetActive(false);
            MidwiferyInfoPanel midwInfo = (MidwiferyInfoPanel)(Game.MyUtils.Cmps.LoadCmp("MidwiferyInfoPanel"));
            btMidwifery.transform.Find("mask").gameObject.SetActive(midwInfo.isStop);
        }
        else
        {
            btMidwifery.transform.Find("mask").gameObject.SetActive(true);
        }
    }

    private void OnClick()
    {
        if (deliveryRoom.isClean)
        {
            MidwiferyInfoPanel infoPanel = (MidwiferyInfoPanel)(Game.MyUtils.Cmps.LoadCmp("MidwiferyInfoPanel"));
            // A round that has already stopped cannot be restarted from here; a tip is shown
            // instead.
            if (infoPanel.isStop)
            {
                Game.MyUtils.Project.LoadTips("本次接生已结束");
                return;
            }
            if (call != null)
                MySys.Call(call);
            infoPanel.Init();
        }
        else
        {
            Game.MyUtils.Project.LoadTips("手术尚未开始，请耐心等待！");
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

/*
 * Routes a person through the hospital by trigger contacts. Each tagged trigger is handled once
 * per person, guarded by its own flag, and passes the person to that area's queue through
 * PutQueue. When a queue refuses, the person is sent elsewhere: the entrance and the nurse station
 * switch the person's data to the exit route, the delivery room and the restaurant send them along
 * a named route with a matching layer, and the other rooms call GoBackWard. OnInit clears the
 * flags so a reused person reacts to each area again, while GoBackWard and the guide methods set
 * flags so those areas are passed by.
 */
using UnityEngine;

/// <summary>
/// 人物的碰撞
/// </summary>
public class PeopleCollision : People
{
    // 3个楼层的入口
    private bool isEnter;

    // 护士站
    private bool isNurse;

    // 病房
    private bool isWard;

    // 胎检室
    private bool isFetalmonitorRoom;
    public bool IsFetalmonitorRoomOK;

    // 瑜伽室
    private bool isYoga;

    // 产房
    private bool isDeliveryRoom;
    public bool IsDeliveryRoomOK;

    // 产后修复室
    private bool isPostpartumRepairRoom;

    // 餐厅
    private bool isRestaurant;

    // 是否退场
    private bool isExport;
    /// <summary>
    /// These getters expose only three of the flags, read-only.
    /// </summary>
    public bool IsNurse { get { return isNurse; } }
    public bool IsWard { get { return isWard; } }
    public bool IsFetalmonitorRoom { get { return isFetalmonitorRoom; } }


    protected override void OnInit()
    {
        // 防止页面2次回到1楼时直接走向2楼
        isEnter = isNurse = isWard = IsWC = isExport = isFetalmonitorRoom = isYoga = isDeliveryRoom = isRestaurant = isPostpartumRepairRoom = false;
    }

    /// <summary>
    /// 紧急返回 
    /// </summary>
    public override void GoBackWard()
    {
        // After the base call, every area flag except isExport is set. While returning, only an
        // export trigger is still acted on.
        base.GoBackWard();

        isEnter = isNurse = isWard = IsWC = isFetalmonitorRoom = isYoga = isDeliveryRoom = isRestaurant = isPostpartumRepairRoom = true;
    }

    // 新手引导1
    public void Guide1()
    {
        // Each guide step marks more areas as already passed. Guide2 skips the entrance and the
        // nurse station; Guide4 also skips the ward, the fetal monitor room and yoga.
        isEnter = true;
    }
    // 新手引导2
    public void Guide2()
    {
        isEnter = isNurse = true;
    }
    // 新手引导3
    public void Guide3()
    {
        isEnter = isNurse = isWard = true;
    }
    // 新手引导4
    public void Guide4()
    {
        isEnter = isNurse = isWard = isFetalmonitorRoom = isYoga = true;
    }


    void OnTriggerEnter(Collider other)
    {
        switch (other.tag)
        {
            case "enter":
                if (isEnter)
                    return;            
                // The flag is set before PutQueue, so a person who is refused does not retry at
                // this trigger.
                isEnter = true;
                // A full entrance (the reception's wait count at the gates' limit) sends the
                // person down the exit route, as at the nurse station.
                if (!other.GetComponent<Enter>().PutQueue(gameObject))
                {
                    Game.DataManager.DataPeople.GetPeople(id).ExitRoute();
                    SetPathfinding();
                    Expression();
                }
                break;
            case "nurse":
                if (isNurse)
                    return;
                isNurse = true;
                isWalkTime = false;                
                // A person already in this queue returns early, so entering the trigger again
                // neither queues them twice nor counts as a refusal.
                if(other.GetComponent<Nurse>().IsContains(gameObject))
                    return;
                if (!other.GetComponent<Nurse>().PutQueue(gameObject))
                {
                    Game.DataManager.DataPeople.GetPeople(id).ExitRoute();
                    SetPathfinding();
                    Expression();
                }                
                break;
            case "ward":

                if (isWard)
                    return;
                isWard = true;
                isWalkTime = false;                
                if(other.GetComponent<Ward>().IsContains(gameObject))
                    return;
                if (!other.GetComponent<Ward>().PutQueue(gameObject))
                {
                    Game.DataManager.DataPeople.GetPeople(id).ExitRoute();
                    SetPathfinding();
                    Expression();
                }                
                break;
            case "fetalmonitorRoom":
                if (isFetalmonitorRoom)
                    return;
                isFetalmonitorRoom = true;
                isWalkTime = false;
                
                if(other.GetComponent<FetalMonitorRoom>().IsContains(gameObject))
                    return;
                if (!other.GetComponent<FetalMonitorRoom>().PutQueue(gameObject))
                {
                    // From this room on, a refused person is sent back through GoBackWard instead
                    // of to the exit route.
                    GoBackWard();
                    Expression();
                }                
                break;
            case "yoga":
                if (isYoga)
                    return;
                isYoga = true;
                isWalkTime = false;
                
                if(other.GetComponent<Yoga>().IsContains(gameObject))
                    return;
                if (!other.GetComponent<Yoga>().PutQueue(gameObject))
                {
                    GoBackWard();
                    Expression();
                }                
                break;
            case "deliveryRoom":
                if (isDeliveryRoom)
                    return;
                isDeliveryRoom = true;
                isWalkTime = false;
                
                if(other.GetComponent<DeliveryRoom>().IsContains(gameObject))
                    return;
                if (!other.GetComponent<DeliveryRoom>().PutQueue(gameObject))
                {
                    // 已经满了
                    isEnter = isNurse = isWard = IsWC = isFetalmonitorRoom = isYoga = isDeliveryRoom = isRestaurant = isPostpartumRepairRoom = true;
                    // 寻找 蓝手牌返回道路
                    var route = GameObject.Find("OtherRoute/GoBackWard");
                    // The layer and the route share a name, GoBackWard here and ExportEnd in the
                    // restaurant case. The layer is set before Pathfinding is given the route
                    // object.
                    gameObject.layer = LayerMask.NameToLayer("GoBackWard");
                    Pathfinding(route);
                    Expression();
                }                
                break;
            case "restaurant":
                if (isRestaurant)
                    return;
                isRestaurant = true;
                isWalkTime = false;
                
                if(other.GetComponent<Restaurant>().IsContains(gameObject))
                    return;
                if (!other.GetComponent<Restaurant>().PutQueue(gameObject))
                {
                    // 已经满了
                    isEnter = isNurse = isWard = IsWC = isFetalmonitorRoom = isYoga = isDeliveryRoom = isRestaurant = isPostpartumRepairRoom = true;
                    // 寻找红手牌返回道路
                    var route = GameObject.Find("OtherRoute/ExportEnd");
                    // Same steps as the delivery room, using the ExportEnd route and layer; all
                    // the area flags, isRestaurant included, are set first.
                    gameObject.layer = LayerMask.NameToLayer("ExportEnd");
                    Pathfinding(route);
                    Expression();
                }                
                break;
            case "postpartumRepairRoom":
                if (isPostpartumRepairRoom)
                    return;
                isPostpartumRepairRoom = true;
                isWalkTime = false;
                
                if(other.GetComponent<PostpartumRepairRoom>().IsContains(gameObject))
                    return;
                if (!other.GetComponent<PostpartumRepairRoom>().PutQueue(gameObject))
                {
                    // Same fallback as the fetal monitor room and yoga.
                    GoBackWard();
                    Expression();
                }                
                break;
            case "export":
                if (isExport)
                    return;
                isExport = true;
                isWalkTime = false;
                // The exit queue never refuses; its door ends the path.
                other.GetComponent<Export>().PutQueue(gameObject);
                break;            
            case "WC":
                if (IsWC)
                    return;
                IsWC = true;
                isWalkTime = false;
                // As in the other rooms, a person already queued here returns before PutQueue.
                if(other.GetComponent<WC>().IsContains(gameObject))
                    return;
                if (!other.GetComponent<WC>().PutQueue(gameObject))
                {
                    GoBackWard();
                    Expression();
                }
                break;
        }
    }
}
